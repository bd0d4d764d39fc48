/*
 * Adds up a weighted area for the host. For each region set that has an owner, it looks up the
 * owner's factor and adds the polygon area of each region's contours. For each curved beam that
 * has a section, it adds the section's factor times length times height divided by two. Host
 * values are read with TryGetValue2, factors come from ValuePair.TryGet, and any failed lookup
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using Dialogs;

[System.Serializable]
internal sealed class RegionAreaEvaluator: CalcerFunction {
    internal RegionAreaEvaluator(CalcerScope b, CalcerKey e): base(b, e, false, StringDecoder.GetString(994725065)) { }
    internal override bool TryEvaluate(ICalcerHost b, out Object e) {
        ICalcerHost m;
        // A ValuePair host gives its first element as the lookup context; any other host gets an
        // empty source.
        if (b is ValuePair z)
            m = z.First();
        else
            m = new EmptyDataSource(Array.Empty<ICalcerHost>());
        Object id;
        if(!b.TryGetValue2(NamedItem3.CalcValueKey, out id)) {
            e = null;
            return false;
        }
        OperatorKind @as = (dynamic)id;
        // A null operator kind counts as success, with a result of 0.
        if (@as == null) {
            e = (Object)0;
            return true;
        }
        Object @if;
        if(!new ValuePair(m, @as).TryGet(ConvertedValue.HeaderColumn, out @if)) {
            e = null;
            return false;
        }
        CalcerTypeCode typeCode = (dynamic)@if;
        Object @in;
        if(!b.TryGetValue2(NamedItem3.RegionList, out @in)) {
            e = null;
            return false;
        }
        IEnumerable<BodySet> pp = (dynamic)@in;
        double i = 0.0;
        Object @is;
        foreach (var y in pp) {
            if (y.GetOwner() != null) {
                Object ms;
                if(!new ValuePair(m, y.GetOwner()).TryGet(OperatorKind.PrimaryProperty, out ms)) {
                    e = (Object)0.0;
                    return false;
                }
                double @do = (dynamic)ms;
                foreach (var sd in y.GetRegions()) {
                    // The first contour of a region adds its area and each later contour subtracts
                    // it. For example, areas 10 and 2 with factor 3 give 30 - 6 = 24.
                    double da = 1.0;
                    foreach (var dx in sd.ContourList) {
                        i += da * @do * Math.Abs(ComputePolylineArea(GeometryHelper.SampleOutlinePoints(dx, 30.0, 30.0)));
                        da = -1.0;
                    }
                }
            }
        }
        if(!b.TryGetValue2(NamedItem3.BeamList, out @is)) {
            e = null;
            return false;
        }
        IEnumerable<IBeamSpec> beams = (dynamic)@is;
        foreach (var x in beams.Where(beam => beam.IsCurved())) {
            if (x.GetSection() != null) {
                Object @or;
                if(!new ValuePair(m, x.GetSection()).TryGet(OperatorKind.PrimaryProperty, out @or)) {
                    e = (Object)0.0;
                    return false;
                }
                double dy = (dynamic)@or;
                // For example, factor 2, length 4 and height 3 add 12.
                i += dy * x.GetLength() * x.GetHeight() / 2.0;
            }
        }
        e = (Object)i;
        return true;
    }
    /// <summary>
    /// Sums each step's dx times its mean y, then returns the absolute value. The last point is not
    /// joined back to the first, so the list must repeat the first point at its end. For example,
    /// (0,0),(2,0),(2,1),(0,1),(0,0) gives |-2| = 2. With fewer than two points the result is 0.
    /// </summary>
    internal static double ComputePolylineArea(IList<Point3D> b) {
        double e = 0;
        for (int i = 0; i < b.Count - 1; i++) {
            double m = b[i+1].X - b[i].X, p = b[i].Y, r = b[i+1].Y;
            e += m * (p + r) / 2.0;
        }
        return Math.Abs(e);
    }
}
