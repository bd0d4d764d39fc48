internal partial class ColumnSummary
{
    /// <summary>The average of the summed column, shown below the column list as the total is shown above it.</summary>
    internal DoublePropertyItem CreateFooterView()
    {
        return DoublePropertyItem.GetOrCreate(AverageColumnInfo, AverageColumnInfo, this, true, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), TextSource, ButtonStyle.Hidden, null, false, null);
    }
}
