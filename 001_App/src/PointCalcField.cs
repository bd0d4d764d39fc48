/*
 * Models a calc node that holds a start and end rebar point, a length, an offset, visibility and
 * reverse flags, and three corner children whose weights place them along a line. The first
 * constructor writes these values as literals on the node. It also attaches a Point2DConverter to
 * the ScaledPoint node and a ListEvaluator to the PointList node. The second constructor builds a
 * node from a given corner sequence and a source, which Duplicate uses. Corners is the shared
 * state: EnumerateChildren exposes it and Duplicate passes it on. CollectOutputItems adds five
 * columns bound to Length, StartPoint, EndPoint, IsVisible and Offset, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using devDept.Geometry;

[Serializable]
internal sealed class PointCalcField : NamedItem3
{
    /// <summary>
    /// Holds the corner hosts reported as this node's children; it is readonly, so each constructor
    /// sets it once and it is never replaced afterwards.
    /// </summary>
    private readonly CalcerList<CalcerInterop.ICalcerHost> Corners;

    /// <summary>
    /// Defaults are offset 10, not reversed and scale 10. The scale argument is stored only when
    /// isReversed is true, so with isReversed false a passed scale is dropped and Scale gets no
    /// literal here.
    /// </summary>
    internal PointCalcField(CalcerNode parent, AnnotationToolCommand command, string name, double length, ConvertedValue value, Rebar startPoint, Rebar middlePoint, Rebar endPoint, double offset = 10, bool isReversed = false, double scale = 10) : base(parent, command, value, name, false)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995062477));
        // The converter is bound to this node's ScaledPoint calc node, and its TryEvaluate reads
        // Weight and Length from the host it is given.
        new Point2DConverter(GetCalcerNode(NamedItem3.ScaledPoint, false), NamedItem3.ScaledPoint);

        SetCalcerLiteral(IsReversed, false, isReversed);
        if (isReversed)
        {
            SetCalcerLiteral(Scale, false, scale);
        }

        // Start and end points pass true as the second argument, while the flag and number
        // literals around them pass false.
        SetCalcerLiteral(StartPoint, true, startPoint);
        SetCalcerLiteral(EndPoint, true, endPoint);

        SetCalcerLiteral(IsVisible, false, true);

        SetCalcerLiteral(Offset, false, offset);

        // Each corner is its own CalcerKeys2 host tied to this node with a fixed Weight.
        // Point2DConverter later turns that weight into x = Length * Weight.
        CalcerKeys2 first = new CalcerKeys2(this, GetContext());
        first.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994804453));
        first.SetCalcerLiteral(Weight, true, -0.5);
        CalcerKeys2 middle = new CalcerKeys2(this, GetContext());
        middle.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994833601));
        middle.SetCalcerLiteral(Weight, true, 0d);
        CalcerKeys2 last = new CalcerKeys2(this, GetContext());
        last.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994831505));
        last.SetCalcerLiteral(Weight, true, 0.5);
        // The array order is first, last, middle, not the order of the weights, so enumerating the
        // children yields weights -0.5, 0.5 and then 0.
        Corners = new CalcerList<CalcerInterop.ICalcerHost>(this, false, new CalcerInterop.ICalcerHost[] { first, last, middle });

        new ListEvaluator(GetCalcerNode(NamedItem3.PointList, false), NamedItem3.PointList);
        SetCalcerLiteral(Length, false, length);
    }

    /// <summary>
    /// Sets no literals itself but hands source to the base. ToArray gives the list a new array,
    /// while the corner hosts in it are the same objects as in the passed sequence.
    /// </summary>
    internal PointCalcField(CalcerNode parent, AnnotationToolCommand command, string name, IEnumerable<CalcerInterop.ICalcerHost> corners, CalcerBase source) : base(parent, command, name, source)
    {
        Corners = new CalcerList<CalcerInterop.ICalcerHost>(this, false, corners.ToArray());
    }

    /// <summary>
    /// These descriptors are static and shared by every instance. Length, Offset and Scale are
    /// TypedValueNode values; Weight, StartPoint, EndPoint, IsVisible and IsReversed are
    /// CalcerParameters typed double, Rebar, Rebar, bool and bool.
    /// </summary>
    internal static readonly TypedValueNode Length = new TypedValueNode(typeof(PointCalcField), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995062856)), StringDecoder.GetString(994810905), StringDecoder.GetString(995071548), StringDecoder.GetString(995062477), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    internal static readonly CalcerParameter Weight = new CalcerParameter(typeof(PointCalcField), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995062909)), StringDecoder.GetString(995062806), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), typeof(double), null, false, false);
    internal static readonly CalcerParameter StartPoint = new CalcerParameter(typeof(PointCalcField), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995062840)), StringDecoder.GetString(995063080), string.Empty, StringDecoder.GetString(995062477), default((bool, byte, byte, byte, byte)?)), typeof(Rebar), null, false, false);
    internal static readonly CalcerParameter EndPoint = new CalcerParameter(typeof(PointCalcField), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995063021)), StringDecoder.GetString(995063268), string.Empty, StringDecoder.GetString(995062477), default((bool, byte, byte, byte, byte)?)), typeof(Rebar), null, false, false);
    internal static readonly CalcerParameter IsVisible = new CalcerParameter(typeof(PointCalcField), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995062918)), StringDecoder.GetString(995062971), StringDecoder.GetString(995063627), StringDecoder.GetString(995062477), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly TypedValueNode Offset = new TypedValueNode(typeof(PointCalcField), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995063666)), StringDecoder.GetString(995063209), StringDecoder.GetString(995058893), StringDecoder.GetString(995062477), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Literal, null, null);
    internal static readonly CalcerParameter IsReversed = new CalcerParameter(typeof(PointCalcField), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995063591)), StringDecoder.GetString(995063768), StringDecoder.GetString(994676326), StringDecoder.GetString(995063807), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly TypedValueNode Scale = new TypedValueNode(typeof(PointCalcField), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995063712)), StringDecoder.GetString(995063381), StringDecoder.GetString(995063414), StringDecoder.GetString(995063807), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

    internal override bool IsTransient()
    {
        return true;
    }

    internal override void Duplicate()
    {
        // The copy's name is this node's name plus a suffix, and it reuses this node's corner
        // hosts. The base Duplicate runs only after the copy has been built.
        new PointCalcField(GetParent(), GetCommand(), GetName() + StringDecoder.GetString(994829646), Corners, this);
        base.Duplicate();
    }

    public override bool IsPersistent()
    {
        return true;
    }

    protected override void CollectOutputItems(Dictionary<object, CalcerInterop.IPropertyItem> items)
    {
        // Base items are collected first, then the five columns are added one after another.
        base.CollectOutputItems(items);
        AddOutputItem(BuildXAxisColumn());
        AddOutputItem(BuildFirstDerivedColumn());
        AddOutputItem(BuildSecondDerivedColumn());
        AddOutputItem(BuildAlignmentColumn());
        AddOutputItem(BuildYAxisColumn());
    }

    internal DoublePropertyItem BuildXAxisColumn()
    {
        return DoublePropertyItem.GetOrCreate(Length, Length, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<Rebar> BuildFirstDerivedColumn()
    {
        // The start and end columns differ only in the bound parameter, and each asks the command
        // for a fresh loop list.
        return CalcItem<Rebar>.GetOrCreate(false, StartPoint, StartPoint, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<Rebar> BuildSecondDerivedColumn()
    {
        return CalcItem<Rebar>.GetOrCreate(false, EndPoint, EndPoint, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal AlignmentProperty BuildAlignmentColumn()
    {
        // The IsVisible flag is shown through an AlignmentProperty aligned left. Its eighth
        // argument is false where the double and rebar columns pass true.
        return AlignmentProperty.GetOrCreate(IsVisible, IsVisible, this, false, true, ColumnMode.Full, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }

    internal DoublePropertyItem BuildYAxisColumn()
    {
        return DoublePropertyItem.GetOrCreate(Offset, Offset, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal override IEnumerable<CalcerInterop.ICalcerHost> EnumerateChildren()
    {
        // Returns an empty array rather than null while Corners is still unassigned.
        if (Corners == null)
        {
            return new CalcerInterop.ICalcerHost[0];
        }
        return Corners;
    }

    internal override void RefreshValues()
    {
    }

    [Serializable]
    internal sealed class Point2DConverter : CalcerEvaluator
    {
        /// <summary>
        /// Nested so that TryEvaluate can read the outer Weight and Length descriptors directly.
        /// </summary>
        internal Point2DConverter(CalcerNode parent, CalcerParameter parameter) : base(parent, parameter, false, StringDecoder.GetString(994725065))
        {
        }

        internal override bool TryEvaluate(CalcerInterop.ICalcerHost host, out object result)
        {
            // Both lookups run even if the first one fails, and ok ends false if either of them
            // fails.
            bool ok = true;
            object weight;
            if (!host.TryGetValue2(Weight, out weight))
            {
                ok = false;
            }
            // The looked-up values come back as object, so the multiplication below is resolved at
            // run time from their actual types.
            object length;
            if (!host.TryGetValue2(Length, out length))
            {
                ok = false;
            }
            // The x coordinate is Length times the corner's Weight, and y is always 0. With Length
            // 10 the weights -0.5, 0 and 0.5 give x = -5, 0 and 5, so the middle corner sits at
            // the origin. The point is built even when a lookup fails, with x = 0. The false return
            // is the only sign that it is not valid.
            result = new Point2D(ok ? (dynamic)length * (dynamic)weight : 0d, 0);
            return ok;
        }
    }
}
