// Stand-in for one more of the obfuscator's string tables (called as StringTable with numeric keys in namespace
// BuildingDB.Commands.Scenarios), which the source does not hold. No string is decoded: each member returns the key's digits
// as text. It is not the class StringTable of 001_App (global namespace, a set of text fields), which stays as it is.
namespace BuildingDB.Commands.Scenarios
{
    public static class StringTable
    {
        public static string chi(int key) => key.ToString();
    }
}
