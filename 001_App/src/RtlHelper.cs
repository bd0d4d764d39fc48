/// <summary>
/// Tells whether a text is written right to left, so a text block can flow and align it that
/// way (RtlDetector is this class under another name, see GlobalUsings.cs).
/// </summary>
internal static class RtlHelper
{
    /// <summary>True when the text holds a Hebrew or Arabic-script letter (Persian included).</summary>
    internal static bool IsRightToLeft(string text)
    {
        if (string.IsNullOrEmpty(text)) return false;
        foreach (char c in text)
        {
            if ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'))
            {
                return true;
            }
        }
        return false;
    }
}
