/// <summary>
/// What the document's default load sets and the set's own editor list call on the set and no file holds.
/// </summary>
internal sealed partial class ArgSet
{
    /// <summary>Switches the set on or off (the active literal its rows and reports read).</summary>
    internal void SetEnabled(bool enabled)
    {
        SetCalcerLiteral(IsActiveProperty, false, enabled);
    }

    /// <summary>The caption row: Label2, the caption the constructor sets (the one key of the set with no other row),
    /// laid out as the title row above it.</summary>
    internal AlignmentProperty CreateCaptionField()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.Label2, CalcerKeys2.Label2, this, false, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
}
