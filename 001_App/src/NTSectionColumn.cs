/// <summary>The section group a column block belongs to (GroupInfo wraps it).</summary>
internal enum NTSectionColumn
{
    Default
}
