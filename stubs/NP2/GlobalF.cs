// The same string lookup for the game files that name F without importing NP2.
public static class F
{
    public static string Dx(string key) { return NP2.F.Dx(key); }
}
