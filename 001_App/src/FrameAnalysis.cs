/*
 * Models one story of a structure as a node in a doubly linked chain of stories. Each node holds
 * per-level point grids, element lists and cached resolutions. The constructor links the new story
 * to its Neighbor by setting that story's Child, so GetLevelAt and OffsetToLevel can walk the
 * chain both ways. Grid work must run in order: BuildGrids creates GridPoints, BuildPointGrids
 * fills it with a regular lattice of points per deflection rule, and TransformGrids maps every
 * lattice point through SolveStressState. ApplyWallRegions builds rectangular patches for area
 * items and splits each item's computed Distance among the drawing bodies that overlap it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using Dialogs;

internal sealed partial class FrameAnalysis : ChangeNotifyingCalcerWrapper
{
    internal Node2 ProfileFront;
    internal Node2 ProfileBack;
    internal Node2 ProfileLeft;
    internal Node2 ProfileRight;
    internal Node2 ProfileTop;
    internal Node2 ProfileBottom;
    internal Node2 ProfileInner;
    internal Node2 ProfileOuter;
    private StructuralMember[] distinctItems;
    internal ConnectionNode[] Fragments;
    internal RotatedOffsetCalculator LowerLimit;
    internal RotatedOffsetCalculator UpperLimit;
    internal bool IsSealed;
    internal bool IsVisible;
    internal double Angle;
    internal double EndOffset;
    internal double Depth;
    internal double Width;
    internal double Height;
    internal double Spacing;
    internal double Weight;
    internal Node2 Outline;
    internal ICalcerHost Context;
    /// <summary>
    /// BaseStates and CurrentStates are both created empty in the constructor. GetNodeStates
    /// returns BaseStates itself, so callers change the same dictionary this object holds.
    /// </summary>
    internal System.Collections.Concurrent.ConcurrentDictionary<PlacementCalcer, SpatialPoint> BaseStates;
    internal System.Collections.Concurrent.ConcurrentDictionary<PlacementCalcer, SpatialPoint> CurrentStates;
    internal System.Collections.Concurrent.ConcurrentDictionary<BuildingLevel, ElementModel> ElementModels;
    internal System.Collections.Concurrent.ConcurrentDictionary<BuildingLevel, devDept.Geometry.Point3D[,]> GridPoints;
    internal System.Collections.Concurrent.ConcurrentDictionary<BuildingLevel, devDept.Geometry.Point3D[,]> TransformedGrids;
    internal readonly StoryInfo Spec;
    internal readonly double Residual;
    internal readonly double BaseHeight;
    internal readonly double Elevation;
    internal readonly int Ordinal;
    internal System.Collections.Generic.List<StructuralMember> Elements;
    internal System.Collections.Generic.List<FramePlanItem> Beams;
    internal readonly RegionBuilder2 Model;
    /// <summary>
    /// Neighbor is the story at offset -1 and Child the story at offset +1. The constructor sets
    /// Child on the neighbor, so both links agree when stories are created one after another.
    /// </summary>
    internal FrameAnalysis Neighbor;
    internal FrameAnalysis Child;
    internal string Label = string.Empty;
    internal bool Enabled = true;
    /// <summary>
    /// Each label pairs a value with its text and starts as zero with an empty string.
    /// </summary>
    internal System.ValueTuple<double, string> ThicknessLabel = new System.ValueTuple<double, string>(0d, string.Empty);
    internal System.ValueTuple<double, string> WidthLabel = new System.ValueTuple<double, string>(0d, string.Empty);
    internal System.ValueTuple<double, string> HeightLabel = new System.ValueTuple<double, string>(0d, string.Empty);
    internal System.ValueTuple<double, string> DepthLabel = new System.ValueTuple<double, string>(0d, string.Empty);
    internal System.ValueTuple<double, string> OffsetLabel = new System.ValueTuple<double, string>(0d, string.Empty);
    internal System.ValueTuple<double, string> SpanLabel = new System.ValueTuple<double, string>(0d, string.Empty);
    internal System.ValueTuple<double, string> RadiusLabel = new System.ValueTuple<double, string>(0d, string.Empty);
    internal System.ValueTuple<double, string> AngleLabel = new System.ValueTuple<double, string>(0d, string.Empty);
    internal System.ValueTuple<double, string> LengthLabel = new System.ValueTuple<double, string>(0d, string.Empty);
    internal System.ValueTuple<double, string> ScaleLabel = new System.ValueTuple<double, string>(0d, string.Empty);
    internal System.Collections.Concurrent.ConcurrentDictionary<ItemCalcer, System.Collections.Generic.HashSet<PointKey>> TagSets = new System.Collections.Concurrent.ConcurrentDictionary<ItemCalcer, System.Collections.Generic.HashSet<PointKey>>();
    internal System.Collections.Concurrent.ConcurrentDictionary<ItemCalcer, System.Collections.Generic.List<devDept.Geometry.Segment2D>> SegmentLists = new System.Collections.Concurrent.ConcurrentDictionary<ItemCalcer, System.Collections.Generic.List<devDept.Geometry.Segment2D>>();
    internal System.Collections.Generic.List<System.ValueTuple<string, double, double>> LabelCoords = new System.Collections.Generic.List<System.ValueTuple<string, double, double>>();
    internal System.Collections.Generic.List<System.ValueTuple<string, double, double>> LabelOffsets = new System.Collections.Generic.List<System.ValueTuple<string, double, double>>();
    internal System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<devDept.Eyeshot.Entities.Line>> LinesByLevel = new System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<devDept.Eyeshot.Entities.Line>>();
    internal System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<devDept.Eyeshot.Entities.Region>> RegionsByLevel = new System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<devDept.Eyeshot.Entities.Region>>();
    internal System.Collections.Concurrent.ConcurrentDictionary<LayoutBase, System.Collections.Generic.List<ContourPath>> SampleGroups = new System.Collections.Concurrent.ConcurrentDictionary<LayoutBase, System.Collections.Generic.List<ContourPath>>();
    internal System.Collections.Concurrent.ConcurrentDictionary<LayoutBase, System.Collections.Generic.IEnumerable<devDept.Geometry.Segment2D>> SegmentSources = new System.Collections.Concurrent.ConcurrentDictionary<LayoutBase, System.Collections.Generic.IEnumerable<devDept.Geometry.Segment2D>>();
    internal System.Collections.Generic.List<devDept.Geometry.Segment2D> Segments = new System.Collections.Generic.List<devDept.Geometry.Segment2D>();

    private double minX = 100000d;
    private double maxX = -100000d;
    private double minY = 100000d;
    private double maxY = -100000d;
    internal System.Collections.Generic.List<OffsetState> Bundles = new System.Collections.Generic.List<OffsetState>();
    internal System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Segment2D, double>> WeightedSegments = new System.Collections.Generic.List<System.ValueTuple<devDept.Geometry.Segment2D, double>>();
    private System.Collections.Concurrent.ConcurrentDictionary<BuildingLevel, double> sampleWeights = new System.Collections.Concurrent.ConcurrentDictionary<BuildingLevel, double>();

    internal FrameAnalysis(RegionBuilder2 builder, AnnotationToolCommand command, ICalcerHost host, StoryInfo story, double elevation, int ordinal, FrameAnalysis neighbor)
        : base(command, host, new ValuePair(host, story))
    {
        Model = builder;
        Spec = story;
        Elevation = elevation;
        // The resolution context chains the fallback host with the story's detail calcer, and
        // ResolveCached resolves every step against it.
        Context = new EmptyDataSource(new ICalcerHost[]
        {
            GetFallback(),
            GetSpec().GetDetailCalcer()
        });
        Neighbor = neighbor;
        if (neighbor != null)
        {
            // Without this back-link, GetLevelAt and OffsetToLevel could not reach this story from
            // its neighbor.
            neighbor.Child = this;
        }
        Ordinal = ordinal;
        Elements = new System.Collections.Generic.List<StructuralMember>();
        Beams = new System.Collections.Generic.List<FramePlanItem>();
        // The story height comes from the story's Amount value converted to double. Residual is
        // what is left of the given elevation after subtracting it; for example, elevation 12.5
        // with height 3 gives 9.5.
        this.BaseHeight = System.Convert.ToDouble(this.Get(StoryInfo.Amount));
        Residual = elevation - BaseHeight;
        BaseStates = new System.Collections.Concurrent.ConcurrentDictionary<PlacementCalcer, SpatialPoint>();
        CurrentStates = new System.Collections.Concurrent.ConcurrentDictionary<PlacementCalcer, SpatialPoint>();
    }

    internal System.Collections.Concurrent.ConcurrentDictionary<PlacementCalcer, SpatialPoint> GetNodeStates()
    {
        return this.BaseStates;
    }

    internal string GetSpecLabel()
    {
        return this.Spec.GetName();
    }

    /// <summary>
    /// Memoizes a chain of resolution steps per host and step list. On a miss it starts from host,
    /// resolves each step in turn against Context using the previous result as the operand, and
    /// stores the final value. On a hit it returns the stored value without resolving again, so a
    /// later change in the underlying data is not seen for a key that is already cached.
    /// </summary>
    internal dynamic ResolveCached(ICalcerHost host, params ResolveStep[] steps)
    {
        var key = new ArgsKey(host, steps);



        object value;
        if (this.cache.TryGetValue(key, out value))
        {
            return value;
        }
        dynamic resolved = host;
        foreach (ResolveStep step in steps)
        {
            resolved = new ValuePair(Context, resolved).Resolve(step);
        }
        this.cache[key] = resolved;
        return resolved;
    }

    /// <summary>
    /// Walks the chain recursively, one step per call, until the offset reaches zero: positive
    /// offsets follow Child and negative offsets follow Neighbor. An offset of 2 returns
    /// Child.Child. It returns null as soon as a link is missing, unlike OffsetToLevel, which stops
    /// at the last story.
    /// </summary>
    internal FrameAnalysis GetLevelAt(int offset)
    {
        FrameAnalysis result;
        if (offset == 0)
        {
            result = this;
        }
        else if (offset > 0)
        {
            if (this.Child == null)
            {
                result = null;
            }
            else
            {
                result = this.Child.GetLevelAt(--offset);
            }
        }
        else if (offset < 0)
        {
            if (this.Neighbor == null)
            {
                result = null;
            }
            else
            {
                result = this.Neighbor.GetLevelAt(++offset);
            }
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Resets both GridPoints and ElementModels, so it must run before BuildPointGrids, which
    /// writes into GridPoints without creating it. Each deflection rule gets its element model by
    /// resolving the DynamicOperand step against Context.
    /// </summary>
    internal void BuildGrids()
    {
        GridPoints = new System.Collections.Concurrent.ConcurrentDictionary<BuildingLevel, devDept.Geometry.Point3D[,]>();
        ElementModels = new System.Collections.Concurrent.ConcurrentDictionary<BuildingLevel, ElementModel>();
        foreach (BuildingLevel level in this.GetSource().DeflectionRules)
        {
            ValuePair pair = new ValuePair(this.Context, level);
            this.ElementModels[level] = pair.Resolve(BuildingLevel.DynamicOperand);
        }
    }

    internal void BuildPointGrids()
    {
        // Caps each grid axis at this many points; a larger axis keeps a window of this size
        // centred on its middle index.
        double maxCount = 3000.0;
        double spacing = this.Model.GetSpacing();
        // The point count is the extent divided by spacing, plus one, so both ends are included;
        // for example, extent 10 with spacing 2 gives 6 points. The cast truncates, so a partial
        // last step is dropped.
        int countX = (int)((this.Model.GetOriginZ() - this.Model.GetOriginX()) / spacing) + 1;
        int countY = (int)((this.Model.GetSpanX() - this.Model.GetOriginY()) / spacing) + 1;
        double originX = this.Model.GetOriginX();
        double originY = this.Model.GetOriginY();
        foreach (BuildingLevel level in this.GetSource().DeflectionRules)
        {
            // The solved value at the origin sets a single Z for the whole grid, and Z is 0 when
            // there is no value.
            double? solvedZ = this.EvaluateSolvedValue(level, 0, 0.0, 0.0);
            int startX = 0;
            int endX = countX;
            int startY = 0;
            int endY = countY;
            if ((double)countX > maxCount)
            {
                // For 5001 points, countX/2 is 2500 by integer division, so the window covers
                // indices 1000 to 3999, exactly 3000 points. Coordinates still use the full index
                // i, so the window sits where it would in the full grid, while storage is shifted
                // back by startX.
                startX = (int)((double)(countX / 2) - maxCount / 2.0);
                endX = (int)((double)(countX / 2) + maxCount / 2.0);
            }
            if ((double)countY > maxCount)
            {
                startY = (int)((double)(countY / 2) - maxCount / 2.0);
                endY = (int)((double)(countY / 2) + maxCount / 2.0);
            }
            devDept.Geometry.Point3D[,] grid = new devDept.Geometry.Point3D[endX - startX, endY - startY];
            this.GridPoints[level] = grid;
            for (int i = startX; i < endX; i++)
            {
                for (int j = startY; j < endY; j++)
                {
                    double x = originX + spacing * (double)i;
                    double y = originY + spacing * (double)j;
                    grid[i - startX, j - startY] = new devDept.Geometry.Point3D(x, y, (!solvedZ.HasValue) ? 0.0 : solvedZ.Value);
                }
            }
        }
    }

    /// <summary>
    /// Needs GridPoints filled by BuildPointGrids. For each level it builds a grid of the same
    /// shape in which each point is replaced by SolveStressState applied to its X, Y and Z, and it
    /// leaves the source grids untouched.
    /// </summary>
    internal void TransformGrids()
    {
        this.TransformedGrids = new System.Collections.Concurrent.ConcurrentDictionary<BuildingLevel, devDept.Geometry.Point3D[,]>();
        foreach (BuildingLevel key in this.GridPoints.Keys)
        {
            devDept.Geometry.Point3D[,] source = this.GridPoints[key];
            int rows = source.GetLength(0);
            int columns = source.GetLength(1);
            devDept.Geometry.Point3D[,] transformed = new devDept.Geometry.Point3D[rows, columns];
            this.TransformedGrids[key] = transformed;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    // The point is cast to Point2D only to read X and Y; Z is read from the 3D
                    // point directly.
                    double rx = ((devDept.Geometry.Point2D)source[i, j]).X;
                    double ry = ((devDept.Geometry.Point2D)source[i, j]).Y;
                    double rz = source[i, j].Z;
                    (double, double, double) solved = this.SolveStressState(key, rx, ry, rz);
                    transformed[i, j] = new devDept.Geometry.Point3D(solved.Item1, solved.Item2, solved.Item3);
                }
            }
        }
    }

    internal StoryInfo GetSpec()
    {
        return this.Spec;
    }

    internal double GetResidual()
    {
        return this.Residual;
    }

    internal double GetElevation()
    {
        return this.Elevation;
    }

    internal double GetBaseHeight()
    {
        return this.BaseHeight;
    }

    internal int GetOrdinal()
    {
        return this.Ordinal;
    }

    /// <summary>
    /// Unlike GetLevelAt, this never returns null. It follows Child or Neighbor links as far as
    /// they go, and each remaining step adds (for positive offsets) or subtracts (for negative
    /// ones) the BaseHeight of the last story reached. For example, one Child with BaseHeight 3 and
    /// an offset of 3 returns that child with an extra 6.
    /// </summary>
    internal (FrameAnalysis, double) OffsetToLevel(int offset)
    {
        FrameAnalysis level = this;
        double extra = 0.0;
        while (offset > 0)
        {
            if (level.Child != null)
            {
                level = level.Child;
                offset--;
                continue;
            }
            extra += level.BaseHeight;
            offset--;
        }
        while (offset < 0)
        {
            if (level.Neighbor != null)
            {
                level = level.Neighbor;
                offset++;
                continue;
            }
            extra -= level.BaseHeight;
            offset++;
        }
        return (level, extra);
    }

    internal System.Collections.Generic.IEnumerable<StructuralMember> GetElements()
    {
        return this.Elements;
    }

    /// <summary>
    /// Expands only one level: first the story's own elements, then the children of each symmetric
    /// SegmentProfile, then the items of each flagged group. Nested items are not expanded again.
    /// The query is lazy, so it reflects Elements at the time of enumeration.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<StructuralMember> GetAllElements()
    {
        return this.Elements
            .Concat(this.Elements.Where(b => b is SegmentProfile profile && profile.IsSymmetric).SelectMany(DelegateCache.Instance.SourceChildren))
            .Concat(this.Elements.Where(DelegateCache.Instance.IsGroupWithFlag).SelectMany(DelegateCache.Instance.GroupItems));
    }

    /// <summary>
    /// Combines part nodes with the components of symmetric vertical profiles. The final Cast
    /// throws during enumeration if any component is not a ConnectionNode.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<ConnectionNode> GetFragments()
    {
        return this.Elements.Where(DelegateCache.Instance.IsPartNode)
            .Concat<StructuralMember>(this.Elements.Where(b => b is SegmentProfile profile && profile.IsSymmetric && profile.Direction.DirectionKind == DirectionKind.Vertical).SelectMany(DelegateCache.Instance.PartComponents))
            .Cast<ConnectionNode>();
    }

    internal void ApplyWallRegions(RegionBuilder2 builder, System.Collections.Generic.IEnumerable<SceneObject> sceneObjects)
    {
        if (sceneObjects != null)
        {
            return;
        }
        foreach (DynamicValue item in builder.visibleItems)
        {
            // The filter holds the Z range of the item's first two points and that of its last two
            // points. Candidates are drawing bodies accepted by IsWithinFirstRange, and the query
            // is lazy, so it runs again when enumerated in the support search below.
            RangeOverlapFilter range = new RangeOverlapFilter();
            range.FirstMin = System.Math.Min(item.GetPointList()[0].Z, item.GetPointList()[1].Z);
            range.FirstMax = System.Math.Max(item.GetPointList()[0].Z, item.GetPointList()[1].Z);
            range.SecondMin = System.Math.Min(item.GetPointList()[2].Z, item.GetPointList()[3].Z);
            range.SecondMax = System.Math.Max(item.GetPointList()[2].Z, item.GetPointList()[3].Z);
            System.Collections.Generic.IEnumerable<DynamicValue> candidates = this.GetElements()
                .Where(DelegateCache.Instance.IsDrawingBody)
                .Cast<DynamicValue>()
                .Where(range.IsWithinFirstRange);
            // Only AreaRef items take part. An existing Patch is reused; otherwise one is built
            // here.
            if (item.GetPrimaryKey() is AreaRef area && item.Patch == null)
            {
                // Builds a rectangle of the item's width centred on the start-to-end segment by
                // shifting both ends half the width along the normal. For example, start (0,0),
                // end (4,0) and width 2 give angle 0, offset (0,1) and corners (0,1), (4,1),
                // (4,-1), (0,-1), with the first corner repeated to close the path.
                double angle = System.Math.Atan2(area.GetEnd().GetY() - area.GetStart().GetY(), area.GetEnd().GetX() - area.GetStart().GetX());
                double offsetX = (0.0 - System.Math.Sin(angle)) * item.GetWidth() / 2.0;
                double offsetY = System.Math.Cos(angle) * item.GetWidth() / 2.0;
                LinearPath path = new LinearPath(new System.Collections.Generic.List<devDept.Geometry.Point3D>
                {
                    new devDept.Geometry.Point3D(area.GetStart().GetX() + offsetX, area.GetStart().GetY() + offsetY),
                    new devDept.Geometry.Point3D(area.GetEnd().GetX() + offsetX, area.GetEnd().GetY() + offsetY),
                    new devDept.Geometry.Point3D(area.GetEnd().GetX() - offsetX, area.GetEnd().GetY() - offsetY),
                    new devDept.Geometry.Point3D(area.GetStart().GetX() - offsetX, area.GetStart().GetY() - offsetY),
                    new devDept.Geometry.Point3D(area.GetStart().GetX() + offsetX, area.GetStart().GetY() + offsetY)
                });
                item.Patch = new Region(path);
            }
            else if (!(item.GetPrimaryKey() is AreaRef))
            {
                continue;
            }
            // Lift is the area of the patch polygon.
            item.Lift = this.ComputePolygonArea(item.Patch.GetPointsForBb(), 1.0);
            // With a positive Angle the distance is Angle times Drop. Otherwise it is Cost times
            // Drop times the mean of the two edge rises, control point 3 over 0 and control point
            // 2 over 1.
            item.Distance = ((item.Angle > 0.0) ? (item.Angle * item.Drop) : (item.Cost * (item.ControlPoints[3].Z - item.ControlPoints[0].Z + item.ControlPoints[2].Z - item.ControlPoints[1].Z) * item.Drop / 2.0));
            Dictionary<DynamicValue, double> shares = new Dictionary<DynamicValue, double>();
            // A body counts as a support when its outer contour crosses the guide curve at more
            // than one point or contains either end of the guide.
            foreach (DynamicValue support in from b in candidates
                                             where devDept.Eyeshot.Entities.Curve.Intersection(b.OuterRegion.ContourList[0], item.Guide, 1.0).Count() > 1 || b.OuterRegion.IsPointInside(item.Guide.StartPoint) || b.OuterRegion.IsPointInside(item.Guide.EndPoint)
                                             select b)
            {
                double overlapArea = 0.0;
                foreach (Region piece in Region.Intersection(support.OuterRegion, item.Patch))
                {
                    overlapArea += this.ComputePolygonArea(piece.GetPointsForBb(), 1.0);
                }
                // Shares accumulate, so a body listed twice in Elements gets the sum of its
                // overlap fractions.
                if (shares.TryGetValue(support, out var value))
                {
                    shares[support] = value + overlapArea / item.Lift;
                }
                else
                {
                    shares[support] = overlapArea / item.Lift;
                }
            }
            // Each support receives Distance scaled by its share of the total overlap, so the
            // portions add up to Distance and the division by Lift above cancels out. For example,
            // shares of 0.3 and 0.1 give 75% and 25% of Distance. An item with no support leaves
            // IsMirrored unchanged and adds nothing.
            if (shares.Count > 0)
            {
                item.IsMirrored = true;
                double total = shares.Select((KeyValuePair<DynamicValue, double> entry) => entry.Value).Sum();
                DynamicValue[] supports = shares.Keys.ToArray();
                foreach (DynamicValue support in supports)
                {
                    support.Neighbors2.Add((item, item.Distance * shares[support] / total));
                }
            }
        }
    }
}
