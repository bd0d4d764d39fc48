/*
 * Converts measured values into scaled units by dividing by scaleFactor, or by its square for
 * areas, with or without rounding. It also checks whether a region is a single four-point
 * rectangle, and if so returns its center, side lengths and rotation in degrees.
 */
using System;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class DefaultScaleState
{

    /// <summary>
    /// Lengths are divided by scaleFactor once; for example, 50 with scaleFactor 2 gives 25 before
    /// RoundValue.
    /// </summary>
    private double ToScaledValue(double value)
    {
        return AnnotationToolCommand.RoundValue(value / scaleFactor);
    }

    /// <summary>
    /// Rounds to 7 decimal places with Math.Round instead of going through RoundValue.
    /// </summary>
    private double RoundScaled(double value)
    {
        return Math.Round(value / scaleFactor, 7);
    }

    /// <summary>
    /// Areas scale by the square of the factor; for example, 400 with scaleFactor 2 is divided by
    /// 4, giving 100.
    /// </summary>
    private double ToScaledArea(double value)
    {
        return AnnotationToolCommand.RoundValue(value / (scaleFactor * scaleFactor));
    }

    private double DivideByArea(double value)
    {
        return value / (scaleFactor * scaleFactor);
    }

    /// <summary>
    /// Tuple order is found flag, center X, center Y, length of edge 0→3, length of edge 0→1, then
    /// rotation; a failed match returns all zeros.
    /// </summary>
    private (bool, double, double, double, double, double) AnalyzeRectangle(Region region)
    {
        if (region.ContourList.Count == 1)
        {
            var points = GeometryHelper.SampleCurvePoints(region.ContourList[0], 0.1)
                .Select(point => new Point2D(point.X, point.Y))
                .ToArray();

            // Only a region with exactly one contour whose sampling yields exactly four points is
            // tested further.
            if (points.Length == 4)
            {
                var first = new Vector2D(points[0], points[1]);
                var opposite = new Vector2D(points[3], points[2]);
                var side = new Vector2D(points[0], points[3]);
                var oppositeSide = new Vector2D(points[1], points[2]);

                // Opposite edges must match in angle and length within 1e-7, and edges 0→1 and 0→3
                // must meet at a right angle. A slanted parallelogram therefore fails.
                if (AnnotationToolCommand.AreClose(first.Angle, opposite.Angle, 1e-07)
                    && AnnotationToolCommand.AreClose(first.Length, opposite.Length, 1e-07)
                    && AnnotationToolCommand.AreClose(side.Angle, oppositeSide.Angle, 1e-07)
                    && AnnotationToolCommand.AreClose(side.Length, oppositeSide.Length, 1e-07)
                    && AnnotationToolCommand.AreClose(Vector2D.AngleBetween(first, side), Math.PI / 2, 1e-07))
                {
                    // The angle of edge 0→1 is converted to degrees and rounded to one decimal;
                    // for example, π/6 gives 30.0.
                    var rotation = Math.Round(first.Angle * 180d / Math.PI, 1);
                    // The center is the midpoint of diagonal 0→2; for example, (0,0) and (4,2)
                    // give (2,1).
                    return (true,
                        (points[0].X + points[2].X) / 2d,
                        (points[0].Y + points[2].Y) / 2d,
                        side.Length,
                        first.Length,
                        rotation);
                }
            }
        }

        return (false, 0d, 0d, 0d, 0d, 0d);
    }
}
