internal sealed partial class PausableWorker
{
    /// <summary>
    /// The checkpoint the column search calls (text, indent, debug flag; false means stop): ReportIndentedMessage under
    /// the name the search gives it, with the same three arguments.
    /// </summary>
    internal bool tap(string content, int indentLength, bool isDebug) => ReportIndentedMessage(content, indentLength, isDebug);
}
