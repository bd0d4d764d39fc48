/*
 * Builds a rectangular planar region for a feature calculation and defines the editable parameters
 * of the rectangle feature. RectangleRegionFactory reads an operator value from its input key and
 * a width and height from two fixed keys on the host. It draws four lines around the origin and
 * wraps the single resulting Region in a RegionCollection, returned as a one-element BodySet
 * array. RectangleCalcer seeds default literals for offsets, angle, width and height, and declares
 * a static TypedValueNode for each parameter. AddCalcItems then exposes each parameter as a double
 * property item.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using devDept.Eyeshot.Entities;
using Dialogs;
using Line = devDept.Eyeshot.Entities.Line;
using Region = devDept.Eyeshot.Entities.Region;

[Serializable]
internal sealed class RectangleRegionFactory : CalcerFunction
{
    /// <summary>
    /// Key of the host value that supplies the operator kind handed to the RegionCollection; it is
    /// set once, by the constructor.
    /// </summary>
    protected readonly CalcerKey Key;

    /// <summary>
    /// The output key and a false flag go to the base class, while the input key is kept in Key for
    /// use by TryEvaluate.
    /// </summary>
    internal RectangleRegionFactory(CalcerNode owner, CalcerKey outputKey, CalcerKey inputKey)
        : base(owner, outputKey, false, StringDecoder.GetString(994725065))
    {
        Key = inputKey;
    }

    // -- rectangle centred on the origin -- //
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        double width, height;
        bool success;

        ValuePair pair = (object)host as ValuePair;
        if (pair != null)
        {
            pair.First();
            pair.Second();
        }

        success = true;

        CalcerRecord record;
        OperatorKind operatorKind;
        List<Region> regions;
        Region rectangle;
        RegionCollection collection;

        object operatorValue;
        // success starts true and is cleared by any of the three lookups that fails, so the return
        // value reports whether the operator, width and height were all found.
        if (!host.TryGetValue2(Key, out operatorValue))
        {
            success = false;
        }
        operatorKind = (dynamic)operatorValue;

        object widthValue;
        if (!host.TryGetValue2(AngleKeys.FirstValue, out widthValue))
        {
            success = false;
        }
        width = (dynamic)widthValue;

        object heightValue;
        if (!host.TryGetValue2(AngleKeys.SecondValue, out heightValue))
        {
            success = false;
        }
        height = (dynamic)heightValue;

        regions = new List<Region>();

        // The four edges run counter-clockwise (bottom, right, top, left), and each starts where
        // the previous one ends so the loop closes. For width 1000 and height 500, the corners are
        // (-500,-250), (500,-250), (500,250) and (-500,250).
        IEnumerable<ICurve> edges = new List<ICurve>
        {
            new Line(Plane.XY, new Point2D(-width / 2d, -height / 2d), new Point2D(width / 2d, -height / 2d)),
            new Line(Plane.XY, new Point2D(width / 2d, -height / 2d), new Point2D(width / 2d, height / 2d)),
            new Line(Plane.XY, new Point2D(width / 2d, height / 2d), new Point2D(-width / 2d, height / 2d)),
            new Line(Plane.XY, new Point2D(-width / 2d, height / 2d), new Point2D(-width / 2d, -height / 2d)),
        };
        // The edges are joined into one outline on the XY plane, which becomes the boundary of the
        // region.
        ICurve outline = new CompositeCurve(edges);

        rectangle = new Region(outline, Plane.XY);
        regions.Add(rectangle);

        record = null;
        object recordValue;
        if (host.TryGetValue2(OutputKeys.OutputKey, out recordValue))
        {
            record = (dynamic)recordValue;
        }

        // If an output record is found and flagged Disabled, the operator kind is cleared to null,
        // so the collection is built without an operator; when no record is found, the operator
        // kind is left unchanged.
        if (record != null && record.Flag == NodeFlag.Disabled)
        {
            operatorKind = null;
        }

        // At this point the list holds exactly one region, and the collection is returned as the
        // sole element of a BodySet array.
        collection = new RegionCollection(operatorKind, regions.ToArray());
        result = new BodySet[] { collection };
        return success;
    }
}

/// <summary>
/// Feature calculation for a rectangle whose parameters are an X and Y offset, an angle, a width
/// and a height.
/// </summary>
[Serializable]
internal sealed class RectangleCalcer : FeatureCalcer
{
    /// <summary>
    /// Defaults are set at construction: both offsets and the angle are 0, width is 1000 and height
    /// is 500. Each is registered with a false flag, alongside a label literal.
    /// </summary>
    internal RectangleCalcer(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts)
        : base(owner, command, name)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994612591));
        SetCalcerLiteral(XOffset, false, 0);
        SetCalcerLiteral(YOffset, false, 0);
        SetCalcerLiteral(Angle, false, 0);
        SetCalcerLiteral(Width, false, 1000);
        SetCalcerLiteral(Height, false, 500);

        new ValueTripleSolver(GetInput(FeatureCalcer.RegionKey, false), FeatureCalcer.RegionKey);
    }

    /// <summary>
    /// Each parameter node is registered against RectangleCalcer with a descriptor under resource
    /// key 12. XOffset, YOffset and Angle share one final descriptor string and Width and Height
    /// share another, and only Angle passes a non-empty third descriptor argument.
    /// </summary>
    internal static readonly TypedValueNode XOffset = new TypedValueNode(typeof(RectangleCalcer),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994612490)), StringDecoder.GetString(994810514), string.Empty, StringDecoder.GetString(994612543), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard3, null, null);

    internal static readonly TypedValueNode YOffset = new TypedValueNode(typeof(RectangleCalcer),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994612710)), StringDecoder.GetString(994810533), string.Empty, StringDecoder.GetString(994612543), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard3, null, null);

    internal static readonly TypedValueNode Angle = new TypedValueNode(typeof(RectangleCalcer),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994612635)), StringDecoder.GetString(994612300), StringDecoder.GetString(994610845), StringDecoder.GetString(994612543), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard3, null, null);

    internal static readonly TypedValueNode Width = new TypedValueNode(typeof(RectangleCalcer),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994612289)), StringDecoder.GetString(994811214), string.Empty, StringDecoder.GetString(994612346), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard3, null, null);

    internal static readonly TypedValueNode Height = new TypedValueNode(typeof(RectangleCalcer),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994612285)), StringDecoder.GetString(994776610), string.Empty, StringDecoder.GetString(994612346), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard3, null, null);

    /// <summary>
    /// Base items are added first, followed by the five rectangle parameters in a fixed order: X
    /// offset, Y offset, angle, width, height.
    /// </summary>
    protected override void AddCalcItems(Dictionary<object, Dialogs.IPropertyItem> items)
    {
        base.AddCalcItems(items);
        AddItem(CreateXOffsetItem());
        AddItem(CreateYOffsetItem());
        AddItem(CreateAngleItem());
        AddItem(CreateWidthItem());
        AddItem(CreateHeightItem());
    }

    /// <summary>
    /// Returns the existing or a new double property item bound to XOffset, passing the node as
    /// both of the first two arguments. The other four Create methods differ only in which node
    /// they pass.
    /// </summary>
    internal DoublePropertyItem CreateXOffsetItem()
    {
        return DoublePropertyItem.GetOrCreate(XOffset, XOffset, this, false, true, ColumnMode.Value, false, true, true, false, true, GetContext(), PropertyMap, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateYOffsetItem()
    {
        return DoublePropertyItem.GetOrCreate(YOffset, YOffset, this, false, true, ColumnMode.Value, false, true, true, false, true, GetContext(), PropertyMap, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateAngleItem()
    {
        return DoublePropertyItem.GetOrCreate(Angle, Angle, this, false, true, ColumnMode.Value, false, true, true, false, true, GetContext(), PropertyMap, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateWidthItem()
    {
        return DoublePropertyItem.GetOrCreate(Width, Width, this, false, true, ColumnMode.Value, false, true, true, false, true, GetContext(), PropertyMap, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateHeightItem()
    {
        return DoublePropertyItem.GetOrCreate(Height, Height, this, false, true, ColumnMode.Value, false, true, true, false, true, GetContext(), PropertyMap, ButtonStyle.Hidden, null, false, null);
    }
}
