using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// The segments (NamedItem3.Inherited) of a lipped Z section (SlabCommand): the web, the two
/// flanges running to opposite sides and, when the lip length is above 0, the two lips, each as its
/// centre line with the plate thickness, in the material's style, as SectionGeometryBuilder gives
/// those of its box section. The dimensions are the ones the slab's outline (SlotProfileBuilder) is
/// drawn from: Length the web's depth, Height the thickness, Depth the flange width (to the outer
/// face), Count2 the lip length.
/// </summary>
[Serializable]
internal sealed class InheritedRule : GeometryCalcer
{
    protected readonly SlabCommand Parameters;

    internal InheritedRule(CalcerNode owner, CalcerKey key, SlabCommand parameters) : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Parameters = parameters;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;
        // A failed lookup only clears success; the other lookups still run, as in the twin.
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out dynamic styleValue))
            success = false;
        OperatorKind style = styleValue;
        if (!host.TryGetValue2(SlabCommand.Length, out dynamic lengthValue))
            success = false;
        double length = lengthValue ?? default(double);
        if (!host.TryGetValue2(SlabCommand.Height, out dynamic thicknessValue))
            success = false;
        double thickness = thicknessValue ?? default(double);
        if (!host.TryGetValue2(SlabCommand.Depth, out dynamic depthValue))
            success = false;
        double depth = depthValue ?? default(double);
        if (!host.TryGetValue2(SlabCommand.Count2, out dynamic lipValue))
            success = false;
        double lip = lipValue ?? default(double);

        // Centre lines: the web on x = 0; the flanges half a thickness inside the web's ends; the
        // lips half a thickness inside the flanges' far faces, which the outline puts at
        // x = ±(depth - thickness/2).
        double flangeY = length / 2d - thickness / 2d;
        double lipX = depth - thickness;
        List<IBeamSpec> segments = new List<IBeamSpec>();
        segments.Add(new SegmentDimension(new Point2D(0d, -flangeY), new Point2D(0d, flangeY), thickness, style, null, false));
        segments.Add(new SegmentDimension(new Point2D(0d, -flangeY), new Point2D(lipX, -flangeY), thickness, style, null, false));
        segments.Add(new SegmentDimension(new Point2D(0d, flangeY), new Point2D(-lipX, flangeY), thickness, style, null, false));
        // A lip of zero or less is left out, as the outline's plain path has no step.
        if (lip > 0d)
        {
            segments.Add(new SegmentDimension(new Point2D(lipX, -flangeY), new Point2D(lipX, -length / 2d + lip), thickness, style, null, false));
            segments.Add(new SegmentDimension(new Point2D(-lipX, flangeY), new Point2D(-lipX, length / 2d - lip), thickness, style, null, false));
        }
        result = segments.ToArray();
        return success;
    }
}
