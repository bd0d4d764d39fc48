/*
 * Turns curved outlines into straight-segment approximations and into point lists. BuildRegion
 * sends each contour of a region through ApproximateContours and ApproximateCurve, which replace
 * arcs and circles with LinearPath chords, and then builds a new Region from the results.
 * SampleOutlinePoints and SampleCurvePoints instead flatten one curve into points. The first
 * returns a closed list; the second drops closing duplicates, snaps coordinates through
 * RoundIfNearlyExact and removes out-and-back spikes. Every method is static and no state is kept
 * between calls.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Auto_ETABS_5
{
    internal sealed class GeometryHelper
    {
        public GeometryHelper()
        {
        }

        /// <summary>
        /// The arguments e, i and m have the same meaning as in ApproximateCurve; contour order is
        /// kept.
        /// </summary>
        internal static Region BuildRegion(Region b, double e, double i, bool m)
        {
            return new Region(ApproximateContours(b, e, i, m).ToArray());
        }

        /// <summary>
        /// Here e is the number of pieces each arc is split into and i is the number for a whole
        /// circle, unlike ApproximateCurve, where e is a step in degrees. Lines add only their
        /// start point, so each segment's end comes from the next segment's start.
        /// </summary>
        internal static IList<Point3D> SampleOutlinePoints(ICurve b, double e, double i)
        {
            List<Point3D> list = new List<Point3D>();
            if (b is CompositeCurve compositeCurve)
            {
                foreach (ICurve curve in compositeCurve.CurveList)
                {
                    if (curve is Line line)
                    {
                        list.Add(line.StartPoint);
                    }
                    else if (curve is Arc arc)
                    {
                        list.AddRange(arc.GetPointsByLength(arc.Length() / e));
                    }
                }
            }
            else if (b is LinearPath linearPath)
            {
                foreach (Line item in linearPath.ConvertToLines())
                {
                    list.Add(item.StartPoint);
                }
            }
            else if (b is Circle circle)
            {
                list.AddRange(circle.GetPointsByLength(circle.Length() / i));
            }
            else
            {
                // Any other curve kind is sampled every 0.1 units along each of its segments.
                list.AddRange(b.GetPointsByLengthPerSegment(0.1));
            }

            // Closes the outline by appending the first point when the last differs from it in any
            // coordinate; the test is exact, so a last point that is only near the first still
            // gets a copy.
            if (list[0].X != list[list.Count - 1].X || list[0].Y != list[list.Count - 1].Y || list[0].Z != list[list.Count - 1].Z)
            {
                list.Add(list[0]);
            }

            return list;
        }

        /// <summary>
        /// A composite keeps its lines and swaps each arc for a LinearPath; a LinearPath is wrapped
        /// in a one-item CompositeCurve; a circle becomes a LinearPath of i chords; any other curve
        /// is returned as given. Composite segments other than Line and Arc are left out.
        /// </summary>
        internal static ICurve ApproximateCurve(ICurve b, double e, double i, bool m)
        {
            List<ICurve> list = new List<ICurve>();
            if (b is CompositeCurve compositeCurve)
            {
                foreach (ICurve curve in compositeCurve.CurveList)
                {
                    if (curve is Line item)
                    {
                        list.Add(item);
                    }
                    else if (curve is Arc arc)
                    {
                        // The spacing is the arc length divided by the number of e-degree steps in
                        // its sweep. For example, a 90° arc with e = 10 gets spacing Length/9,
                        // which gives nine chords of 10° each.
                        Point3D[] pointsByLength = arc.GetPointsByLength(arc.Length() / (arc.AngleInDegrees / e));
                        list.Add(new LinearPath(pointsByLength));
                    }
                }

                return new CompositeCurve(list);
            }

            if (b is LinearPath item2)
            {
                list.Add(item2);
                return new CompositeCurve(list);
            }

            if (b is Circle circle)
            {
                LinearPath linearPath = new LinearPath(circle.GetPointsByLength(circle.Length() / i));
                if (m)
                {
                    // When m is set, the polygon turns about the circle centre by π/i radians,
                    // half the angle between neighbouring samples, so its vertices sit midway
                    // between the unrotated ones; with i = 24 that is 7.5°.
                    linearPath.Rotate(Math.PI / i, Vector3D.AxisZ, circle.Center);
                }

                return linearPath;
            }

            return b;
        }

        internal static IEnumerable<ICurve> ApproximateContours(Region b, double e, double i, bool m)
        {
            List<ICurve> list = new List<ICurve>();
            foreach (ICurve contour in b.ContourList)
            {
                list.Add(ApproximateCurve(contour, e, i, m));
            }

            return list;
        }

        /// <summary>
        /// Returns an open list whose first and last points always differ; e is passed only to
        /// AreEqual3D when deciding whether two points coincide.
        /// </summary>
        internal static IList<Point3D> SampleCurvePoints(ICurve b, double e)
        {
            List<Point3D> points = new List<Point3D>();
            if (b is CompositeCurve compositeCurve)
            {
                foreach (ICurve curve in compositeCurve.CurveList)
                {
                    if (curve is Line)
                    {
                        // A line whose ends coincide under AreEqual3D with e adds nothing.
                        if (!AnnotationToolCommand.AreEqual3D(curve.StartPoint, curve.EndPoint, e))
                        {
                            points.Add(curve.StartPoint);
                        }
                    }
                    else if (curve is Arc arc)
                    {
                        // Arcs are cut into 15° steps, and the last sample is dropped because the
                        // next segment starts there.
                        Point3D[] arcPoints = arc.GetPointsByLength(arc.Length() / (arc.AngleInDegrees / 15.0));
                        points.AddRange(arcPoints.Take(arcPoints.Length - 1));
                    }

                    // Stops reading segments once the collected points return to the first one, so
                    // any later segments are ignored.
                    if (points.Count > 1 && AnnotationToolCommand.AreEqual3D(points[0], points.Last(), e))
                    {
                        break;
                    }
                }
            }
            else if (b is LinearPath linearPath)
            {
                points.AddRange(linearPath.Vertices.Take(linearPath.Vertices.Count() - 1));
            }
            else if (b is Circle circle)
            {
                // A circle is always split into 24 steps here, whatever i would be elsewhere; a
                // repeated closing point is removed by the loop below.
                Point3D[] circlePoints = circle.GetPointsByLength(circle.Length() / 24.0);
                points.AddRange(circlePoints);
            }
            else if (b is Line line)
            {
                if (!AnnotationToolCommand.AreEqual3D(line.StartPoint, line.EndPoint, e))
                {
                    points.Add(line.StartPoint);
                }
            }
            else if (b is Arc singleArc)
            {
                Point3D[] arcPoints = singleArc.GetPointsByLength(singleArc.Length() / (singleArc.AngleInDegrees / 15.0));
                points.AddRange(arcPoints.Take(arcPoints.Length - 1));
            }

            // Coordinates are snapped first so that tiny floating-point noise does not stop the
            // exact equality tests below from matching.
            List<(double, double, double)> list = (from point in points
                                                   select (RoundIfNearlyExact(point.X), RoundIfNearlyExact(point.Y), RoundIfNearlyExact(point.Z))).ToList();
            // Trims the start of the list: while the first point equals the last, it is removed;
            // otherwise, if the second point equals the last, the first is removed. list[1] is
            // only read with two or more points, because a single point equals itself and is
            // removed. Example: A,B,C,A becomes B,C,A.
            while (list.Count > 0)
            {
                (double, double, double) valueTuple = list[0];
                (double, double, double) valueTuple2 = list[list.Count - 1];
                if (valueTuple.Item1 == valueTuple2.Item1 && valueTuple.Item2 == valueTuple2.Item2 && valueTuple.Item3 == valueTuple2.Item3)
                {
                    list.RemoveAt(0);
                    continue;
                }

                (double, double, double) valueTuple3 = list[1];
                valueTuple = list[list.Count - 1];
                if (valueTuple3.Item1 != valueTuple.Item1 || valueTuple3.Item2 != valueTuple.Item2)
                {
                    break;
                }

                if (valueTuple3.Item3 == valueTuple.Item3)
                {
                    list.RemoveAt(0);
                    continue;
                }

                break;
            }

            // Removes out-and-back spikes: when point i equals point i+2, points i+1 and i+2 are
            // removed and the scan restarts. This repeats until a full pass removes nothing or no
            // more than two points remain. Example: P,Q,P,R becomes P,R.
            bool flag = true;
            while (list.Count > 2 & flag)
            {
                flag = false;
                for (int i = 0; i < list.Count - 2; i++)
                {
                    (double, double, double) valueTuple5 = list[i];
                    (double, double, double) valueTuple6 = list[i + 2];
                    if (valueTuple5.Item1 == valueTuple6.Item1 && valueTuple5.Item2 == valueTuple6.Item2 && valueTuple5.Item3 == valueTuple6.Item3)
                    {
                        list.RemoveRange(i + 1, 2);
                        flag = true;
                        break;
                    }
                }
            }

            return (from @in in list
                    select new Point3D(@in.Item1, @in.Item2, @in.Item3)).ToArray();
        }

        /// <summary>
        /// Snaps a value to 4 decimals when rounding to 4 and to 7 places agree. For example,
        /// 2.00000003 gives 2.0, while 1.23456 comes back unchanged because 1.2346 differs from
        /// 1.23456.
        /// </summary>
        private static double RoundIfNearlyExact(double b)
        {
            double num = Math.Round(b, 4);
            double num2 = Math.Round(b, 7);
            if (num == num2)
            {
                return num;
            }

            return b;
        }

    }
}
