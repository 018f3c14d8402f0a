// Stand-in for the localisation lookup through which the game hides its own strings
// (`using f = CleverLocalize.Lookup`): it decodes nothing. get hands the key back unchanged,
// jw the number's digits.
namespace CleverLocalize
{
    public static class Lookup
    {
        public static readonly Strings S = new Strings();

        public class Strings
        {
            public readonly Strings A;
            public Strings() { A = this; }
            public string get(string key) { return key; }
            public string jw(int n) { return n.ToString(); }
        }
    }
}
