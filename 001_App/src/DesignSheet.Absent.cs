/// <summary>
/// The entries a derived sheet lists after the header (BindingSheet: header, title, body, then its
/// binding), the first two value entries in the order the sheet lists its own (header, A, B, C).
/// </summary>
internal partial class DesignSheet
{
    internal DoublePropertyItem GetTitleEntry() => GetValueEntry(ValueAKey);

    internal DoublePropertyItem GetBodyEntry() => GetValueEntry(ValueBKey);
}
