/*
 * Holds a 2D base segment with its offset and spacing, plus top, bottom, side and end segments
 * that other code fills in. GetAllSegments returns all of these segments, and GetLongSegments
 * drops near-zero ones. GetPoints turns only the top and bottom segments into 3D points. The hash
 * comes from a per-instance id, so it does not depend on the geometry.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class SegmentSet2
{
    internal HashSet<double> UniqueValues = new HashSet<double>();
    internal double Spacing;
    internal double Offset;
    internal devDept.Geometry.Segment2D BaseSegment;
    internal bool HasLeadIn;
    internal bool HasLeadOut;
    internal bool IsMirrored;
    internal bool IsInverted;
    internal List<devDept.Geometry.Segment2D> Segments = new List<devDept.Geometry.Segment2D>();
    internal List<devDept.Geometry.Segment2D> TopSegments = new List<devDept.Geometry.Segment2D>();
    internal List<devDept.Geometry.Segment2D> BottomSegments = new List<devDept.Geometry.Segment2D>();
    internal List<devDept.Geometry.Segment2D> SideSegments = new List<devDept.Geometry.Segment2D>();
    internal devDept.Geometry.Segment2D StartSegment;
    internal devDept.Geometry.Segment2D EndSegment;
    internal devDept.Eyeshot.Entities.Region StartRegion;
    internal devDept.Eyeshot.Entities.Region EndRegion;
    internal devDept.Eyeshot.Entities.Line CenterLine;
    private long instanceId;
    private static long nextId;
    internal SegmentSet2(double x1, double y1, double x2, double y2, double offset, double spacing)
    {
        this.BaseSegment = new devDept.Geometry.Segment2D(x1, y1, x2, y2);
        this.Offset = offset;
        this.Spacing = spacing;

        // The static counter gives each instance a distinct id in creation order, used only by
        // GetHashCode.
        instanceId = nextId++;
    }
    internal List<devDept.Geometry.Segment2D> GetAllSegments()
    {
        List<devDept.Geometry.Segment2D> list = new List<devDept.Geometry.Segment2D>();
        list.AddRange(this.TopSegments);
        list.AddRange(this.BottomSegments);
        list.AddRange(this.SideSegments);
        // Start and end segments are optional and skipped when null; the order is top, bottom,
        // side, start, end.
        if (this.StartSegment != null)
        {
            list.Add(this.StartSegment);
        }
        if (this.EndSegment != null)
        {
            list.Add(this.EndSegment);
        }
        return list;
    }
    internal List<devDept.Geometry.Point3D> GetPoints()
    {
        // Each segment yields its two endpoints at Z = 0, so three segments give six points, and
        // shared endpoints are repeated.
        return this.TopSegments.Concat(this.BottomSegments).SelectMany(delegate (devDept.Geometry.Segment2D b)
        {
            return new devDept.Geometry.Point3D[]
            {
                    new devDept.Geometry.Point3D((double) b.P0.X, (double) b.P0.Y, 0.0),
                    new devDept.Geometry.Point3D((double) b.P1.X, (double) b.P1.Y, 0.0)
            };
        }).ToList<devDept.Geometry.Point3D>();
    }
    internal List<devDept.Geometry.Segment2D> GetLongSegments()
    {
        List<devDept.Geometry.Segment2D> list = this.TopSegments.Concat(this.BottomSegments).Concat(this.SideSegments).ToList<devDept.Geometry.Segment2D>();
        if (this.StartSegment != null)
        {
            list.Add(this.StartSegment);
        }
        if (this.EndSegment != null)
        {
            list.Add(this.EndSegment);
        }
        // Same set as GetAllSegments, keeping only segments longer than RegionBuilder4.Tolerance;
        // a segment exactly at the tolerance is dropped.
        return (from b in list
                where b.Length > RegionBuilder4.Tolerance
                select b).ToList<devDept.Geometry.Segment2D>();
    }
    public override int GetHashCode()
    {
        return 734893433 + this.instanceId.GetHashCode();
    }
}
