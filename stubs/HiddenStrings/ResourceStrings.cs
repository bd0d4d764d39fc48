// Stand-in for one more of the obfuscator's string tables (called as Views.ResourceStrings with numeric keys),
// which the source does not hold. No string is decoded: each member returns the key's digits as text.
// It is not the resource class ResourceStrings of 001_App (global namespace), which stays as it is.
namespace Views
{
    public static class ResourceStrings
    {
        public static string dgn(int key) => key.ToString();

        public static string Get(int key) => key.ToString();

        public static string GetString(int key) => key.ToString();
    }
}
