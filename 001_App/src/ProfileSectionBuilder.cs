/*
 * Builds a closed planar cross-section outline from dimensions read from a host, repeats it side
 * by side along X, and returns the copies as one region collection. The constructor registers
 * every value source it is given. TryEvaluate later reads an operator kind under the stored
 * context key, plus the dimension keys, from the host passed in. An arc value with a non-default
 * unit short-circuits evaluation to an empty result.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class ProfileSectionBuilder : ValueSourceBase
{
    /// <summary>
    /// Key under which TryEvaluate reads the operator kind that is handed to the resulting
    /// RegionCollection.
    /// </summary>
    protected readonly CalcerKey Context;

    protected readonly ShapeParameters Parameters;

    internal ProfileSectionBuilder(CalcerNode owner, CalcerKey key, IEnumerable<ICalcerHost> values, IEnumerable<IEnumerable<ICalcerHost>> valueGroups, CalcerKey context, ShapeParameters parameters)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        // Plain values are registered first, then each group's members in group order, so
        // registration follows argument order.
        foreach (ICalcerHost value in values)
        {
            DoAddValue(value);
        }
        foreach (IEnumerable<ICalcerHost> group in valueGroups)
        {
            foreach (ICalcerHost groupValue in group)
            {
                DoAddValue(groupValue);
            }
        }
        Context = context;
        Parameters = parameters;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object bodies)
    {
        if (host is ValuePair valuePair)
        {
            valuePair.First();
            valuePair.Second();
        }
        // Starts true and is cleared by any failed lookup; nothing returns early on a failure, so
        // the geometry is still built and returned alongside false.
        bool result = true;
        List<devDept.Eyeshot.Entities.ICurve> list = new List<devDept.Eyeshot.Entities.ICurve>();
        if (!host.TryGetValue2(Context, out dynamic boundaryValue))
        {
            result = false;
        }
        OperatorKind valueBoundaryType = boundaryValue;
        LengthUnit unit = default(LengthUnit);
        if (host.TryGetValue2(ContextKey.awhk, out dynamic arcValue))
        {
            unit = ((ArcSegmentValue)arcValue).Unit;
        }
        // A non-default unit on the arc value yields an empty body array with success, skipping
        // every dimension lookup below.
        if (unit != default(LengthUnit))
        {
            bodies = new BodySet[0];
            return true;
        }
        if (!host.TryGetValue2(ShapeParameters.SpanLimit, out dynamic depth))
        {
            result = false;
        }
        double depthValue = depth;
        if (!host.TryGetValue2(ShapeParameters.MinClearance, out dynamic topWidthValue))
        {
            result = false;
        }
        double topWidth = topWidthValue;
        if (!host.TryGetValue2(ShapeParameters.ClearanceLeft, out dynamic bottomWidthValue))
        {
            result = false;
        }
        double bottomWidth = bottomWidthValue;
        if (!host.TryGetValue2(ShapeParameters.ReductionFactor, out dynamic topThicknessValue))
        {
            result = false;
        }
        double topThickness = topThicknessValue;
        if (!host.TryGetValue2(ShapeParameters.SafetyFactor, out dynamic bottomThicknessValue))
        {
            result = false;
        }
        double bottomThickness = bottomThicknessValue;
        if (!host.TryGetValue2(ShapeParameters.LoadFactor, out dynamic outerWidthValue))
        {
            result = false;
        }
        double outerWidth = outerWidthValue;
        if (!host.TryGetValue2(ShapeParameters.ClearanceRight, out dynamic ignoredValue))
        {
            result = false;
        }
        double ignoredDimension = ignoredValue;
        if (!host.TryGetValue2(ShapeParameters.Spacing, out dynamic countValue))
        {
            result = false;
        }
        double count = countValue;
        // The outline is symmetric about the Y axis: a central band of width outerWidth spans from
        // -bottomEdge to topEdge, with a tab of width topWidth above it reaching depth/2 and a tab
        // of width bottomWidth below it reaching -depth/2. For depth 100, topThickness 10 and
        // bottomThickness 15, topEdge is 40 and bottomEdge is 35.
        double halfOuterWidth = outerWidth / 2.0;
        double topEdge = depth / 2.0 - topThickness;
        double bottomEdge = depth / 2.0 - bottomThickness;
        // The twelve lines join end to end, starting and finishing at (topWidth/2, topEdge), so
        // the composite curve is closed and can bound a Region.
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(topWidth / 2.0, topEdge), new devDept.Geometry.Point2D(topWidth / 2.0, depth / 2.0)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(topWidth / 2.0, depth / 2.0), new devDept.Geometry.Point2D(-topWidth / 2.0, depth / 2.0)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(-topWidth / 2.0, depth / 2.0), new devDept.Geometry.Point2D(-topWidth / 2.0, topEdge)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(-topWidth / 2.0, topEdge), new devDept.Geometry.Point2D(-halfOuterWidth, topEdge)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(-halfOuterWidth, topEdge), new devDept.Geometry.Point2D(-halfOuterWidth, -bottomEdge)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(-halfOuterWidth, -bottomEdge), new devDept.Geometry.Point2D(-bottomWidth / 2.0, -bottomEdge)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(-bottomWidth / 2.0, -bottomEdge), new devDept.Geometry.Point2D(-bottomWidth / 2.0, -depth / 2.0)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(-bottomWidth / 2.0, -depth / 2.0), new devDept.Geometry.Point2D(bottomWidth / 2.0, -depth / 2.0)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(bottomWidth / 2.0, -depth / 2.0), new devDept.Geometry.Point2D(bottomWidth / 2.0, -bottomEdge)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(bottomWidth / 2.0, -bottomEdge), new devDept.Geometry.Point2D(halfOuterWidth, -bottomEdge)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(halfOuterWidth, -bottomEdge), new devDept.Geometry.Point2D(halfOuterWidth, topEdge)));
        list.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(halfOuterWidth, topEdge), new devDept.Geometry.Point2D(topWidth / 2.0, topEdge)));
        List<devDept.Eyeshot.Entities.Region> list2 = new List<devDept.Eyeshot.Entities.Region>();
        devDept.Eyeshot.Entities.CompositeCurve compositeCurve = new devDept.Eyeshot.Entities.CompositeCurve(list);
        // Because step equals pitch, the copies are spaced 10 apart and centred on x = 0; for
        // count 3 the offsets are -10, 0 and 10.
        double step = 10.0;
        double pitch = 10.0;
        // count is a double, so the loop runs once for each integer below it; a count of zero or
        // less produces no regions and an empty collection.
        for (int j = 0; j < count; j++)
        {
            // Each pass clones the template before translating it, so the template stays at the
            // origin for the next offset.
            devDept.Eyeshot.Entities.CompositeCurve copy = compositeCurve.Clone() as devDept.Eyeshot.Entities.CompositeCurve;
            copy.Translate(-(count - 1.0) * pitch / 2.0 + j * step, 0.0, 0.0);
            list2.Add(new devDept.Eyeshot.Entities.Region(copy, devDept.Geometry.Plane.XY));
        }
        RegionCollection regionCollection = new RegionCollection(valueBoundaryType, list2.ToArray());
        // The single RegionCollection is returned as the only body, whatever result holds.
        bodies = new BodySet[1] { regionCollection };
        return result;
    }
}
