// Stand-in for one more of the obfuscator's string tables (Strings), which the source does not hold.
// No string is decoded: each member returns the key's digits as text, nothing more.
namespace Activation
{
    public static class Strings
    {
        public static string dhu(int key) => key.ToString();
    }
}
