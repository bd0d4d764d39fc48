using System.Windows;

internal abstract partial class IPathSegment
{
    /// <summary>
    /// The read-only row of what the segment puts out (MainOutput, which each segment's own calcer
    /// fills); SummaryDialog and MeasuredPathSegment add it after their lists.
    /// </summary>
    internal AlignmentProperty GetOutputPart()
    {
        return AlignmentProperty.GetOrCreate(MainOutput, MainOutput, this, true, true, ColumnMode.Normal, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }
}
