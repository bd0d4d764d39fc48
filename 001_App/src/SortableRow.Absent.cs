/// <summary>Members of the row list that its callers name and its file does not hold.</summary>
internal sealed partial class SortableRow
{
    /// <summary>Adds a row of <paramref name="style"/> at <paramref name="value"/> (the factor lists of the defaults), as AddItem.</summary>
    internal void Add(TileStyle style, double value) => AddItem(style, value);
}
