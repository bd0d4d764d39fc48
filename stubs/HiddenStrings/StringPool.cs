// Stand-in for another string table of the obfuscator, which the source does not hold.
// No string is decoded: each key gives back its own digits as text, nothing more.
public static class StringPool
{
    public static string GetString(int key) => key.ToString();
}
