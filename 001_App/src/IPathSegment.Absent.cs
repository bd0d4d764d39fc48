using System.Windows;

internal abstract partial class IPathSegment
{
    /// <summary>
    /// The read-only row of what the segment puts out (MainOutput, which each segment's own calcer
    /// fills); SummaryDialog and MeasuredPathSegment add it after their lists.
    /// </summary>
    internal AlignmentProperty awvm()
    {
        return AlignmentProperty.GetOrCreate(MainOutput, MainOutput, this, true, true, ColumnMode.Normal, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    /// <summary>The output row, as the measured segment names it.</summary>
    internal AlignmentProperty GetOutputPart() => awvm();
}
