internal sealed partial class TermEquation
{
    /// <summary>
    /// The slot every kind of equation depends on: its report rows (RowKey), which every
    /// constructor gives a ReportRowBuilder whatever the kind.
    /// </summary>
    private CalcerNode GetOwnerSlot() => GetSlot(Assignment.RowKey, false);
}
