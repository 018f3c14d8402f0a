/// <summary>
/// A tooltip or info panel as the UI page gets it: its elements in order. Built by
/// ElementLayout.GetInfoObject and serialised to JSON by its public fields.
/// </summary>
public class ElementLayoutInfo
{
	/// <summary>
	/// One element of a layout. <c>type</c> is "paragraph", "title", "attribute", "itemTitle" or
	/// "lineBreak"; the other fields are set only where that type uses them.
	/// </summary>
	public class Element
	{
		public string type;
		public string text;
		public string style;
		public string name;
		public string value;
		public string icon;
	}

	public Element[] elements = new Element[0];
}
