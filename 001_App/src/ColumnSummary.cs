/*
 * Summarises one calculated column as a grouped node that shows a label, a total, an average and a
 * choice of column. The constructor registers the node with the owner's GetKey06 host. It stores
 * the label under ItemCountKey, so ToText and SetLabel read and write the same value. It also
 * stores the chosen column under Element, sets both sums to zero and sets the group list to empty.
 * RegisterMembers adds four views in a fixed order. GetGroupedRows and GetFooterItems are virtual
 * and return empty results here, so a subclass must override them to supply rows or footer
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dialogs;

[Serializable]
internal partial class ColumnSummary : CalcerBase
{
    /// <summary>
    /// The label given here is the same value that ToText returns later.
    /// </summary>
    internal ColumnSummary(CalcerNode parent, AnnotationToolCommand owner, string label, CalculatedColumn column) : base(parent, owner, new ICalcerHost[] { owner.GetKey06() })
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, label);
        SetCalcerLiteral(Element, false, column);
        SetCalcerLiteral(TotalColumnInfo, false, (object)0d);
        SetCalcerLiteral(AverageColumnInfo, false, (object)0d);
        // Wraps the content calcer in a DelegatingOperation that refers back to this summary; the
        // wrapper is not stored.
        new DelegatingOperation(GetCalcer(CalcerBase.ContentInfo, false), CalcerBase.ContentInfo, this);
        // Holds an empty array of inner sequences, so the value matches the nested enumerable type
        // that GroupsInfo declares.
        SetCalcerLiteral(GroupsInfo, false, new IEnumerable<(string, object[])>[0]);
    }

    /// <summary>
    /// Node holding the total, stored as a double and starting at 0.
    /// </summary>
    internal static readonly TypedValueNode TotalColumnInfo = new TypedValueNode(typeof(ColumnSummary), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994659655)), StringDecoder.GetString(994727031), StringDecoder.GetString(994659704), StringDecoder.GetString(994659609), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Stacked, null, null);

    /// <summary>
    /// Node holding the average, stored as a double and starting at 0.
    /// </summary>
    internal static readonly TypedValueNode AverageColumnInfo = new TypedValueNode(typeof(ColumnSummary), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994659620)), StringDecoder.GetString(994659801), StringDecoder.GetString(994659828), StringDecoder.GetString(994659609), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Stacked, null, null);

    /// <summary>
    /// Accepts any ConvertedValue, but CreateFilteredList only offers calculated columns to choose
    /// from.
    /// </summary>
    internal static readonly ObjectValueNode Element = new ObjectValueNode(typeof(ColumnSummary), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994659773)), StringDecoder.GetString(994796004), StringDecoder.GetString(994784327), StringDecoder.GetString(994659609), default((bool, byte, byte, byte, byte)?)), typeof(ConvertedValue), null, false, false);

    internal static readonly ObjectValueNode NameInfo = new ObjectValueNode(typeof(ColumnSummary), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994659414)), StringDecoder.GetString(994659339), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);

    /// <summary>
    /// Each inner sequence is one group, made of label and values pairs.
    /// </summary>
    internal static readonly ObjectValueNode GroupsInfo = new ObjectValueNode(typeof(ColumnSummary), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994659345)), StringDecoder.GetString(994659530), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), typeof(IEnumerable<IEnumerable<(string, object[])>>), null, false, false);

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsGrouped()
    {
        return true;
    }

    protected override void RegisterMembers(Dictionary<object, IColumnView> views)
    {
        base.RegisterMembers(views);
        // The views appear in this order: title, then total, then column picker, then footer.
        AddColumn(CreateTitleView());
        // The header is the total (CreateSummaryView, the view of the first of the two sums); the footer the average.
        AddColumn(CreateSummaryView());
        AddColumn(CreateFilteredList());
        AddColumn(CreateFooterView());
    }

    internal virtual IEnumerable<IEnumerable<(string, object[])>> GetGroupedRows(RegionBuilder2 region, FrameAnalysis analysis)
    {
        // Returns a new empty list on each call, so callers get no groups unless a subclass
        // overrides it.
        return new List<IEnumerable<(string, object[])>>();
    }

    internal string ToText()
    {
        return GetCalcerValue(CalcerKeys2.ItemCountKey);
    }

    internal void SetLabel(string label)
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, label);
    }

    internal AlignmentProperty CreateTitleView()
    {
        // Only view here using ColumnMode.Default and left alignment, so the label keeps its
        // natural width.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), TextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateSummaryView()
    {
        // The fourth argument is true here but false in the other views.
        return DoublePropertyItem.GetOrCreate(TotalColumnInfo, TotalColumnInfo, this, true, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), TextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<ConvertedValue> CreateFilteredList()
    {
        // The choices come from the command's current calc list filtered to CalculatedColumn
        // instances; the list is rebuilt each time this view is made.
        return CalcItem<ConvertedValue>.GetOrCreate(false, Element, Element, this, false, true, GetCommand().BuildCalcList().Where(item => item is CalculatedColumn), ColumnMode.Fill, false, true, false, false, true, GetContext(), TextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal virtual IEnumerable<PropertyBag> GetFooterItems(ICalcerHost host)
    {
        // Returns a new empty array; footer entries come only from overrides.
        return new PropertyBag[0];
    }
}
