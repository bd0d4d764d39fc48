/*
 * Builds a cross-section as an array of segment specs from values read off an evaluation host.
 * TryEvaluate lays out six segments centred on the origin, then calls AddSideSegments four times
 * to stack further segments outward from each side. Missing keys do not stop the build; they only
 * make the method return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dialogs;

#pragma warning disable CS1591
#pragma warning disable CS0649
#pragma warning disable CA1812
[Serializable]
internal sealed class SectionBuilder : ShapeEvaluator {
    /// <summary>
    /// Supplies the upper and lower element lists and fixed bound pairs used for the side segments.
    /// </summary>
    protected readonly SectionLayout layout;
    internal SectionBuilder(EvaluatorOwner b, ValueKey e, SectionLayout i) :
        base(b, e, false, StringDecoder.GetString(994725065)) {
        layout = i;
    }
    internal override bool TryEvaluate(ICalcerHost b, out object e) {
        var i = new List<IBeamSpec>();
        var m = true;
        ICalcerHost z = null;
        // When the host is a ValuePair, its first item becomes the context for resolving
        // side-segment items; otherwise that context stays null.
        if(b is ValuePair bbm) {
            z = bbm.First();
            bbm.Second();
        }
        // Each missing key clears the success flag and falls back to zero, or to the default
        // OperatorKind.
        if(!b.TryGetValue2(NamedItem3.CalcValueKey, out var kind)) {
            m = false;
        }
        OperatorKind p = (dynamic)(kind ?? default(OperatorKind));
        if(!b.TryGetValue2(SectionLayout.SpanKey, out var span)) {
            m = false;
        }
        double r = (dynamic)(span ?? 0d);
        if(!b.TryGetValue2(SectionLayout.DepthKey, out var depth)) {
            m = false;
        }
        double s = (dynamic)(depth ?? 0d);
        if(!b.TryGetValue2(SectionLayout.ThicknessKey, out var thickness)) {
            m = false;
        }
        double df = (dynamic)(thickness ?? 0d);
        if(!b.TryGetValue2(SectionLayout.OffsetKey, out var offset)) {
            m = false;
        }
        double @do = (dynamic)(offset ?? 0d);
        if(!b.TryGetValue2(SectionLayout.StressKey, out var width)) {
            m = false;
        }
        double @as = (dynamic)(width ?? 0d);
        if(!b.TryGetValue2(SectionLayout.LoadKey, out var load)) {
            m = false;
        }
        double x = (dynamic)(load ?? 0d);
        if(!b.TryGetValue2(SectionLayout.RatioKey, out var ratio)) {
            m = false;
        }
        double by = (dynamic)(ratio ?? 0d);
        if(!b.TryGetValue2(SectionLayout.FactorKey, out var factor)) {
            m = false;
        }
        double y = (dynamic)(factor ?? 0d);
        // Horizontal centre segment, shortened by half of y at each end so it meets the two end
        // segments. For example, s=10 and y=1 give x from -4.5 to 4.5.
        i.Add(new SegmentDimension(new devDept.Geometry.Point3D(-s / 2d + y / 2d, 0d), new devDept.Geometry.Point3D(s / 2d - y / 2d, 0d), @do, p, null, false));
        // The two flanges sit at ±(r/2 - x/2), so their outer faces land exactly on ±r/2.
        i.Add(new SegmentDimension(new devDept.Geometry.Point3D(-@as / 2d, r / 2d - x / 2d), new devDept.Geometry.Point3D(@as / 2d, r / 2d - x / 2d), x, p, null, false));
        i.Add(new SegmentDimension(new devDept.Geometry.Point3D(-@as / 2d, -r / 2d + x / 2d), new devDept.Geometry.Point3D(@as / 2d, -r / 2d + x / 2d), x, p, null, false));
        // The vertical web spans the inner positions of the two flanges.
        i.Add(new SegmentDimension(new devDept.Geometry.Point3D(0d, -r / 2d + x / 2d), new devDept.Geometry.Point3D(0d, r / 2d - x / 2d), df, p, null, false));
        i.Add(new SegmentDimension(new devDept.Geometry.Point3D(-s / 2d + y / 2d, -by / 2d), new devDept.Geometry.Point3D(-s / 2d + y / 2d, by / 2d), y, p, null, false));
        i.Add(new SegmentDimension(new devDept.Geometry.Point3D(s / 2d - y / 2d, -by / 2d), new devDept.Geometry.Point3D(s / 2d - y / 2d, by / 2d), y, p, null, false));
        // The upper layer is stacked from r/2, rotated ±90° so the stack runs up and down; the
        // lower layer is stacked from s/2 at 0 and π, running right and left.
        AddSideSegments(z, i, layout.UpperLayer, layout.UpperBounds, r / 2d, Math.PI/2d, p);
        AddSideSegments(z, i, layout.UpperLayer, layout.UpperBounds, r / 2d, -Math.PI/2d, p);
        AddSideSegments(z, i, layout.LowerLayer, layout.LowerBounds, s / 2d, 0d, p);
        AddSideSegments(z, i, layout.LowerLayer, layout.LowerBounds, s / 2d, Math.PI, p);
        e = i.ToArray();
        return m;
    }
    /// <summary>
    /// Pairs come from the element list first, then from the fixed array. Each pair gives a length
    /// L and a width B.
    /// </summary>
    private void AddSideSegments(ICalcerHost b, List<IBeamSpec> e, ElementListCalcer i, (double L, double B)[] m, double p, double r, OperatorKind s) {
        var z = 0d;
        var @as = new List<(double L, double B)>();
        if(i != null) {
            foreach(var dx in i.items) {
                var by = new ValuePair(b, dx);
                by.TryResolve(ElementDescriptor.DepthKey, out var df);
                double da = (dynamic)df;
                by.TryResolve(ElementDescriptor.EndValue, out var @do);
                double id = (dynamic)@do;
                @as.Add((da, id));
            }
        }
        if(m != null) {
            foreach(var @do in m) {
                @as.Add((@do.L, @do.B));
            }
        }
        // z holds the width already placed, so segments sit side by side. For example, p=5 with
        // widths 2 and 3 gives centres at 6 and 8.5 before rotation.
        foreach(var @if in @as) {
            var @do = @if.L;
            var da = @if.B;
            var id = new SegmentDimension(new devDept.Geometry.Point3D(0d, -@do / 2d), new devDept.Geometry.Point3D(0d, @do / 2d), new devDept.Geometry.Point3D(da, -@do / 2d), s, null, false);
            // Translation comes before rotation, so the offset along x is turned to the side given
            // by r.
            e.Add(id.CreateTransformed(new devDept.Geometry.Translation(p + z + da / 2d, 0d, 0d)).TransformBy(new devDept.Geometry.Rotation(r, devDept.Geometry.Vector3D.AxisZ)));
            z += da;
        }
    }
}
#pragma warning restore CA1812
