// Stand-in for one more of the obfuscator's string tables (TextLookup), which the source does not hold.
// No string is decoded: each member returns the key's digits as text, nothing more.
namespace App.Controls
{
    public static class TextLookup
    {
        public static string dnc(int key) => key.ToString();
    }
}
