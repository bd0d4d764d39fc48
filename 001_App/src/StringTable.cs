/// <summary>
/// Holds eighteen internal string fields, each starting as an empty string, and a static chi method
/// that passes its integer key to App.Scenarios.StringTable.chi and returns that result.
/// </summary>
internal sealed class StringTable
{
    internal string Text01 = "";
    internal string Text02 = "";
    internal string Text03 = "";
    internal string Text04 = "";
    internal string Text05 = "";
    internal string Text06 = "";
    internal string Text07 = "";
    internal string Text08 = "";
    internal string Text09 = "";
    internal string Text10 = "";
    internal string Text11 = "";
    internal string Text12 = "";
    internal string Text13 = "";
    internal string Text14 = "";
    internal string Text15 = "";
    internal string Text16 = "";
    internal string Text17 = "";
    internal string Text18 = "";

    /// <summary>The hidden-string table read under this class's name (ElementType); see stubs/HiddenStrings.</summary>
    internal static string chi(int key) => App.Scenarios.StringTable.chi(key);
}
