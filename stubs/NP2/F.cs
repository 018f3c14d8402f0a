// Stand-in for the string lookup through which the game hides its own strings: it decodes
// nothing and hands the key back unchanged.
namespace NP2
{
    public static class F
    {
        public static string Dx(string key) { return key; }
    }
}
