/// <summary>
/// An empty conversation registered under the name "TestDialog".
/// </summary>
[FactoryAttribute("Dialog", "TestDialog")]
public class TestDialog : Conversation {
}
