/*
 * Holds one contour's geometry for each story and measures distances along it. Segments placed in
 * segmentsByEntity feed BuildClosedPaths, which fills closedSegments and closedPaths with extended
 * copies. MeasureLength then projects a point onto the closed path for a story. ContainsAllPoints
 * checks whether load entities lie on those segments. BuildClosedPaths must run before
 * MeasureLength, because closedPaths stays null until then. Equality and hashing use only the key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed class ContourPath : BuildContext2
{
    #region Private Locals
    private OutlineData outline;
    private GridRow contour;
    private string key;
    /// <summary>
    /// GetOffsetPoints and BuildLinearPath index this dictionary directly, so a story with no entry
    /// throws KeyNotFoundException.
    /// </summary>
    private Dictionary<StoryInfo, LinearPath> paths;
    /// <summary>
    /// Raw segments for each story. BuildClosedPaths and ContainsAllPoints read them, and
    /// BuildClosedPaths never changes them because it works on clones.
    /// </summary>
    private Dictionary<StoryInfo, IEnumerable<Segment2D>> segmentsByEntity;
    private Dictionary<StoryInfo, LinearPath> closedPaths;
    private Dictionary<StoryInfo, IEnumerable<Segment2D>> closedSegments;
    /// <summary>
    /// GetBoundarySegments reads this dictionary and endSegments.
    /// </summary>
    private Dictionary<StoryInfo, Segment2D> startSegments;
    private Dictionary<StoryInfo, Segment2D> endSegments;
    private Dictionary<StoryInfo, List<Segment2D>> segmentLists;
    private CutSettings cutSettings;
    private bool closed;
    private Color? color;
    private bool filled;
    private bool keepEnds;
    private double offset;
    private double spanX;
    private double spanY;
    private double minBound;
    private double maxBound;
    #endregion

    /// <summary>
    /// Length added to each open end in BuildClosedPaths when keepEnds is false.
    /// </summary>
    internal double ExtendLength = 1000;

    #region Constructors
    /// <summary>
    /// closedPaths and closedSegments are left null here, and spanX and spanY start at zero.
    /// </summary>
    internal ContourPath(OutlineData outline, GridRow contour, string key, CutSettings cutSettings, Color? color, bool closed, bool filled, bool keepEnds, double offset = 0)
    {
        this.outline = outline;
        this.contour = contour;
        this.key = key;
        this.filled = filled;
        this.keepEnds = keepEnds;
        paths = new Dictionary<StoryInfo, LinearPath>();
        segmentsByEntity = new Dictionary<StoryInfo, IEnumerable<Segment2D>>();
        startSegments = new Dictionary<StoryInfo, Segment2D>();
        endSegments = new Dictionary<StoryInfo, Segment2D>();
        segmentLists = new Dictionary<StoryInfo, List<Segment2D>>();
        this.cutSettings = cutSettings;
        this.closed = closed;
        this.color = color;
        // The bounds start inverted so that the first IncludeBound call replaces both. For
        // example, IncludeBound(5) gives 5 and 5, and a later IncludeBound(-3) gives -3 and 5.
        minBound = 100000;
        maxBound = -100000;
        this.offset = offset;
    }
    #endregion

    #region Properties
    internal Dictionary<StoryInfo, LinearPath> GetPaths()
    {
        return paths;
    }
    internal void SetPaths(Dictionary<StoryInfo, LinearPath> value)
    {
        paths = value;
    }
    internal Dictionary<StoryInfo, IEnumerable<Segment2D>> GetSegmentsByEntity()
    {
        return segmentsByEntity;
    }
    internal void SetSegmentsByEntity(Dictionary<StoryInfo, IEnumerable<Segment2D>> value)
    {
        segmentsByEntity = value;
    }
    internal Dictionary<StoryInfo, LinearPath> GetClosedPaths()
    {
        return closedPaths;
    }
    internal void SetClosedPaths(Dictionary<StoryInfo, LinearPath> value)
    {
        closedPaths = value;
    }
    internal Dictionary<StoryInfo, IEnumerable<Segment2D>> GetClosedSegments()
    {
        return closedSegments;
    }
    internal void SetClosedSegments(Dictionary<StoryInfo, IEnumerable<Segment2D>> value)
    {
        closedSegments = value;
    }
    /// <summary>
    /// Returns zero, one or two segments, with the start segment before the end segment. A missing
    /// or null entry is skipped, and each call builds a new list.
    /// </summary>
    internal IEnumerable<Segment2D> GetBoundarySegments(StoryInfo story)
    {
        List<Segment2D> result = new List<Segment2D>();
        if (startSegments.ContainsKey(story))
        {
            Segment2D start = startSegments[story];
            if (start != null)
            {
                result.Add(start);
            }
        }
        if (endSegments.ContainsKey(story))
        {
            Segment2D end = endSegments[story];
            if (end != null)
            {
                result.Add(end);
            }
        }
        return result;
    }
    internal Dictionary<StoryInfo, List<Segment2D>> GetSegmentLists()
    {
        return segmentLists;
    }
    internal void SetSegmentLists(Dictionary<StoryInfo, List<Segment2D>> value)
    {
        segmentLists = value;
    }
    internal CutSettings GetCutSettings()
    {
        return cutSettings;
    }
    internal void SetCutSettings(CutSettings value)
    {
        cutSettings = value;
    }
    internal bool IsClosed()
    {
        return closed;
    }
    internal void SetClosed(bool value)
    {
        closed = value;
    }
    internal Color? GetColor()
    {
        return color;
    }
    internal GridRow GetContour()
    {
        return contour;
    }
    /// <summary>
    /// The stored z values are dropped and every point is placed at the given z.
    /// </summary>
    internal Point3D[] GetOffsetPoints(StoryInfo story, double z)
    {
        return paths[story].GetPointsForBb().Select(n => new Point3D(n.X, n.Y, z)).ToArray();
    }
    internal LinearPath BuildLinearPath(StoryInfo story, double z)
    {
        var l = z;
        return new LinearPath(paths[story].GetPointsForBb().Select(n => new Point3D(n.X, n.Y, l)).ToArray());
    }
    internal bool IsFilled()
    {
        return filled;
    }
    internal string GetKey()
    {
        return key;
    }
    internal void SetKey(string value)
    {
        key = value;
    }
    internal double GetMinBound()
    {
        return minBound;
    }
    internal void SetMinBound(double value)
    {
        minBound = value;
    }
    internal double GetMaxBound()
    {
        return maxBound;
    }
    internal void SetMaxBound(double value)
    {
        maxBound = value;
    }
    internal OutlineData GetOutline()
    {
        return outline;
    }
    internal void SetOutline(OutlineData value)
    {
        outline = value;
    }
    internal double GetOffset()
    {
        return offset;
    }
    internal void SetOffset(double value)
    {
        offset = value;
    }
    internal double GetSpanX()
    {
        return spanX;
    }
    internal void SetSpanX(double value)
    {
        spanX = value;
    }
    internal double GetSpanY()
    {
        return spanY;
    }
    internal void SetSpanY(double value)
    {
        spanY = value;
    }
    internal Dictionary<StoryInfo, Segment2D> GetStartSegments()
    {
        return startSegments;
    }
    internal void SetStartSegments(Dictionary<StoryInfo, Segment2D> value)
    {
        startSegments = value;
    }
    internal Dictionary<StoryInfo, Segment2D> GetEndSegments()
    {
        return endSegments;
    }
    internal void SetEndSegments(Dictionary<StoryInfo, Segment2D> value)
    {
        endSegments = value;
    }
    public string GetDefaultText()
    {
        return string.Empty;
    }
    public object GetDefaultItem()
    {
        return contour;
    }
    public int GetDefaultIndex()
    {
        return 0;
    }
    #endregion

    #region Virtual Methods
    internal void IncludeBound(double value)
    {
        minBound = Math.Min(minBound, value);
        maxBound = Math.Max(maxBound, value);
    }

    public override string ToString()
    {
        return GetKey();
    }

    /// <summary>
    /// Returns true only when the analysis story has a non-null segment list and each entity's (X,
    /// Y) is within 1e-5 of some segment. The point's projection parameter must also fall between
    /// -1e-5 and 1.00001, which allows a small tolerance past either end. An empty entities list
    /// returns true when segments exist.
    /// </summary>
    internal bool ContainsAllPoints(FrameAnalysis analysis, IEnumerable<PermanentLoadEntity> entities)
    {
        IEnumerable<Segment2D> segments;
        if (segmentsByEntity.TryGetValue(analysis.Spec, out segments))
        {
            if (segments != null)
            {
                foreach (PermanentLoadEntity entity in entities)
                {
                    var point = (entity.GetX(analysis, false), entity.GetY(analysis, false));
                    var point1 = new Point2D(point.Item1, point.Item2);
                    if (!segments.Any(n => point1.DistanceTo(n) < 0.00001 && n.Project(point1) > -1e-05 && n.Project(point1) < 1.00001)) return false;
                }
            }
            else { return false; }
        }
        else
            return false;
        return true;
    }

    /// <summary>
    /// Two contours with the same key are equal even if their geometry differs.
    /// </summary>
    public override bool Equals(object obj)
    {
        ContourPath other = obj as ContourPath;
        return other != null && key == other.key;
    }

    /// <summary>
    /// The key must not be null, or hashing throws.
    /// </summary>
    public override int GetHashCode()
    {
        return key.GetHashCode();
    }

    /// <summary>
    /// Rebuilds both closed dictionaries from scratch on each call. Stories with an empty segment
    /// list get no entry, so MeasureLength returns 0 for them.
    /// </summary>
    internal void BuildClosedPaths()
    {
        closedPaths = new Dictionary<StoryInfo, LinearPath>();
        closedSegments = new Dictionary<StoryInfo, IEnumerable<Segment2D>>();

        foreach (var x in segmentsByEntity.Keys)
        {
            // The segments are cloned so that ExtendBy below does not change the segments stored
            // in segmentsByEntity.
            var segs = segmentsByEntity[x].Select(n => (Segment2D)n.Clone()).ToArray();
            if (segs.Any())
            {
                if (!keepEnds)
                {
                    // The first segment is extended at its start and the last at its end. With a
                    // single segment, First and Last are the same object, so that segment is
                    // extended at both ends.
                    segs.First().ExtendBy(ExtendLength, 0);
                    segs.Last().ExtendBy(0, ExtendLength);
                }
                closedSegments[x] = segs;
                // The polyline takes the P0 of every segment plus the P1 of the last one, all at z
                // = 0. For example, three segments give four points.
                List<Point3D> l = new List<Point3D>(segs.Select(b => new Point3D(b.P0.X, b.P0.Y, 0)));
                Point2D point = segs.Last().P1;
                l.Add(new Point3D(point.X, point.Y, 0));
                GetClosedPaths()[x] = new LinearPath(l);
            }
        }
    }

    internal double MeasureLength(FrameAnalysis analysis, double x, double y)
    {
        return MeasureLength(analysis.Spec, x, y);
    }

    /// <summary>
    /// Finds the closest point's parameter on the story's closed path and returns the path length
    /// up to that parameter. When ends were extended, lengths are measured from the extended start.
    /// A point at the original first vertex then gives about ExtendLength rather than 0.
    /// </summary>
    internal double MeasureLength(StoryInfo story, double x, double y)
    {
        if (closedPaths.TryGetValue(story, out var v))
        {
            if (v != null)
            {
                v.ClosestPointTo(new Point3D(x, y, 0), out var v1);
                v.GetLengthFromParam(v1, out var v2);
                return v2;
            }
            else
            {
                // A null path and a missing story both return 0, the same value as a point at the
                // start of the path.
                return 0;
            }
        }
        else
        {
            return 0;
        }
    }
    #endregion
}
