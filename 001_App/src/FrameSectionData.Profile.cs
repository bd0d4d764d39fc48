using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

/// <summary>
/// The axial force / biaxial moment interaction surface of a reinforced concrete section, by strain
/// compatibility: a plane strain state with 0.003 at the extreme compression fibre, the concrete
/// as the equivalent rectangular block (0.85 f'c over beta1 times the neutral axis depth), the bars
/// elastic-perfectly plastic. The bars come as (x, y, area, yield strength, second strength) with
/// the strengths in MPa (kg/cm2 times g / 10000); forces are turned back into the section's units
/// by 10000 / gravity. Compression is positive; the major moment is the moment of the forces about
/// the x axis (sum F y), the minor about the y axis (sum F x), both about the gross centroid.
/// </summary>
internal partial class FrameSectionData
{
    private const double ConcreteCrushingStrain = 0.003;

    private const double SteelModulus = 200000d;

    /// <summary>
    /// The surface as curves keyed by angle in degrees (0 = compression on the +y side, major
    /// moment; 90 = compression on the +x side, minor moment), each from the capped pure
    /// compression point through steps neutral axis depths to pure tension. A design surface
    /// (neither nominal nor alternate) is reduced by the strength reduction factor of the tension
    /// strain (0.65 tied / 0.75 spiral to 0.90) and capped at 0.80 (tied) / 0.85 (spiral) of the
    /// reduced pure compression strength; a nominal or alternate one is neither. A circular section
    /// is the circle of diameter width; otherwise the regions given (or a width x depth rectangle
    /// when there are none). The caller's angle list decides which directions are built.
    /// </summary>
    internal static ConcurrentDictionary<double, List<(double, double, double)>> BuildInteractionCurves(bool isCircular, List<double> angles, List<(double, double, double, double, double)> bars, List<Region> regions, double concreteStrength, bool isSpiral, double steps, double gravity, bool biaxial, bool nominal, double width, double depth, bool alternate)
    {
        ConcurrentDictionary<double, List<(double, double, double)>> curves = new ConcurrentDictionary<double, List<(double, double, double)>>();
        List<Region> concrete = isCircular && width > 0d
            ? new List<Region> { Region.CreateCircle(0d, 0d, width / 2d) }
            : regions != null && regions.Count > 0 ? regions : new List<Region> { Region.CreateRectangle(width, depth, true) };
        double forceFactor = gravity > 0d ? 10000d / gravity : 1d;
        double grossArea = concrete.Sum(r => r.Area);
        double x0 = grossArea == 0d ? 0d : concrete.Sum(r => r.Area * r.Centroid.X) / grossArea;
        double y0 = grossArea == 0d ? 0d : concrete.Sum(r => r.Area * r.Centroid.Y) / grossArea;
        double steelArea = bars.Sum(b => b.Item3);
        double squash = (0.85 * concreteStrength * (grossArea - steelArea) + bars.Sum(b => b.Item3 * b.Item4)) * forceFactor;
        double tension = -bars.Sum(b => b.Item3 * b.Item4) * forceFactor;
        bool design = !nominal && !alternate;
        double compressionPhi = isSpiral ? 0.75 : 0.65;
        double cap = design ? (isSpiral ? 0.85 : 0.80) * compressionPhi * squash : squash;
        int count = Math.Max(2, (int)steps);
        Point3D[] outline = concrete.SelectMany(r => r.Vertices).ToArray();
        foreach (double angle in angles)
        {
            double ux = Math.Sin(angle * Math.PI / 180d), uy = Math.Cos(angle * Math.PI / 180d);
            double top = outline.Max(p => ux * p.X + uy * p.Y);
            double bottom = outline.Min(p => ux * p.X + uy * p.Y);
            double extent = top - bottom;
            double tensionSteel = bars.Count == 0 ? bottom : bars.Min(b => ux * b.Item1 + uy * b.Item2);
            List<(double, double, double)> curve = new List<(double, double, double)> { (cap, 0d, 0d) };
            for (int k = 0; k < count; k++)
            {
                // Neutral axis depths from twice the section's extent down to 1/50 of it.
                double c = 2d * extent * Math.Pow(100d, -(double)k / (count - 1));
                (double axial, double major, double minor) point = SectionForces(concrete, bars, concreteStrength, ux, uy, top, c, x0, y0);
                double phi = 1d;
                if (design)
                {
                    double yieldStrain = bars.Count == 0 ? 0.002 : bars.Max(b => b.Item4) / SteelModulus;
                    double tensionStrain = ConcreteCrushingStrain * (top - tensionSteel - c) / c;
                    phi = tensionStrain <= yieldStrain ? compressionPhi
                        : tensionStrain >= yieldStrain + ConcreteCrushingStrain ? 0.9
                        : compressionPhi + (0.9 - compressionPhi) * (tensionStrain - yieldStrain) / ConcreteCrushingStrain;
                }
                curve.Add((Math.Min(phi * point.axial * forceFactor, cap), phi * point.major * forceFactor, phi * point.minor * forceFactor));
            }
            curve.Add(((design ? 0.9 : 1d) * tension, 0d, 0d));
            curves[angle] = curve;
        }
        return curves;
    }

    /// <summary>
    /// The surface of a section input (NamedItem3's stress input): the same build with its values,
    /// the alternate flag off.
    /// </summary>
    internal static ConcurrentDictionary<double, List<(double, double, double)>> BuildProfile(dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd input, bool isCircular, List<double> angles, List<(double, double, double, double, double)> bars, List<Region> regions, double concreteStrength, bool isSpiral, double steps, double gravity, bool biaxial, bool nominal, double width, double depth)
    {
        return BuildInteractionCurves(isCircular, angles, bars, regions, concreteStrength, isSpiral, steps, gravity, biaxial, nominal, width, depth, false);
    }

    /// <summary>
    /// The axial force and two moments (stress times area, before the unit factor) of the strain
    /// state with compression direction (ux, uy), extreme compression fibre at top (projection on
    /// that direction) and neutral axis depth c.
    /// </summary>
    private static (double, double, double) SectionForces(List<Region> concrete, List<(double, double, double, double, double)> bars, double concreteStrength, double ux, double uy, double top, double c, double x0, double y0)
    {
        double beta1 = Math.Max(0.65, Math.Min(0.85, 0.85 - 0.05 * (concreteStrength - 28d) / 7d));
        double blockEdge = top - beta1 * c;
        double stress = 0.85 * concreteStrength;
        double axial = 0d, major = 0d, minor = 0d;
        foreach (Region region in concrete)
        {
            double size = region.Vertices.Max(p => Math.Abs(p.X - x0) + Math.Abs(p.Y - y0)) * 4d + 1d;
            // The half plane beyond the block's edge, as a large rectangle.
            Point2D edge = new Point2D(ux * blockEdge, uy * blockEdge);
            Region half = Region.CreatePolygon(
                new Point2D(edge.X - uy * size, edge.Y + ux * size),
                new Point2D(edge.X + uy * size, edge.Y - ux * size),
                new Point2D(edge.X + uy * size + ux * size, edge.Y - ux * size + uy * size),
                new Point2D(edge.X - uy * size + ux * size, edge.Y + ux * size + uy * size));
            foreach (Region part in Region.Intersection(region, half))
            {
                double force = stress * part.Area;
                Point3D centroid = part.Centroid;
                axial += force;
                major += force * (centroid.Y - y0);
                minor += force * (centroid.X - x0);
            }
        }
        foreach ((double x, double y, double area, double yield, double second) bar in bars)
        {
            double fibre = top - (ux * bar.x + uy * bar.y);
            double strain = ConcreteCrushingStrain * (c - fibre) / c;
            double barStress = Math.Max(-bar.yield, Math.Min(bar.yield, SteelModulus * strain));
            if (ux * bar.x + uy * bar.y >= blockEdge)
            {
                // The bar displaces concrete already counted in the block.
                barStress -= stress;
            }
            double force = barStress * bar.area;
            axial += force;
            major += force * (bar.y - y0);
            minor += force * (bar.x - x0);
        }
        return (axial, major, minor);
    }

    /// <summary>
    /// The check of one demand (axial force compression positive, major and minor moments, in the
    /// section's units) against a scaled surface (the curves of ComputeScaledGrid, built with the
    /// three scales given). asCapacity: the return is the moment capacity at the demand's axial
    /// force along the demand's moment direction, in the section's units, and point is that
    /// capacity (axial, major, minor); otherwise the return is the demand ratio along the ray from
    /// the origin (FrameSectionData.ComputeDemandRatio) and point is the surface point on that ray.
    /// useAngle: the moment direction is angle (degrees) instead of the demand's. foldToQuadrant:
    /// the moments are taken by magnitude (a doubly symmetric section). withProfile: profile holds
    /// the capacity contour at the demand's axial force (index, major, minor in scaled units, one
    /// per curve in angle order), else it is empty. The mode is that of the check (biaxial or one
    /// axis at a time): the callers pass one-axis moments for the latter.
    /// </summary>
    internal static double ComputeInteraction(out Point3D point, out (int, double, double)[] profile, double axialScale, double majorScale, double minorScale, double angle, bool useAngle, double axial, double major, double minor, Dictionary<double, List<(double, double, double)>> curves, bool asCapacity, bool foldToQuadrant, bool withProfile, AnalysisMode mode)
    {
        profile = new (int, double, double)[0];
        point = new Point3D(axial, 0d, 0d);
        if (curves == null || curves.Count == 0)
        {
            return asCapacity ? 0d : double.PositiveInfinity;
        }
        bool quadrantOnly = curves.Keys.Max() <= 90.01;
        if (foldToQuadrant || quadrantOnly)
        {
            major = Math.Abs(major);
            minor = Math.Abs(minor);
        }
        if (useAngle)
        {
            double resultant = Math.Sqrt(major * major + minor * minor);
            major = resultant * Math.Cos(angle * Math.PI / 180d);
            minor = resultant * Math.Sin(angle * Math.PI / 180d);
        }
        double scaledAxial = axial * axialScale, scaledMajor = major * majorScale, scaledMinor = minor * minorScale;
        List<double> keys = curves.Keys.OrderBy(k => k).ToList();
        bool inRange = curves.Values.All(c => c.Count > 0 && scaledAxial <= c.Max(p => p.Item1) && scaledAxial >= c.Min(p => p.Item1));
        List<(double, double)> contour = keys.Select(k => Evaluate(curves[k], scaledAxial, k)).ToList();
        if (withProfile)
        {
            profile = contour.Select((p, index) => (index, p.Item1, p.Item2)).ToArray();
        }
        if (!asCapacity)
        {
            double ratio = ComputeDemandRatio(0, quadrantOnly, scaledAxial, scaledMajor, scaledMinor, curves);
            if (ratio > 0d && !double.IsInfinity(ratio))
            {
                point = new Point3D(axial / ratio, major / ratio, minor / ratio);
            }
            return ratio;
        }
        if (!inRange)
        {
            return 0d;
        }
        double length = Math.Sqrt(scaledMajor * scaledMajor + scaledMinor * scaledMinor);
        double dx = length == 0d ? 1d : scaledMajor / length, dy = length == 0d ? 0d : scaledMinor / length;
        if (quadrantOnly)
        {
            contour.Insert(0, (0d, 0d));
        }
        double reach = 0d;
        for (int i = 0; i < contour.Count; i++)
        {
            (double, double) a = contour[i];
            (double, double) b = contour[(i + 1) % contour.Count];
            if (quadrantOnly && i == contour.Count - 1)
            {
                break;
            }
            // The ray t * (dx, dy) meets the edge a + s * (b - a), 0 <= s <= 1.
            double ex = b.Item1 - a.Item1, ey = b.Item2 - a.Item2;
            double det = dx * ey - dy * ex;
            if (Math.Abs(det) < 1e-12)
            {
                continue;
            }
            double t = (a.Item1 * ey - a.Item2 * ex) / det;
            double s = (a.Item1 * dy - a.Item2 * dx) / det;
            if (t > 0d && s >= -1e-9 && s <= 1d + 1e-9)
            {
                reach = Math.Max(reach, t);
            }
        }
        double capacityMajor = reach * dx / majorScale, capacityMinor = reach * dy / minorScale;
        point = new Point3D(axial, capacityMajor, capacityMinor);
        return Math.Sqrt(capacityMajor * capacityMajor + capacityMinor * capacityMinor);
    }
}
