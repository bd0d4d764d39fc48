using System.Windows;

internal sealed partial class ArgumentInfo
{
    // The two rows between the title and the story: the set's keys that its constructor fills and
    // no other row shows, in the form of the set's other rows (unsorted column, inline style): the
    // shared options flag (ShowOptions, as LabeledCalcer's flag column shows it) and the set's
    // label (Label2), which is fixed, so read-only.
    internal AlignmentProperty CreateCommonColumn()
    {
        return AlignmentProperty.GetOrCreate(ShowOptions, ShowOptions, this, false, true, ColumnMode.Unsorted, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Inline, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateExtraColumn()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.Label2, CalcerKeys2.Label2, this, true, true, ColumnMode.Unsorted, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Inline, null, false, null, false, HorizontalAlignment.Left);
    }
}
