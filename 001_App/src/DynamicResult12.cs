/// <summary>
/// Builds one row of six cells for a property grid: a label cell holding an item count, then five
/// numeric cells for Total, Average, Minimum, Maximum and Sum. The constructor stores a read-only
/// flag and seeds a starting value under each cell's key. Static TypedValueNode fields, shared by
/// every instance, serve as those keys. InitializeCells then adds the cells in a fixed order, each
/// built through a GetOrCreate factory that receives the stored flag.
/// </summary>
[System.Serializable]
internal sealed class DynamicResult12 : CalcerBase
{
    /// <summary>
    /// Set only in the constructor and passed as the read-only argument to every cell factory in
    /// this class.
    /// </summary>
    private bool                                                          _readOnly;

    /// <summary>
    /// The base receives a one-element host array built from command.GetKey06(). The body seeds all
    /// six keys before any cell is requested.
    /// </summary>
    internal DynamicResult12(CalcerOwner owner, AnnotationToolCommand command, string itemCount, bool readOnly) : base(owner, command, new Dialogs.ICalcerHost[]{command.GetKey06()})
    {
        _readOnly = readOnly;
        // The item count is stored as the string it was given, not parsed into a number.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, itemCount);
        // The five statistics start at a boxed int 0, not a double, even though double cells
        // display them.
        SetCalcerLiteral(Total, false, (object)0);
        SetCalcerLiteral(Average, false, (object)0);
        SetCalcerLiteral(Minimum, false, (object)0);
        SetCalcerLiteral(Maximum, false, (object)0);
        SetCalcerLiteral(Sum, false, (object)0);
    }

    /// <summary>
    /// Static, so one node per statistic serves all instances. Total and Average are tied to
    /// AnnotationToolCommand.Total. The five nodes share the resource byte 12 and the same fourth
    /// descriptor string.
    /// </summary>
    internal static readonly TypedValueNode Total = new TypedValueNode(typeof(DynamicResult12), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994641470)), StringDecoder.GetString(994641619), string.Empty, StringDecoder.GetString(994641663), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Total, null, null);
    internal static readonly TypedValueNode Average = new TypedValueNode(typeof(DynamicResult12), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994641536)), StringDecoder.GetString(994641589), string.Empty, StringDecoder.GetString(994641663), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Total, null, null);
    /// <summary>
    /// Minimum, Maximum and Sum are tied to AnnotationToolCommand.Summary rather than Total.
    /// </summary>
    internal static readonly TypedValueNode Minimum = new TypedValueNode(typeof(DynamicResult12), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994642247)), StringDecoder.GetString(994642296), string.Empty, StringDecoder.GetString(994641663), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Summary, null, null);
    internal static readonly TypedValueNode Maximum = new TypedValueNode(typeof(DynamicResult12), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994642177)), StringDecoder.GetString(994642234), string.Empty, StringDecoder.GetString(994641663), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Summary, null, null);
    internal static readonly TypedValueNode Sum = new TypedValueNode(typeof(DynamicResult12), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994642371)), StringDecoder.GetString(994642420), string.Empty, StringDecoder.GetString(994641663), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Summary, null, null);

    protected override void                                               InitializeCells(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> cells)
    {
        // The base runs first, so any cells it adds come before this class's cells. The AddCell
        // calls below then set the order: label first, then the five statistics.
        base.InitializeCells(cells);

        AddCell(CreateLabelCell());
        AddCell(CreateTotalCell());
        AddCell(CreateAverageCell());
        AddCell(CreateMinimumCell());
        AddCell(CreateMaximumCell());
        AddCell(CreateSumCell());
    }
    internal AlignmentProperty CreateLabelCell()
    {
        // Uses ItemCountKey for both of its first two arguments and aligns the text left, unlike
        // the double cells.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, _readOnly, true, ColumnMode.Default, false,
            false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal DoublePropertyItem CreateTotalCell()
    {
        // The five double-cell factories differ only in the node passed twice. Compared with the
        // label, they set the eighth and eleventh flags to true.
        return DoublePropertyItem.GetOrCreate(Total, Total, this, _readOnly, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None,
            null, false, null);
    }
    internal DoublePropertyItem CreateAverageCell()
    {
        return DoublePropertyItem.GetOrCreate(Average, Average, this, _readOnly, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None,
            null, false, null);
    }
    internal DoublePropertyItem CreateMinimumCell()
    {
        return DoublePropertyItem.GetOrCreate(Minimum, Minimum, this, _readOnly, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None,
            null, false, null);
    }
    internal DoublePropertyItem CreateMaximumCell()
    {
        return DoublePropertyItem.GetOrCreate(Maximum, Maximum, this, _readOnly, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None,
            null, false, null);
    }
    internal DoublePropertyItem CreateSumCell()
    {
        return DoublePropertyItem.GetOrCreate(Sum, Sum, this, _readOnly, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None,
            null, false, null);
    }
}
