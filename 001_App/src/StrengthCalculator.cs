using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// The segments (NamedItem3.Inherited) of the I sections a ShapeParameters set lays out: the same
/// sections, count and pitch as its centre-line segments (SectionFrameFeature, NamedItem3.WallSections),
/// drawn on the section's outer lines: the web over the full height and the flanges on ±height/2.
/// A built-up brace gives the same pair: RebarGroupDrawer (Inherited) on the outer lines beside
/// PanelLayoutGraphic's centre lines.
/// </summary>
[Serializable]
internal sealed class StrengthCalculator : GeometryCalcer
{
    protected readonly ShapeParameters Parameters;

    internal StrengthCalculator(CalcerNode owner, CalcerKey key, ShapeParameters parameters) : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Parameters = parameters;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool ok = true;
        // The same inputs as SectionFrameFeature reads; a failed lookup only clears ok.
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out object styleValue)) ok = false;
        OperatorKind lineStyle = (dynamic)styleValue;
        if (!host.TryGetValue2(ShapeParameters.SpanLimit, out object heightValue)) ok = false;
        double height = (dynamic)(heightValue ?? default(double));
        if (!host.TryGetValue2(ShapeParameters.MinClearance, out object topWidthValue)) ok = false;
        double topWidth = (dynamic)(topWidthValue ?? default(double));
        if (!host.TryGetValue2(ShapeParameters.ClearanceLeft, out object bottomWidthValue)) ok = false;
        double bottomWidth = (dynamic)(bottomWidthValue ?? default(double));
        if (!host.TryGetValue2(ShapeParameters.ReductionFactor, out object topThicknessValue)) ok = false;
        double topThickness = (dynamic)(topThicknessValue ?? default(double));
        if (!host.TryGetValue2(ShapeParameters.SafetyFactor, out object bottomThicknessValue)) ok = false;
        double bottomThickness = (dynamic)(bottomThicknessValue ?? default(double));
        if (!host.TryGetValue2(ShapeParameters.LoadFactor, out object webThicknessValue)) ok = false;
        double webThickness = (dynamic)(webThicknessValue ?? default(double));
        if (!host.TryGetValue2(ShapeParameters.Spacing, out object countValue)) ok = false;
        double count = (dynamic)(countValue ?? default(double));
        double step = 10;
        double pitch = 10;
        List<IBeamSpec> segments = new List<IBeamSpec>();
        for (int z = 0; z < count; z++)
        {
            double a = -(count - 1) * pitch / 2 + (z * step);
            segments.Add(new SegmentDimension(new Point3D(a, -height / 2), new Point3D(a, height / 2), webThickness, lineStyle, null, false));
            segments.Add(new SegmentDimension(new Point3D(a - topWidth / 2, height / 2), new Point3D(a + topWidth / 2, height / 2), topThickness, lineStyle, null, false));
            segments.Add(new SegmentDimension(new Point3D(a - bottomWidth / 2, -height / 2), new Point3D(a + bottomWidth / 2, -height / 2), bottomThickness, lineStyle, null, false));
        }
        result = segments.ToArray();
        return ok;
    }
}
