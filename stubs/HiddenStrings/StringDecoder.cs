// Stand-in for the obfuscator's string table, which the source does not hold.
// No string is decoded: each member returns the key's digits as text, nothing more.
public static class StringDecoder
{
    public static string GetString(int key) => key.ToString();

    public static string GetString2(int key) => key.ToString();

    public static string GetCachedString(int key) => key.ToString();

    public static string bd(int key) => key.ToString();
}
