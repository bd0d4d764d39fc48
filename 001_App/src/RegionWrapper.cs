/*
 * Wraps an Eyeshot Region so that regions can be compared by geometry rather than by reference.
 * The constructor snapshots each contour as a list of points. Equality compares those lists point
 * by point within 1E-07, and the hash comes from the contour and point counts only. SetRegion
 * swaps the wrapped region without recomputing the snapshot or the hash, so equality still
 * reflects the region given to the constructor.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class RegionWrapper : IEquatable<RegionWrapper>
{
    private Region region;
    private int hashCode;
    private List<List<Point3D>> contours;

    public RegionWrapper(Region b)
    {
        this.region = b;
        this.contours = new List<List<Point3D>>();
        List<Point3D> points;
        // A lone contour takes its points from GetPointsForBb. With several contours, each one
        // lists the start point of every sub-curve and then repeats its first point to close the
        // loop.
        if (b.ContourList.Count == 1)
        {
            this.contours.Add(new List<Point3D>(b.GetPointsForBb()));
        }
        else
        {
            foreach (ICurve curve in b.ContourList)
            {
                points = new List<Point3D>();
                foreach (ICurve curve2 in curve.GetIndividualCurves())
                {
                    points.Add(curve2.StartPoint);
                }
                points.Add(points[0]);
                this.contours.Add(points);
            }
        }
        // Hashed once from the contour and point counts only, so points within tolerance share a hash.
        this.hashCode = 0x11;
        foreach (List<Point3D> points2 in this.contours)
        {
            foreach (Point3D pointd in points2)
            {
                // For one contour of 3 points the hash becomes 17*23+1=392, then 9017, then
                // 207392.
                this.hashCode = (this.hashCode * 0x17) + 1;
            }
        }
    }

    public Region GetRegion()
    {
        return this.region;
    }

    public void SetRegion(Region b)
    {
        this.region = b;
    }

    public override bool Equals(object b)
    {
        return this.Equals(b as RegionWrapper);
    }

    public bool Equals(RegionWrapper b)
    {
        if (b == null)
        {
            return false;
        }
        if (this.contours.Count != b.contours.Count)
        {
            return false;
        }
        // Contours and points are matched by position, so the same loop listed in another order or
        // from another start point is unequal.
        for (int i = 0; i < this.contours.Count; i++)
        {
            if (this.contours[i].Count != b.contours[i].Count)
            {
                return false;
            }
            for (int j = 0; j < this.contours[i].Count; j++)
            {
                if (!AnnotationToolCommand.AreEqual3D(this.contours[i][j], b.contours[i][j], 1E-07))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public override int GetHashCode()
    {
        return this.hashCode;
    }

    public static bool operator ==(RegionWrapper b, RegionWrapper e)
    {
        // The default comparer handles nulls first: two null operands are equal, and one null
        // operand makes them unequal.
        return EqualityComparer<RegionWrapper>.Default.Equals(b, e);
    }

    public static bool operator !=(RegionWrapper b, RegionWrapper e)
    {
        return !(b == e);
    }
}
