using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Checks of an axial force and two moments against a section's interaction surface: the surface
/// is a set of curves keyed by angle in degrees, each a list of (axial, major moment, minor
/// moment) points from full compression to full tension.
/// </summary>
internal partial class FrameSectionData
{
    /// <summary>
    /// The demand ratio of (axial, major, minor): the distance of the demand from the origin over
    /// the distance to the surface along the same ray, in the axial-moment plane of the curve whose
    /// angle is nearest the demand's moment direction. With quadrantOnly the curves cover 0-90
    /// degrees and the direction is folded into that quadrant. No crossing gives +infinity.
    /// </summary>
    internal static double ComputeDemandRatio(int mode, bool quadrantOnly, double axial, double major, double minor, Dictionary<double, List<(double axial, double majorMoment, double minorMoment)>> curves)
    {
        if (curves == null || curves.Count == 0)
        {
            return double.PositiveInfinity;
        }
        double moment = Math.Sqrt(major * major + minor * minor);
        double angle = Math.Atan2(minor, major) * 180d / Math.PI;
        if (quadrantOnly)
        {
            angle = Math.Atan2(Math.Abs(minor), Math.Abs(major)) * 180d / Math.PI;
        }
        else if (angle < 0d)
        {
            angle += 360d;
        }
        double key = curves.Keys.OrderBy(k => AngleGap(k, angle)).First();
        double demand = Math.Sqrt(axial * axial + moment * moment);
        if (demand == 0d)
        {
            return 0d;
        }
        double best = double.PositiveInfinity;
        List<(double axial, double majorMoment, double minorMoment)> curve = curves[key];
        for (int i = 0; i + 1 < curve.Count; i++)
        {
            double p1 = curve[i].axial, m1 = Resultant(curve[i]);
            double p2 = curve[i + 1].axial, m2 = Resultant(curve[i + 1]);
            // The ray t * (axial, moment) meets the segment (p1, m1)-(p2, m2) where
            // t * axial = p1 + s * (p2 - p1) and t * moment = m1 + s * (m2 - m1), 0 <= s <= 1.
            double det = axial * (m2 - m1) - moment * (p2 - p1);
            if (Math.Abs(det) < 1e-12)
            {
                continue;
            }
            double t = (p1 * (m2 - m1) - m1 * (p2 - p1)) / det;
            double s = (p1 * moment - m1 * axial) / det;
            if (t > 0d && s >= -1e-9 && s <= 1d + 1e-9)
            {
                best = Math.Min(best, 1d / t);
            }
        }
        return best;
    }

    /// <summary>
    /// The two moments of the curve at the axial force given (linear between the two points that
    /// bracket it); the curve's last point when none does.
    /// </summary>
    internal static (double, double) Evaluate(List<(double axial, double majorMoment, double minorMoment)> curve, double axial, double angle)
    {
        if (curve == null || curve.Count == 0)
        {
            return (0d, 0d);
        }
        for (int i = 0; i + 1 < curve.Count; i++)
        {
            double p1 = curve[i].axial, p2 = curve[i + 1].axial;
            if ((axial - p1) * (axial - p2) <= 0d && p1 != p2)
            {
                double s = (axial - p1) / (p2 - p1);
                return (curve[i].majorMoment + s * (curve[i + 1].majorMoment - curve[i].majorMoment), curve[i].minorMoment + s * (curve[i + 1].minorMoment - curve[i].minorMoment));
            }
        }
        return (curve.Last().majorMoment, curve.Last().minorMoment);
    }

    private static double Resultant((double axial, double majorMoment, double minorMoment) point)
    {
        return Math.Sqrt(point.majorMoment * point.majorMoment + point.minorMoment * point.minorMoment);
    }

    private static double AngleGap(double a, double b)
    {
        double gap = Math.Abs(a - b) % 360d;
        return gap > 180d ? 360d - gap : gap;
    }
}
