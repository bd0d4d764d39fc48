/// <summary>
/// The keys the group item's constructor puts its calcers on and no file holds.
/// </summary>
internal sealed partial class GridLevelCommand
{
    /// <summary>
    /// The item's type, under the check that never reports a problem (ExistsCheck yields null).
    /// </summary>
    internal static readonly CalcerKey TypeKey = CalcerKey.Framework(typeof(GridLevelCommand), "Type", typeof(object));

    // The table rows of the group (EtabsTableReader2: the label and the chosen items, eight a row).
    // The sibling sections (ColumnDesign, ShellFrameCommand, BeamDesignResultJob, Brace) put their
    // row exporters on Caption and on Unit; this one puts its version rows on Caption, so its other
    // table is Unit.
    internal static CalcerKey TableKey => Unit;
}
