/*
 * Builds one closed 2D outline on the XY plane from five numbers read through the evaluator host,
 * and returns it as one region body tagged with an operator kind read under the section key.
 * TryEvaluate reads the values, derives the corner coordinates, and then chains lines and arcs
 * from the two helpers into one composite curve. Each half of the path is the other half with both
 * coordinates negated, so the profile has half-turn symmetry about the origin. A zero radius gives
 * sharp corners, any other radius adds arcs, and a positive notch adds a step near each end.
 * Missing numbers become zero, the shape is still built, and the method then reports false.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class SlotProfileBuilder : ProfileEvaluator
{
    /// <summary>
    /// Key whose value is converted to the OperatorKind given to the resulting region collection.
    /// </summary>
    protected readonly ParameterKey SectionKey;
    protected readonly SlabCommand ParameterKeySet;

    internal SlotProfileBuilder(EvaluatorContext context, ParameterKey key, ParameterKey sectionKey, SlabCommand parameterKeySet)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
        SectionKey = sectionKey;
        ParameterKeySet = parameterKeySet;
    }

    /// <summary>
    /// Returns true only when every value it looked up was found. With a non-default unit it
    /// returns an empty body array and true before any numbers are read.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        // When the host is a ValuePair, First and Second are called on it before any value is
        // looked up.
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            pair.First();
            pair.Second();
        }
        bool complete = true;

        object kindValue;
        if (!host.TryGetValue2(SectionKey, out kindValue))
        {
            complete = false;
        }
        OperatorKind kind = (dynamic)kindValue;

        LengthUnit unit = default(LengthUnit);
        object unitValue;
        if (host.TryGetValue2(ContextKey.Units, out unitValue))
        {
            unit = ((ArcSegmentValue)(dynamic)unitValue).Unit;
        }
        // Only the default unit, or no units entry at all, goes on to build geometry.
        if (unit != default(LengthUnit))
        {
            result = new BodySet[0];
            return true;
        }

        double length = ReadNumber(host, SlabCommand.Length, ref complete);
        // The second dimension comes from the Height key and is used as the profile's width
        // throughout.
        double width = ReadNumber(host, SlabCommand.Height, ref complete);
        double depth = ReadNumber(host, SlabCommand.Depth, ref complete);
        double notch = ReadNumber(host, SlabCommand.Count2, ref complete);
        double radius = ReadNumber(host, SlabCommand.Clearance, ref complete);

        // Worked example with length 100, width 10, depth 40, notch 4 and radius 2: outerRadius
        // 12, halfWidth 5, filletEdge 7, stepX 25, farX 35, filletCenterX 23, halfLength 50,
        // straightEnd 38, innerEdge 40, notchEdge 46.
        double outerRadius = radius + width;
        double halfWidth = width / 2d;
        double filletEdge = halfWidth + radius;
        double stepX = depth - 3d * width / 2d;
        double farX = -width / 2d + depth;
        double filletCenterX = farX - outerRadius;
        double halfLength = length / 2d;
        double straightEnd = halfLength - outerRadius;
        double innerEdge = length / 2d - width;
        double notchEdge = length / 2d - notch;

        List<Region> regions = new List<Region>();
        List<ICurve> curves = new List<ICurve>();
        // With the example numbers but radius 0 and no notch, the loop runs (5,50), (5,-40),
        // (35,-40), (35,-50), (-5,-50), (-5,40), (-35,40), (-35,50) and back to (5,50).
        if (radius == 0d)
        {
            curves.Add(Segment(halfWidth, halfLength, halfWidth, -innerEdge));
            if (notch > 0d)
            {
                // A notch replaces the single flange edge with a step. With the example numbers it
                // goes across to x 25, down to y -46, out to x 35, and then on to the end at y
                // -50.
                curves.Add(Segment(halfWidth, -innerEdge, stepX, -innerEdge));
                curves.Add(Segment(stepX, -innerEdge, stepX, -notchEdge));
                curves.Add(Segment(stepX, -notchEdge, farX, -notchEdge));
                curves.Add(Segment(farX, -notchEdge, farX, -halfLength));
            }
            else
            {
                curves.Add(Segment(halfWidth, -innerEdge, farX, -innerEdge));
                curves.Add(Segment(farX, -innerEdge, farX, -halfLength));
            }
            curves.Add(Segment(farX, -halfLength, -halfWidth, -halfLength));
            curves.Add(Segment(-halfWidth, -halfLength, -halfWidth, innerEdge));
            if (notch > 0d)
            {
                curves.Add(Segment(-halfWidth, innerEdge, -stepX, innerEdge));
                curves.Add(Segment(-stepX, innerEdge, -stepX, notchEdge));
                curves.Add(Segment(-stepX, notchEdge, -farX, notchEdge));
                curves.Add(Segment(-farX, notchEdge, -farX, halfLength));
            }
            else
            {
                curves.Add(Segment(-halfWidth, innerEdge, -farX, innerEdge));
                curves.Add(Segment(-farX, innerEdge, -farX, halfLength));
            }
            curves.Add(Segment(-farX, halfLength, halfWidth, halfLength));
        }
        else
        {
            // Each corner pairs an inner arc of the given radius with an outer arc of radius plus
            // width around the same center. In the example both are centered at (7,-38), with
            // radii 2 and 12.
            curves.Add(Segment(halfWidth, straightEnd, halfWidth, -straightEnd));
            curves.Add(Fillet(filletEdge, -straightEnd, halfWidth, -straightEnd, filletEdge, -innerEdge));
            if (notch > 0d)
            {
                curves.Add(Segment(filletEdge, -innerEdge, filletCenterX, -innerEdge));
                // Inner arc of the notch corner: in the example it is centered at (23,-38) and
                // reaches (23,-40) and (25,-38), each 2 away.
                curves.Add(Fillet(filletCenterX, -straightEnd, filletCenterX, -innerEdge, stepX, -straightEnd));
                curves.Add(Segment(stepX, -straightEnd, stepX, -notchEdge));
                curves.Add(Segment(stepX, -notchEdge, farX, -notchEdge));
                curves.Add(Segment(farX, -notchEdge, farX, -straightEnd));
                curves.Add(Fillet(filletCenterX, -straightEnd, filletCenterX, -halfLength, farX, -straightEnd));
                curves.Add(Segment(filletCenterX, -halfLength, filletEdge, -halfLength));
            }
            else
            {
                curves.Add(Segment(filletEdge, -innerEdge, farX, -innerEdge));
                curves.Add(Segment(farX, -innerEdge, farX, -halfLength));
                curves.Add(Segment(farX, -halfLength, filletEdge, -halfLength));
            }
            curves.Add(Fillet(filletEdge, -straightEnd, -halfWidth, -straightEnd, filletEdge, -halfLength));
            curves.Add(Segment(-halfWidth, -straightEnd, -halfWidth, straightEnd));
            curves.Add(Fillet(-filletEdge, straightEnd, -halfWidth, straightEnd, -filletEdge, innerEdge));
            if (notch > 0d)
            {
                curves.Add(Segment(-filletEdge, innerEdge, -filletCenterX, innerEdge));
                curves.Add(Fillet(-filletCenterX, straightEnd, -filletCenterX, innerEdge, -stepX, straightEnd));
                curves.Add(Segment(-stepX, straightEnd, -stepX, notchEdge));
                curves.Add(Segment(-stepX, notchEdge, -farX, notchEdge));
                curves.Add(Segment(-farX, notchEdge, -farX, straightEnd));
                curves.Add(Fillet(-filletCenterX, straightEnd, -filletCenterX, halfLength, -farX, straightEnd));
                curves.Add(Segment(-filletCenterX, halfLength, -filletEdge, halfLength));
            }
            else
            {
                curves.Add(Segment(-filletEdge, innerEdge, -farX, innerEdge));
                curves.Add(Segment(-farX, innerEdge, -farX, halfLength));
                curves.Add(Segment(-farX, halfLength, -filletEdge, halfLength));
            }
            curves.Add(Fillet(-filletEdge, straightEnd, halfWidth, straightEnd, -filletEdge, halfLength));
        }

        // The pieces are joined in the order they were added, so reordering the Add calls changes
        // the outline.
        ICurve outline = new CompositeCurve((IEnumerable<ICurve>)curves);
        regions.Add(new Region(outline, Plane.XY));
        RegionCollection body = new RegionCollection(kind, regions.ToArray());
        result = new BodySet[] { body };
        // The body is returned even when complete is false, so callers get a shape built with
        // zeros in place of the missing values.
        return complete;
    }

    /// <summary>
    /// Clears complete and returns zero when the key is absent; otherwise converts the value that came back.
    /// </summary>
    private static double ReadNumber(ICalcerHost host, ParameterKey key, ref bool complete)
    {
        object value;
        if (!host.TryGetValue2(key, out value))
        {
            complete = false;
            return default(double);
        }
        // The boxed value is converted to double at run time through dynamic binding.
        double number = (dynamic)value;
        return number;
    }

    private static ICurve Segment(double startX, double startY, double endX, double endY)
    {
        return new Line(Plane.XY, new Point2D(startX, startY), new Point2D(endX, endY));
    }

    /// <summary>
    /// No radius is passed. Every caller gives start and end points at equal distance from the
    /// center, and that distance is the arc's radius.
    /// </summary>
    private static ICurve Fillet(double centerX, double centerY, double startX, double startY, double endX, double endY)
    {
        return new Arc(Plane.XY, new Point2D(centerX, centerY), new Point2D(startX, startY), new Point2D(endX, endY));
    }
}
