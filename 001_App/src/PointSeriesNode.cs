/*
 * Defines two serializable calculation nodes whose settings are stored as literals keyed by static
 * descriptors. PointSeriesNode takes an array of 2D points and creates one child item per point.
 * It registers a point-selection step and a chart-series calcer, and stores a rebar plus several
 * double and range settings. Its children are exposed through EnumerateChildren, and
 * CollectOutputItems adds a rebar grid control. AxisKind3 is an abstract base that builds four
 * SortableRow cells and stores a Bounds value. It offers factory methods for editor items bound to
 * its descriptors, plus virtual hooks that subclasses may override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class PointSeriesNode : NamedItem3
{
    /// <summary>
    /// One child item per point, in the same order as points; filled in the constructor and never
    /// reassigned.
    /// </summary>
    private readonly CalcerList<ICalcerHost> pointItems;
    /// <summary>
    /// Holds the caller's array reference without copying, so later edits to the array by the
    /// caller or by users of GetPoints2 are shared.
    /// </summary>
    private readonly Point2D[] points;
    internal PointSeriesNode(CalcerNode owner, AnnotationToolCommand command, string name, Rebar rebar, double firstValue, RangeKind firstRange, double secondValue, double pairedValue, RangeKind secondRange, double thirdValue, double maxValue, params Point2D[] points) : base(owner, command, (ConvertedValue)null, name, false) {
        this.points = points;
        pointItems = new CalcerList<ICalcerHost>((CalcerNode)this, false, Array.Empty<ICalcerHost>());
        // For three points this creates items with indices 0, 1 and 2; each label is a fixed
        // decoded prefix followed by its index.
        for (int index = 0; index < points.Length; index++) {
            CalcerKeys2 item = new CalcerKeys2(this, GetContext());
            item.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995064887) + index.ToString());
            // The index is stored as an int, matching the typeof(int) declared by CountDescriptor.
            item.SetCalcerLiteral(CountDescriptor, true, index);
            pointItems.DoAddValue(item);
        }
        // The created step is not stored in a field; it receives this node as its last constructor
        // argument.
        new PointSelectStep(ResolveKey(NamedItem3.PointSelection, true), NamedItem3.PointSelection, this);
        SetCalcerLiteral(RebarDescriptor, true, rebar);
        SetCalcerLiteral(FirstValueDescriptor, true, firstValue);
        // Range enums are wrapped in BoxedValue because both range descriptors are declared with
        // typeof(BoxedValue).
        SetCalcerLiteral(FirstRangeDescriptor, true, new BoxedValue(firstRange));
        SetCalcerLiteral(SecondValueDescriptor, true, secondValue);
        SetCalcerLiteral(PairedValueDescriptor, true, pairedValue);
        SetCalcerLiteral(SecondRangeDescriptor, true, new BoxedValue(secondRange));
        SetCalcerLiteral(ThirdValueDescriptor, true, thirdValue);
        SetCalcerLiteral(MaxValueDescriptor, true, maxValue);
        // Created after every setting literal above has been written; like the point-selection
        // step, it is not kept in a field.
        new ChartSeriesCalcer(ResolveKey(NamedItem3.PointList, false), NamedItem3.PointList, this);
    }

    /// <summary>
    /// ObjectValueNode descriptors use resource kind 11 and a declared value type. The
    /// TypedValueNode descriptors below use kind 12 and hold the double settings.
    /// </summary>
    internal static readonly ObjectValueNode RebarDescriptor = new ObjectValueNode(typeof(PointSeriesNode), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995065034)), StringDecoder.GetString(994795802), StringDecoder.GetString(994784453), StringDecoder.GetString(995065087), null), typeof(Rebar), null, false, false);
    internal static readonly TypedValueNode FirstValueDescriptor = new TypedValueNode(typeof(PointSeriesNode), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995064962)), StringDecoder.GetString(994811214), StringDecoder.GetString(995065015), StringDecoder.GetString(995065087), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly ObjectValueNode FirstRangeDescriptor = new ObjectValueNode(typeof(PointSeriesNode), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995065688)), StringDecoder.GetString(995065613), StringDecoder.GetString(995065617), StringDecoder.GetString(995065087), null), typeof(BoxedValue), null, false, false);
    internal static readonly ObjectValueNode SecondRangeDescriptor = new ObjectValueNode(typeof(PointSeriesNode), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995065820)), StringDecoder.GetString(995065841), StringDecoder.GetString(995065755), StringDecoder.GetString(995065087), null), typeof(BoxedValue), null, false, false);
    internal static readonly TypedValueNode SecondValueDescriptor = new TypedValueNode(typeof(PointSeriesNode), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995065414)), StringDecoder.GetString(995065467), StringDecoder.GetString(995065344), StringDecoder.GetString(995065087), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode ThirdValueDescriptor = new TypedValueNode(typeof(PointSeriesNode), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995065551)), StringDecoder.GetString(995065568), StringDecoder.GetString(995065487), StringDecoder.GetString(995065087), null), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// PairedValueDescriptor and MaxValueDescriptor use AnnotationToolCommand.Paired, while the
    /// first, second and third value descriptors use Standard.
    /// </summary>
    internal static readonly TypedValueNode PairedValueDescriptor = new TypedValueNode(typeof(PointSeriesNode), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995065530)), StringDecoder.GetString(995049839), StringDecoder.GetString(995049849), StringDecoder.GetString(995065087), null), AnnotationToolCommand.Paired, null, null);
    internal static readonly TypedValueNode MaxValueDescriptor = new TypedValueNode(typeof(PointSeriesNode), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995049760)), StringDecoder.GetString(995049941), StringDecoder.GetString(995049957), StringDecoder.GetString(995065087), null), AnnotationToolCommand.Paired, null, null);
    /// <summary>
    /// Unlike the other descriptors, this one passes empty strings for its third and fourth texts.
    /// </summary>
    internal static readonly ObjectValueNode CountDescriptor = new ObjectValueNode(typeof(PointSeriesNode), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995049900)), StringDecoder.GetString(995049537), string.Empty, string.Empty, null), typeof(int), null, false, false);
    /// <summary>
    /// The base class collects its items first, and the rebar grid is added only after that.
    /// </summary>
    protected override void CollectOutputItems(Dictionary<object, StoredValue> values) {
        base.CollectOutputItems(values);
        AddControl(CreateGrid());
    }
    /// <summary>
    /// The grid passes RebarDescriptor for both descriptor arguments, and its choice list comes
    /// from the command's CreateLoopList.
    /// </summary>
    internal CalcItem<Rebar> CreateGrid() {
        return CalcItem<Rebar>.GetOrCreate(false, RebarDescriptor, RebarDescriptor, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override IEnumerable<ICalcerHost> EnumerateChildren() {
        // Returns an empty array instead of enumerating a null list.
        if (pointItems == null)
            return new ICalcerHost[0];
        return pointItems;
    }
    internal override void RefreshValues() {
    }
    /// <summary>
    /// Returns the constructor's array itself, not a copy.
    /// </summary>
    internal Point2D[] GetPoints2() {
        return points;
    }
}
/// <summary>
/// Abstract base for nodes that carry a label, a name, four SortableRow cells and a Bounds value,
/// with editor factories bound to its descriptors.
/// </summary>
[Serializable]
internal abstract class AxisKind3 : CalcerBase
{
    internal SortableRow LeftCell;
    internal SortableRow RightCell;
    internal SortableRow TopCell;
    internal SortableRow BottomCell;
    /// <summary>
    /// The host list puts command.GetKey06() first, followed by the given hosts. Union drops
    /// duplicates, so hosts {a, key} become {key, a}.
    /// </summary>
    internal AxisKind3(CalcerNode owner, AnnotationToolCommand command, string name, Bounds bounds, params ICalcerHost[] hosts) : base(owner, command, Enumerable.ToArray(Enumerable.Union(new ICalcerHost[] { command.GetKey06() }, hosts))) {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994739800));
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        // Left and Top cells pass true and Right and Bottom pass false as the fifth argument; none
        // of the cells gets extra hosts.
        LeftCell = new SortableRow(this, command, StringDecoder.GetString(994717297), StringDecoder.GetString(994717209), true, Array.Empty<ICalcerHost>());
        RightCell = new SortableRow(this, command, StringDecoder.GetString(994717242), StringDecoder.GetString(994717407), false, Array.Empty<ICalcerHost>());
        TopCell = new SortableRow(this, command, StringDecoder.GetString(994717432), StringDecoder.GetString(994717319), true, Array.Empty<ICalcerHost>());
        BottomCell = new SortableRow(this, command, StringDecoder.GetString(994717348), StringDecoder.GetString(994718028), false, Array.Empty<ICalcerHost>());
        // The Bounds literal is written last, after the label, the name and all four cells exist.
        SetCalcerLiteral(BoundsDescriptor, false, bounds);
    }

    internal static readonly ObjectValueNode BoundsDescriptor = new ObjectValueNode(typeof(AxisKind3), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994718061)), StringDecoder.GetString(994726079), StringDecoder.GetString(994784782), StringDecoder.GetString(994784782), null), typeof(Bounds), null, false, false);
    /// <summary>
    /// Header, Row and Footer descriptors all use AnnotationToolCommand.Stacked and share the same
    /// fourth text.
    /// </summary>
    internal static readonly TypedValueNode HeaderDescriptor = new TypedValueNode(typeof(AxisKind3), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994717958)), StringDecoder.GetString(994718011), StringDecoder.GetString(994718169), StringDecoder.GetString(994718092), null), AnnotationToolCommand.Stacked, null, null);
    internal static readonly TypedValueNode RowDescriptor = new TypedValueNode(typeof(AxisKind3), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994718123)), StringDecoder.GetString(994717788), StringDecoder.GetString(994717793), StringDecoder.GetString(994718092), null), AnnotationToolCommand.Stacked, null, null);
    internal static readonly TypedValueNode FooterDescriptor = new TypedValueNode(typeof(AxisKind3), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994717758)), StringDecoder.GetString(994717907), StringDecoder.GetString(994717838), StringDecoder.GetString(994718092), null), AnnotationToolCommand.Stacked, null, null);
    protected override void LoadState(Dictionary<object, StoredValue> values) {
        base.LoadState(values);
    }
    /// <summary>
    /// The label is bound to ItemCountKey, which the constructor set to the node's name, and is
    /// left-aligned.
    /// </summary>
    internal AlignmentProperty CreateLabel() {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal CalcItem<Bounds> CreateFilteredView() {
        // The choice list is every value from ColorFactory.CreateAll for which
        // FilterHolder.IsCompleted returns true. The filter delegate is created on first use and
        // cached in a static field.
        return CalcItem<Bounds>.GetOrCreate(false, BoundsDescriptor, BoundsDescriptor, this, false, true, Enumerable.Where(ColorFactory.CreateAll(), FilterHolder.IsCompletedFilter ?? (FilterHolder.IsCompletedFilter = new Func<Bounds, bool>(FilterHolder.Instance.IsCompleted))), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }
    /// <summary>
    /// The header, row and footer views pass true for the fourth argument, where the rebar grid and
    /// bounds view pass false.
    /// </summary>
    internal DoublePropertyItem CreateHeaderView() {
        return DoublePropertyItem.GetOrCreate(HeaderDescriptor, HeaderDescriptor, this, true, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
    internal DoublePropertyItem CreateRowView() {
        return DoublePropertyItem.GetOrCreate(RowDescriptor, RowDescriptor, this, true, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
    internal DoublePropertyItem CreateFooterView() {
        return DoublePropertyItem.GetOrCreate(FooterDescriptor, FooterDescriptor, this, true, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
    /// <summary>
    /// Returns an empty sequence unless a subclass overrides it; GetAfterItems behaves the same
    /// way.
    /// </summary>
    internal virtual IEnumerable<PropertyBag> GetBeforeItems(ICalcerHost host) {
        return new PropertyBag[0];
    }
    internal virtual IEnumerable<PropertyBag> GetAfterItems(ICalcerHost host) {
        return new PropertyBag[0];
    }
    [Serializable]
    private sealed class FilterHolder
    {
        /// <summary>
        /// Starts null; CreateFilteredView assigns it once through ??, and later calls reuse the
        /// same delegate.
        /// </summary>
        public static Func<Bounds, bool> IsCompletedFilter;
        public static readonly FilterHolder Instance = new FilterHolder();
        public FilterHolder() {
        }
        internal bool IsCompleted(Bounds bounds) {
            // Keeps only Bounds values whose GetKindId returns 3.
            return bounds.GetKindId() == 3;
        }
    }
}
