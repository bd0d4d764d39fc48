/*
 * Serves as a hash key for a region shape. The constructor turns the regions into point contours
 * and computes the hash once. Equality compares these contours point by point within 1e-7, then
 * compares the scalar fields exactly and the segment tuples in order. The hash uses the scalar
 * fields, the number of contour points and the segment tuples. Points that differ only within the
 * tolerance therefore still give equal hashes. The hash is not recomputed, so later changes to the
 * public fields do not reach GetHashCode.
 */
using devDept.Geometry;
using devDept.Eyeshot.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
[Serializable]
internal sealed class RegionShapeKey : IEquatable<RegionShapeKey>
    {
        internal bool IsClosed;
        internal List<(double, double, double, double, double)> Segments;
        internal List<Region> Regions;
        internal double Tolerance;
        internal bool IsFilled;
        internal double Scale;
        internal bool IsReversed;
        internal double OffsetX;
        internal double OffsetY;
        private int hashCode;
        /// <summary>
        /// Equals compares these derived contours rather than the Region objects themselves.
        /// </summary>
        private List<List<Point3D>> contours;
        public RegionShapeKey(bool isClosed, List<(double, double, double, double, double)> segments, List<Region> regions, double tolerance, bool isFilled, double scale, bool isReversed, double offsetX, double offsetY)
        {
            this.IsClosed = isClosed;
            this.Segments = segments;
            this.Regions = regions;
            this.Tolerance = tolerance;
            this.IsFilled = isFilled;
            this.Scale = scale;
            this.IsReversed = isReversed;
            this.OffsetX = offsetX;
            this.OffsetY = offsetY;
            this.contours = new List<List<Point3D>>();
            // A null region list throws here, because foreach dereferences it.
            foreach (Region region in regions)
            {
                // A region with one contour takes its points from GetPointsForBb. A region with
                // several takes the start of each curve, then repeats the first point to close the
                // loop, so four lines give five points.
                if (region.ContourList.Count == 1)
                {
                    this.contours.Add(new List<Point3D>(region.GetPointsForBb()));
                }
                else
                {
                    foreach (ICurve contour in region.ContourList)
                    {
                        List<Point3D> points = new List<Point3D>();
                        foreach (ICurve curve in contour.GetIndividualCurves())
                        {
                            points.Add(curve.StartPoint);
                        }
                        // A contour with no curves leaves the list empty, and this index throws
                        // ArgumentOutOfRangeException.
                        points.Add(points[0]);
                        this.contours.Add(points);
                    }
                }
            }
            // Seed-and-multiply combining; the products wrap on overflow unless the project
            // enables checked arithmetic.
            this.hashCode = 1882261529;
            this.hashCode =
                (this.hashCode * -1521134295) + this.IsClosed.GetHashCode();
            this.hashCode =
                (this.hashCode * -1521134295) + this.Tolerance.GetHashCode();
            this.hashCode =
                (this.hashCode * -1521134295) + this.IsFilled.GetHashCode();
            this.hashCode =
                (this.hashCode * -1521134295) + this.Scale.GetHashCode();
            this.hashCode =
                (this.hashCode * -1521134295) + this.IsReversed.GetHashCode();
            this.hashCode =
                (this.hashCode * -1521134295) + this.OffsetX.GetHashCode();
            this.hashCode =
                (this.hashCode * -1521134295) + this.OffsetY.GetHashCode();
            // Only the point counts enter the hash, so two keys with the same counts but different
            // point positions hash alike, and Equals tells them apart.
            foreach (List<Point3D> contour in this.contours)
            {
                foreach (Point3D point in contour)
                {
                    // Points are matched within a tolerance, so only their count feeds the hash.
                    this.hashCode = (this.hashCode * -1521134295) + 1;
                }
            }
            // Tuples hash by value, so segment order and exact values both affect the hash.
            foreach ((double, double, double, double, double) segment in segments)
            {
                this.hashCode =
                    (this.hashCode * -1521134295) + segment.GetHashCode();
            }
        }
        public override bool Equals(object other)
        {
            // Any argument that is not a RegionShapeKey becomes null through as, and so compares
            // unequal.
            return this.Equals(other as RegionShapeKey);
        }
        public bool Equals(RegionShapeKey other)
        {
            if (other is null)
            {
                return false;
            }
            // Contour counts, then point counts, are checked before any point, so shapes that
            // differ in structure return false early.
            if (this.contours.Count != other.contours.Count)
            {
                return false;
            }
            for (int contourIndex = 0; contourIndex < this.contours.Count; contourIndex++)
            {
                if (this.contours[contourIndex].Count != other.contours[contourIndex].Count)
                {
                    return false;
                }
                for (int pointIndex = 0; pointIndex < this.contours[contourIndex].Count; pointIndex++)
                {
                    if (!AnnotationToolCommand.AreEqual3D(this.contours[contourIndex][pointIndex], other.contours[contourIndex][pointIndex], 0.0000001))
                    {
                        return false;
                    }
                }
            }
            // The doubles are compared with ==, so a field holding NaN makes a key unequal even to
            // an identical copy.
            return other is object &&
                this.IsClosed == other.IsClosed &&
                this.Tolerance == other.Tolerance &&
                this.IsFilled == other.IsFilled &&
                this.Scale == other.Scale &&
                this.IsReversed == other.IsReversed &&
                this.OffsetX == other.OffsetX &&
                this.OffsetY == other.OffsetY &&
                Enumerable.SequenceEqual(this.Segments, other.Segments);
        }
        public override int GetHashCode()
        {
            return this.hashCode;
        }
        public static bool operator ==(RegionShapeKey left, RegionShapeKey right)
        {
            // The default comparer returns true for two nulls and false when only one side is
            // null, and otherwise calls Equals.
            return EqualityComparer<RegionShapeKey>.Default.Equals(left, right);
        }
        public static bool operator !=(RegionShapeKey left, RegionShapeKey right)
        {
            return !(left == right);
        }
    }
