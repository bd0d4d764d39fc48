/// <summary>
/// The options of the block-building tool (BlockBuildingTool.Options): the object its two check
/// rows (PropertyItem bound by member name) read and write. The names of those members are hidden
/// strings at the rows, and no file declares them, so none is declared here.
/// </summary>
internal sealed class ImportOptions
{
}
