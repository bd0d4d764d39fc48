// Stand-in for one more of the obfuscator's string tables (StringLookup), which the source does not hold.
// No string is decoded: each member returns the key's digits as text, nothing more.
namespace Views
{
    public static class StringLookup
    {
        public static string dgn(int key) => key.ToString();

        public static string GetString(int key) => key.ToString();

        public static string Get(int key) => key.ToString();
    }
}
