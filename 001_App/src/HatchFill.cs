/*
 * Builds a hatch band along a polyline of element nodes and clips it into strips. The constructor
 * reads contour, pattern and spacing settings through EvaluateQuery, turns the nodes into points
 * and consecutive segments, and registers pending anchors and load entries. ComputeSegmentSplits
 * divides the band width wherever overlapping ranges cross it and produces offset, mitred segment
 * chains in Bands. ClipBands then cuts those chains against regions, and ComputeHoleRegions cuts
 * intersected regions into hole-free strips. The point getters read Regions, Bands, HoleRegions
 * and weightedSegments, so each needs the matching compute step to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed class HatchFill : StructuralMember
{
    #region Fields
    internal ArgSet Source;
    internal double Spacing;
    /// <summary>
    /// Filled by the constructor from the anchors that Bounds.CreateResults returns; each is paired
    /// with false there.
    /// </summary>
    internal List<(Anchor, bool)> PendingItems;
    /// <summary>
    /// Each tuple holds the int and double of one ComputeHoleRegions input entry, one region piece,
    /// and the offset of the RegionEntry it came from.
    /// </summary>
    internal List<(int, double, Region, double)> HoleRegions;
    internal List<(int, double, Region, double)> ContourRegions;
    internal double Offset;
    internal double Gap;

    private List<Point3D> points;
    internal IEnumerable<RegionEntry> Regions;
    internal double Scale;
    internal List<RegionEntry> Boundaries;
    internal List<RegionEntry> Outlines;
    internal List<RegionEntry> Islands;
    internal List<Point2D> Corners;
    internal List<Point2D> Samples;
    internal List<Point2D> Anchors;
    internal double Width;
    internal Point2D StartPoint;
    internal Point2D EndPoint;
    internal double MinX;
    internal double MaxX;
    internal Point2D Origin;
    internal Point2D Target;
    internal double Pitch;
    private List<Segment2D> segments;

    /// <summary>
    /// Each band pairs a width with a chain of joined segments. Despite the tuple name,
    /// ComputeSegmentSplits stores the width of the sub-band there: split difference times
    /// LineSpacing.
    /// </summary>
    internal List<(double tanToAngle, List<Segment2D>)> Bands;

    internal Segment2D FirstSegment;

    internal Segment2D LastSegment;

    internal List<(double x, double storyElevation, double clrHeight)> Ranges;
    internal List<(double x, double storyElevation, double clrHeight)> Spans;

    internal double StartAngle;
    internal double EndAngle;

    private Contour contour;
    internal double Inset = 0.0;
    internal double LineSpacing;
    internal double Phase;
    internal HatchPattern Pattern;

    /// <summary>
    /// UpperLimit and LowerLimit always add up to LineSpacing after the constructor, including
    /// after the clamping steps.
    /// </summary>
    internal double UpperLimit;
    internal double LowerLimit;
    internal double StartTan;
    internal double EndTan;
    internal double Margin;

    internal double ContourDepth;
    internal double ContourHeight;

    internal BoundaryOwner Layer;
    internal string StartLabel;
    internal string EndLabel;

    internal GridSheet Owner;
    internal double Tolerance;

    internal (LoadCaseElement, string, double) DefaultEntry = (null, string.Empty, 0);

    internal List<Point3D> Vertices = new List<Point3D>();
    private List<(Segment2D, double)> weightedSegments =
        new List<ValueTuple<Segment2D, double>>();

    /// <summary>
    /// These defaults stay in place when the element has no primary contour.
    /// </summary>
    internal double Density = 100;
    internal double Angle = 90;
    #endregion

    #region Constructors
    /// <summary>
    /// Reads every setting through EvaluateQuery, derives the band limits from the pattern
    /// alignment, and builds points and segments from the element nodes. Anchors and load entries
    /// are only registered when the polyline is usable. A polyline that is not usable, or that has
    /// duplicate points within 1, is reported to the model diagnostics.
    /// </summary>
    internal HatchFill(AnnotationToolCommand command, Dialogs.ICalcerHost panelRebarAgentSystem, FoundationElement element, FoundationElement slabEdgeOpeningsLinkedList, FrameAnalysis analysis)
    : base(command, panelRebarAgentSystem, analysis, element, slabEdgeOpeningsLinkedList, StringDecoder.GetString(994671772), null)
    {
        this.Layer = this.EvaluateQuery(element, new QueryKey[] { IKindedElement.LabelLiteral });

        this.PendingItems = new List<(Anchor, bool)>();
        this.Owner = this.EvaluateQuery(element, new QueryKey[] { ProfileKey.PrimaryKeyLiteral });
        Contour primaryContour = this.EvaluateQuery(element, new QueryKey[] { ProfileKey.IdentityLiteral });

        if (primaryContour != null)
        {
            this.contour = primaryContour;
            // Read as RegionProfile reads the same contour (ProfileKey.IdentityLiteral): the depth is
            // Diameter and the effective depth subtracts Discharge; both write the depth with the
            // same text ids 995004512/995004060. The bars are the start and end (upstream and
            // downstream) sets, and the optional object is the contour's concrete, as RegionProfile
            // reads it (ColumnSummary.Element, then its CalculatedColumnInfo).
            this.Density = this.EvaluateQuery(this.contour, new QueryKey[] { Contour.Diameter });
            this.Angle = this.Density - this.EvaluateQuery(this.contour, new QueryKey[] { Contour.Discharge });
            this.ContourDepth = this.EvaluateQuery(primaryContour, new QueryKey[] { Contour.Discharge });
            this.ContourHeight = this.EvaluateQuery(primaryContour, new QueryKey[] { Contour.Discharge });
            CalculatedColumn offsetSpec = this.EvaluateQuery(primaryContour, new QueryKey[] { ColumnSummary.Element });
            if (offsetSpec != null)
            {
                this.Inset = this.EvaluateQuery(offsetSpec, new QueryKey[] { CalculatedColumn.CalculatedColumnInfo });
            }
            Rebar startRebar = this.EvaluateQuery(primaryContour, new QueryKey[] { Contour.UpstreamNode });
            OperatorKind startOperator = this.EvaluateQuery(startRebar, new QueryKey[] { Rebar.Operator }) as OperatorKind;
            // Each label stays null when its rebar has no OperatorKind operator.
            if (startOperator != null)
            {
                this.StartLabel = startOperator.GetName();
            }
            Rebar endRebar = this.EvaluateQuery(primaryContour, new QueryKey[] { Contour.DownstreamNode });
            OperatorKind endOperator = this.EvaluateQuery(endRebar, new QueryKey[] { Rebar.Operator }) as OperatorKind;
            if (endOperator != null)
            {
                this.EndLabel = endOperator.GetName();
            }
        }

        // The gap is ProfileKey's other scalar: CollectionLiteral (a Literal value; ChildItemsLiteral
        // carries the Paired angle unit).
        this.Gap = this.EvaluateQuery(element, new QueryKey[] { ProfileKey.CollectionLiteral });
        this.Outlines = new List<RegionEntry>();
        this.Islands = new List<RegionEntry>();

        this.LineSpacing = this.EvaluateQuery(element, new QueryKey[] { FoundationElement.Spacing });
        this.Phase = this.EvaluateQuery(element, new QueryKey[] { FoundationElement.Phase });
        this.Pattern = this.EvaluateQuery(element, new QueryKey[] { FoundationElement.Pattern });
        // In every case Upper + Lower = LineSpacing. For example, Center with LineSpacing 10 and
        // Phase 2 gives Upper 7 and Lower 3. An alignment value not listed here leaves both limits
        // at 0.
        switch (this.Pattern.Alignment)
        {
            case AlignmentMode.Center:
                this.UpperLimit = this.LineSpacing / 2 + this.Phase;
                this.LowerLimit = this.LineSpacing / 2 - this.Phase;
                break;
            case AlignmentMode.Bottom:
                this.UpperLimit = this.Phase;
                this.LowerLimit = this.LineSpacing - this.Phase;
                break;
            case AlignmentMode.Top:
                this.UpperLimit = this.LineSpacing + this.Phase;
                this.LowerLimit = -this.Phase;
                break;
        }

        // A negative limit is clamped to 0 and its excess is moved onto the other limit, so the
        // sum stays LineSpacing. For example, Center with LineSpacing 10 and Phase 7 gives Upper
        // 12 and Lower -2, which becomes Lower 0 and Upper 10.
        if (this.UpperLimit < 0)
        {
            var temp = this.UpperLimit;
            this.UpperLimit = this.UpperLimit - temp;
            this.LowerLimit = this.LowerLimit + temp;
        }
        if (this.LowerLimit < 0)
        {
            var temp = this.LowerLimit;
            this.LowerLimit = this.LowerLimit - temp;
            this.UpperLimit = this.UpperLimit + temp;
        }

        this.points = new List<Point3D>();
        Point3D previousPoint = null;
        this.segments = new List<Segment2D>();
        // Each node position is also stored with its node in WeightedPoints. A segment is only
        // added once a previous point exists, so n points give n - 1 segments.
        foreach (PointWeight node in element.GetNodes())
        {
            Point3D currentPoint = analysis.GetNodePosition(node, this.GetOwnerModel().Model.UseGlobal, 0, null);
            this.points.Add(currentPoint);
            this.WeightedPoints.Add((currentPoint, node));
            if (previousPoint != null)
            {
                this.segments.Add(new Segment2D(previousPoint, currentPoint));
            }
            previousPoint = currentPoint;
        }

        // FirstSegment, LastSegment and the tangent angles stay unset for fewer than two points.
        int count = this.points.Count();
        if (count > 1)
        {
            this.FirstSegment = this.segments.First();
            this.LastSegment = this.segments.Last();
            this.StartTan = this.FirstSegment.Tan().Angle;
            this.EndTan = this.LastSegment.Tan().Angle;
        }

        // IsValidated is set true when the polyline is not usable: a null point, fewer than two
        // points, or first and last points comparing equal. IsEmpty reads it that way.
        this.IsValidated = this.points.Any(b => b == null) || count < 2 || this.points.First() == this.points.Last();
        this.CharacteristicLength = this.points.FirstOrDefault()?.Z ?? 0D;

        // Only a usable polyline gets anchors and load entries registered.
        if (!this.IsEmpty())
        {
            this.Source = this.EvaluateQuery(element, new QueryKey[] { ProfileKey.SummaryLiteral });
            // Anchors are only created when both a source and a contour exist, and when the
            // contour's name differs from one specific decoded text.
            if (this.Source != null && this.contour != null && this.contour.GetName() != StringDecoder.GetString(994825215))
            {
                var dy = 0D;
                if (this.Source != null)
                {
                    dy = (double)this.EvaluateQuery(this.Source, new QueryKey[] { ArgSet.WidthProperty });
                }
                this.Spacing = (double)this.EvaluateQuery(this.Source, new QueryKey[] { ArgSet.SortOrderProperty });
                OrientationResult orientation = this.EvaluateQuery(this.Source, new QueryKey[] { ArgSet.ScaleProperty });
                Bounds bounds = (Bounds)this.EvaluateQuery(this.Source, new QueryKey[] { ArgSet.SectionProperty });
                bool alternate = (bool)this.EvaluateQuery(this.Source, new QueryKey[] { ArgSet.IsActiveProperty });
                if (bounds != null)
                {
                    // The orientation test turns into a horizontal flag for CreateResults. Results
                    // without a unit are dropped.
                    this.PendingItems.AddRange(bounds.CreateResults(command, dy, alternate, this, orientation.Value == Orientation2.Horizontal, 0, false)
                        .Where(b => b.GetUnit() != null)
                        .Select(b => (b, false)));
                }
            }
            this.RegisterLoadEntries();
        }

        // HasDuplicatePoints is checked with tolerance 1. The same message is added both to the
        // global error list and to the element's own messages.
        if (this.IsEmpty() || AnnotationToolCommand.HasDuplicatePoints(this.points, 1))
        {
            this.GetOwnerModel().Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(995004648));
            this.GetOwnerModel().Model.Diagnostics.AddItemMessage(element, StringDecoder.GetString(995004648));
        }
    }

    #endregion


    #region geometry
    internal List<Point3D> GetPoints()
    {
        return points;
    }

    internal List<Segment2D> GetSegments()
    {
        return segments;
    }

    internal List<(Segment2D, double)> Weights => weightedSegments;

    /// <summary>
    /// Flattens region bounding points, the start of every band segment plus each band's last end,
    /// and both ends of every weighted segment. All of them are placed at the Z of the first
    /// polyline point. Regions and Bands must already be set.
    /// </summary>
    internal override IEnumerable<Point3D> GetSamplePoints()
    {
        double lowestOffsetHeight = this.points.First().Z;
        return this.Regions.SelectMany(b => b.GetRegion().GetPointsForBb().Select(point => new Point3D(point.X, point.Y, lowestOffsetHeight)))
            .Concat(this.Bands.SelectMany(b => b.Item2.Select(segment => new Point3D(segment.P0.X, segment.P0.Y, lowestOffsetHeight))))
            .Concat(this.Bands.SelectMany(b => new[] { new Point3D(b.Item2.Last().P1.X, b.Item2.Last().P1.Y, lowestOffsetHeight) }))
            .Concat(this.weightedSegments.SelectMany(b => new[] { new Point3D(b.Item1.P0.X, b.Item1.P0.Y, lowestOffsetHeight), new Point3D(b.Item1.P1.X, b.Item1.P1.Y, lowestOffsetHeight), }));
    }

    /// <summary>
    /// Same as GetSamplePoints, but it takes the region pieces from HoleRegions, so
    /// ComputeHoleRegions must have run first.
    /// </summary>
    internal IEnumerable<Point3D> GetBoundaryPoints()
    {
        var mainPoint = this.points.First().Z;
        return this.HoleRegions.SelectMany(b => b.Item3.GetPointsForBb().Select(point => new Point3D(point.X, point.Y, mainPoint)))
            .Concat(this.Bands.SelectMany(
                b => b.Item2.Select(segment => new Point3D(segment.P0.X, segment.P0.Y, mainPoint))))
            .Concat(this.Bands.SelectMany(b => new[] { new Point3D(b.Item2.Last().P1.X, b.Item2.Last().P1.Y, mainPoint) }))
            .Concat(this.weightedSegments.SelectMany(b => new[]
                { new Point3D(b.Item1.P0.X, b.Item1.P0.Y, mainPoint), new Point3D(b.Item1.P1.X, b.Item1.P1.Y, mainPoint), }));
    }

    /// <summary>
    /// Lists each band chain as its segment start points plus the chain's final end point, all at Z
    /// = 0.
    /// </summary>
    internal IEnumerable<Point3D> GetBandPoints()
    {
        var z = 0D;
        return this.Bands.SelectMany(b =>
                b.Item2.Select(segment => new Point3D(segment.P0.X, segment.P0.Y, z))
                    .Concat(new[]
                        { new Point3D(b.Item2.Last().P1.X, b.Item2.Last().P1.Y, z), }));
    }

    /// <summary>
    /// Both ends of every weighted segment, flattened to Z = 0.
    /// </summary>
    internal IEnumerable<Point3D> GetWeightPoints()
    {
        var z = 0D;
        return this.weightedSegments.SelectMany(b => new[]
            { new Point3D(b.Item1.P0.X, b.Item1.P0.Y, z), new Point3D(b.Item1.P1.X, b.Item1.P1.Y, z), });
    }
    #endregion


    #region createGeometricLabel

    /// <summary>
    /// Concatenates one labelled piece per set value. Label, contour, Density, Source, Owner,
    /// LineSpacing and Pattern are only included when present or positive. Phase is always
    /// included.
    /// </summary>
    public override string GetLabel()
    {
        var ppp = string.Empty;
        if (this.Label != string.Empty)
        {
            ppp = ppp + StringDecoder.GetString(995004101) + this.Label + StringDecoder.GetString(995004124);
        }
        if (this.contour != null)
        {
            ppp = ppp + StringDecoder.GetString(995004496) + this.contour.GetName() + StringDecoder.GetString(994830606);
        }
        if (this.Density > 0)
        {
            ppp = ppp + StringDecoder.GetString(995004512) + Math.Round(this.Density, 4).ToString() + StringDecoder.GetString(995004060);
        }

        if (this.Source != null)
        {
            ppp = ppp + StringDecoder.GetString(995004530) + this.Source.GetName() + StringDecoder.GetString(994830606);
        }

        if (this.Owner != null)
        {
            ppp = ppp + StringDecoder.GetString(995004416) + this.Owner.GetName() + StringDecoder.GetString(994830606);
        }
        if (this.LineSpacing > 0)
        {
            ppp = ppp + StringDecoder.GetString(995004563) + Math.Round(this.LineSpacing, 4).ToString() + StringDecoder.GetString(995004060);
        }

        ppp = ppp + StringDecoder.GetString(995004577) + Math.Round(this.Phase, 4).ToString() + StringDecoder.GetString(995004060);

        if (this.Pattern != null)
        {
            ppp = ppp + StringDecoder.GetString(995004598) + this.Pattern.ToString() + StringDecoder.GetString(994830606);
        }

        // The final two characters of the assembled text are cut off. Each piece ends with a
        // closing text, so this trims the end of the last piece appended.
        if (ppp != string.Empty)
        {
            ppp = ppp.Remove(ppp.Length - 2, 2);
        }

        return ppp;
    }

    #endregion
    /// <summary>
    /// Walks the child list of the primary key and appends one load entry per edge child, or one
    /// per evaluator child of a composite. Each entry carries this member, the load case, a type
    /// text, the factor twice, and an anchor named from a fixed prefix plus the child's name.
    /// </summary>
    private void RegisterLoadEntries()
    {
        foreach (ChildRef child in this.EvaluateQuery(this.GetPrimaryKey(), new QueryKey[] { ProfileKey.ListLiteral }))
        {
            if (child is EdgeRef)
            {
                ChangeRecord change = this.EvaluateQuery(child, new QueryKey[] { EdgeRef.NumberLiteral });
                string tableExtensionType = string.Empty;
                // Maps the change kind to its type text. A kind not listed here leaves the text
                // empty.
                switch (change.Kind)
                {
                    case ChangeKind.Up:
                        tableExtensionType = StringDecoder.GetString(994826535);
                        break;
                    case ChangeKind.Down:
                        tableExtensionType = StringDecoder.GetString(994826559);
                        break;
                    case ChangeKind.Negative:
                        tableExtensionType = StringDecoder.GetString(994827259);
                        break;
                    case ChangeKind.Positive:
                        tableExtensionType = StringDecoder.GetString(994829646);
                        break;
                    case ChangeKind.Boost:
                        tableExtensionType = StringDecoder.GetString(994832160);
                        break;
                    case ChangeKind.Straight:
                        tableExtensionType = StringDecoder.GetString(994821719);
                        break;
                    case ChangeKind.Divide1:
                        tableExtensionType = StringDecoder.GetString(995004439);
                        break;
                    case ChangeKind.Divide2:
                        tableExtensionType = StringDecoder.GetString(995004459);
                        break;
                    case ChangeKind.Divide3:
                        tableExtensionType = StringDecoder.GetString(994827148);
                        break;
                }
                double d = this.EvaluateQuery(child, new QueryKey[] { EdgeRef.ScaleLiteral });
                LoadCaseElement loadCase = this.EvaluateQuery(child, new QueryKey[] { ChildItem2.Descriptor });
                this.OwnerModel.Model.LoadEntries.Add((this, loadCase, tableExtensionType, d, new Anchor(StringDecoder.GetString(995004479) + child.GetName(), loadCase, d, null), d));
            }
            else if (child is CompositeMember composite)
            {
                // Every composite child uses the same type text as the Negative edge case. The
                // factor is read per child node.
                foreach (BaseNode node in composite.Evaluator.Children)
                {
                    LoadCaseElement loadCase = (LoadCaseElement)this.EvaluateQuery(node, new QueryKey[] { CallNode.LoadCaseKey });
                    double weight = (double)this.EvaluateQuery(node, new QueryKey[] { CallNode.FactorKey });
                    this.OwnerModel.Model.LoadEntries.Add((this, loadCase, StringDecoder.GetString(994827259), weight, new Anchor(StringDecoder.GetString(995004479) + composite.GetName(), loadCase, weight, null), weight));
                }
            }
        }
    }

    /// <summary>
    /// Returns false only when IsValidated is false, there are at least two points, and none of
    /// them is null. Every other state counts as empty.
    /// </summary>
    internal bool IsEmpty()
    {
        if (!this.IsValidated && this.points.Count >= 2)
        {
            return this.points.Any(b => b == null);
        }
        return true;
    }

    internal Contour GetContour() => this.contour;

    internal void SetContour(Contour value)
    {
        this.contour = value;
    }

    /// <summary>
    /// For each input entry, every RegionEntry region is intersected with the entry's regions and
    /// the result is unioned, both with tolerance 0.1. Pieces without holes are stored as they are.
    /// Pieces with holes are cut into vertical strips so that no stored piece keeps a hole.
    /// </summary>
    internal void ComputeHoleRegions(List<(int, double, IEnumerable<Region>)> cachedVertex)
    {
        this.HoleRegions = new List<(int, double, Region, double)>();
        foreach (var fail in cachedVertex.ToArray())
        {
            // Pairs each RegionEntry's offset with its intersected-and-unioned regions, so every
            // piece below keeps the offset of its source entry.
            foreach (var bar in this.Regions.Select(b => (b.GetOffset(), AnnotationToolCommand.UnionRegions(AnnotationToolCommand.IntersectPairs(new[] { b.GetRegion() }.ToArray(), fail.Item3, 0.1, true), 0.1, true) as IEnumerable<Region>)))
            {
                foreach (var region in bar.Item2)
                {
                    var minY = region.GetPointsForBb().Min(zz => zz.Y);
                    var maxY = region.GetPointsForBb().Max(zz => zz.Y);
                    if (region.HasHoles)
                    {
                        var minX = region.GetPointsForBb().Min(xx => xx.X);
                        var maxX = region.GetPointsForBb().Max(xx => xx.X);
                        var segmentPoints = new List<Interval>
                        { new Interval(minX, maxX) };
                        var firstLine = true;
                        // The first contour is skipped as the outer boundary. Each later contour
                        // removes its X extent from the free intervals. For example, a bounding
                        // box X of 0..10 with a hole spanning 4..6 leaves [0,4] and [6,10], going
                        // by the parts Subtract returns.
                        foreach (var foodItem in region.ContourList)
                        {
                            if (!firstLine)
                            {
                                var segmentClipLine =
                                    foodItem.GetIndividualCurves().
                                        SelectMany(add => new[] { add.StartPoint, add.EndPoint, });
                                var lowestX = segmentClipLine.Min(a => a.X);
                                var highestX = segmentClipLine.Max(b => b.X);
                                var pointsOfSegmentInX = new List<Interval>();
                                foreach (var y in segmentPoints)
                                {
                                    pointsOfSegmentInX.AddRange(y.Subtract(lowestX, highestX));
                                }

                                segmentPoints = pointsOfSegmentInX;
                            }

                            firstLine = false;
                        }

                        // Cut lines sit midway between consecutive free intervals, padded by 100
                        // beyond both ends. The example above gives cuts at -100, 5 and 110, so
                        // two strips each split the hole. If no free interval remains, one strip
                        // covers the whole region.
                        var xCoords = new List<double> { minX - 100 };
                        for (var x = 0; x < segmentPoints.Count - 1; x++)
                        {
                            xCoords.Add((segmentPoints[x].End + segmentPoints[x + 1].Start) / 2);
                        }

                        xCoords.Add(maxX + 100);

                        for (var t = 0; t < xCoords.Count - 1; t++)
                        {
                            // Each strip rectangle extends 100 above and below the region's Y
                            // range so the intersection only cuts in X. Every resulting piece is
                            // rebuilt from its bounding points with tolerance 0.1.
                            this.HoleRegions.AddRange(
                                AnnotationToolCommand.IntersectPairs(
                                    new[] { region },
                                    new[]
                                    {
                                        Region.CreateRectangle(
                                            xCoords[t],
                                            minY - 100,
                                            xCoords[t + 1] - xCoords[t],
                                            maxY - minY + 200.0,
                                            0.0,
                                            false),
                                    },
                                    0.1,
                                    true)
                                    .Select(ans => AnnotationToolCommand.CreateRegion(ans.GetPointsForBb(), 0.1, false, false, false))
                                    .Select(b => (fail.Item1, fail.Item2, b, bar.Item1)));
                        }
                    }
                    else
                    {
                        // A hole-free piece is rebuilt from its bounding points and stored as it
                        // is.
                        this.HoleRegions.Add((fail.Item1, fail.Item2, AnnotationToolCommand.CreateRegion(region.GetPointsForBb(), 0.1, false, false, false),
                            bar.Item1));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Projects each range's end points across the band width and merges the results into split
    /// fractions between 0 and 1. It then builds one offset, mitred copy of the polyline per
    /// sub-band into Bands. This must run before ClipBands and before the getters that read Bands.
    /// </summary>
    internal void ComputeSegmentSplits(List<(Point3D, Point3D, int)> ranges)
    {
        var tolerance = 0.0001;
        var overlaps = new List<(double, double, int)>();
        var splits = new HashSet<double> { 0, 1 };
        // The shift from the polyline to the band centre line. It equals Phase for Center
        // alignment.
        var offset = (this.UpperLimit - this.LowerLimit) / 2;
        foreach (var segment in this.segments)
        {
            var segmentOffset = segment.Offset(-offset);
            var shortSegment = segmentOffset.Offset(-this.LineSpacing / 2.0);
            var longSegment = segmentOffset.Offset(this.LineSpacing / 2.0);
            // Runs across the full band width at the segment's start, so a projection of 0..1 onto
            // it is a fraction of the band width.
            var crossSegment = new Segment2D(shortSegment.P0, longSegment.P0);
            foreach (var range in ranges)
            {
                double startPointProjection = segment.Project(range.Item1);
                double endPointProjection = segment.Project(range.Item2);
                // A range only counts for a segment when one of its points projects strictly
                // inside that segment's length.
                if (startPointProjection is > 0 and < 1 || endPointProjection is > 0 and < 1)
                {
                    var segmentStartPointProjection = crossSegment.Project(range.Item1);
                    var segmentEndPointProjection = crossSegment.Project(range.Item2);
                    // The tolerance lets a point lying on the band edge still count.
                    if ((segmentStartPointProjection > -tolerance &&
                        segmentStartPointProjection < 1 + tolerance) ||
                        (segmentEndPointProjection > -tolerance &&
                        segmentEndPointProjection < 1 + tolerance))
                    {
                        // Ranges whose points project to the same fraction add no width and are
                        // ignored.
                        if (Math.Abs(segmentStartPointProjection - segmentEndPointProjection) > tolerance)
                        {
                            overlaps.Add((Math.Min(segmentStartPointProjection, segmentEndPointProjection), Math.Max(segmentStartPointProjection, segmentEndPointProjection),
                                range.Item3));
                        }
                    }
                }
            }
        }

        // Overlaps are sorted by start before grouping. Grouping keeps that order, so each range
        // id's intervals are merged left to right.
        foreach (var group in overlaps
                     .OrderBy(b => b.Item1)
                     .ToArray()
                     .GroupBy(b => b.Item3))
        {
            // The very negative start makes the first overlap always open a new run. Its end value
            // falls outside (tol, 1 - tol), so nothing is added for it.
            double currentPairMax = -20000;
            foreach (var overlap in group)
            {
                // Intervals inside the current run are skipped, and intervals overlapping it
                // extend the run. For example, (0.2,0.5), (0.4,0.7), (0.8,0.9) merge into runs
                // [0.2,0.7] and [0.8,0.9].
                if (overlap.Item1 <= currentPairMax && overlap.Item2 <= currentPairMax)
                {
                    continue;
                }

                if (overlap.Item1 <= currentPairMax && overlap.Item2 > currentPairMax)
                {
                    currentPairMax = overlap.Item2;
                    continue;
                }

                // A gap closes the previous run by adding its end as a split, then adds the new
                // start. Values near 0 or 1, or within tolerance of an existing split, are not
                // added.
                if (overlap.Item1 > currentPairMax)
                {
                    if (currentPairMax > tolerance && currentPairMax < 1 - tolerance)
                    {
                        if (!splits.Any(abc => Math.Abs(abc - currentPairMax) <= tolerance))
                        {
                            splits.Add(currentPairMax);
                        }
                    }

                    if (overlap.Item1 > tolerance && overlap.Item1 < 1 - tolerance)
                    {
                        if (!splits.Any(dcx => Math.Abs(dcx - overlap.Item1) <= tolerance))
                        {
                            splits.Add(overlap.Item1);
                        }
                    }

                    currentPairMax = overlap.Item2;
                }
                else if (overlap.Item2 > currentPairMax)
                {
                    currentPairMax = overlap.Item2;
                }
            }

            // Closes the group's last run. The example above ends with splits 0, 0.2, 0.7, 0.8,
            // 0.9 and 1.
            if (currentPairMax > tolerance && currentPairMax < 1 - tolerance)
            {
                if (!splits.Any(dfgh => Math.Abs(dfgh - currentPairMax) <= tolerance))
                {
                    splits.Add(currentPairMax);
                }
            }
        }

        var numList = splits.OrderBy(b => b).ToArray();
        this.Bands = new List<(double, List<Segment2D>)>();
        for (var o = 0; o < numList.Length - 1; o++)
        {
            // The centre of the sub-band measured from the band centre. For example, splits 0 and
            // 0.4 with LineSpacing 10 give a centre of -3 and a width of 4, and 0.4 and 1 give a
            // centre of 2 and a width of 6.
            var pillow = this.LineSpacing * (numList[o] + numList[o + 1] - 1) / 2;
            var tasty = (numList[o + 1] - numList[o]) * this.LineSpacing;
            var burger = new List<Segment2D>();
            foreach (var chicken in this.segments)
            {
                burger.Add(chicken.Offset(-offset + pillow));
            }

            // Consecutive offset segments are trimmed or extended to the intersection of their
            // lines, so the chain joins at mitred corners. Without an intersection, both ends stay
            // as they are.
            for (var toaster = 0; toaster < burger.Count - 1; toaster++)
            {
                var mama = burger[toaster];
                var papa = burger[toaster + 1];
                var son = AnnotationToolCommand.IntersectLines(
                    mama.P0,
                    mama.P1,
                    papa.P0,
                    papa.P1,
                    false,
                    false,
                    0,
                    0);
                if (son.HasValue)
                {
                    mama.P1 = new Point2D(son.Value.Item2.X, son.Value.Item2.Y);
                    papa.P0 = new Point2D(son.Value.Item2.X, son.Value.Item2.Y);
                }
            }

            this.Bands.Add((tasty, burger));
        }
    }

    /// <summary>
    /// Replaces every band with the pieces that remain outside the given regions. One band can
    /// become several bands, each keeping the original width.
    /// </summary>
    internal void ClipBands(Region[] dixies)
    {
        var dixieCups = new List<(double, List<Segment2D>)>();
        foreach (var sugarPineStand in this.Bands)
        {
            dixieCups.AddRange(this.SplitBand(sugarPineStand, dixies));
        }

        this.Bands = dixieCups;
    }

    /// <summary>
    /// Clips every segment of the band, then regroups the pieces into chains wherever one piece
    /// ends within 0.01 of the next piece's start.
    /// </summary>
    private List<(double, List<Segment2D>)>
        SplitBand((double, List<Segment2D>) b, Region[] e)
    {
        var simpleSegment = new List<(double, List<Segment2D>)>();
        var dropSegment = new List<Segment2D>();
        foreach (var dro in b.Item2)
        {
            dropSegment.AddRange(this.ClipSegment(dro, e));
        }
        var blue_glue = new List<Segment2D>();
        Segment2D previousSegment = null;

        // A gap between pieces closes the current chain and starts a new one.
        foreach (var segment in dropSegment)
        {
            if ((object)previousSegment == null)
            {
                blue_glue.Add(segment);
                previousSegment = segment;
            }else if (AnnotationToolCommand.AreNear2D(previousSegment.P1, segment.P0, 0.01))
            {
                blue_glue.Add(segment);
                previousSegment = segment;
            }
            else
            {
                simpleSegment.Add((b.Item1, blue_glue));
                blue_glue = new List<Segment2D>();
                previousSegment = segment;
                blue_glue.Add(segment);
            }
        }

        // The last open chain is kept unless it is empty, so an entirely clipped band produces no
        // bands.
        if (CollectionHelpers.HasAny(blue_glue))
        {
            simpleSegment.Add((b.Item1, blue_glue));
        }

        return simpleSegment;
    }

    /// <summary>
    /// Cuts the segment at every crossing with the edges formed by consecutive bounding points of
    /// the regions. It keeps only the pieces whose midpoint lies in none of the regions.
    /// </summary>
    private List<Segment2D>
        ClipSegment(Segment2D b, Region[] e)
    {
        var iWannaBeAPizzaMan = new List<Segment2D>();
        var itsBasically = new List<Segment3D>();
        var hmLettesSee = new HashSet<double> { 0, 1 };
        // Edges only join consecutive points, so there is no edge from the last point back to the
        // first.
        foreach (var darudeSandstorm in e)
        {
            var points = darudeSandstorm.GetPointsForBb();
            for (var x1 = 0; x1 < points.Length - 1; x1++)
            {
                itsBasically.Add(new Segment3D(points[x1], points[x1 + 1]));
            }
        }
        foreach (var edge in itsBasically)
        {
            var hit = AnnotationToolCommand.IntersectLines(
                    b.P0,
                    b.P1,
                    edge.P0,
                    edge.P1,
                    true,
                    true,
                    0,
                    0);

            // Crossing parameters within 0.01 of one already collected, including the ends 0 and
            // 1, are dropped.
            if (hit.HasValue && !hmLettesSee.Any(c => Math.Abs(c - hit.Value.Item1) < 0.01))
            {
                hmLettesSee.Add(hit.Value.Item1);
            }
        }

        var listOfCoords = hmLettesSee.OrderBy(bb => bb).ToArray();
        for (var s = 0; s < listOfCoords.Length - 1; s++)
        {
            var bp0 = b.PointAt(listOfCoords[s]);
            var bp1 = b.PointAt(listOfCoords[s + 1]);
            var midPnt = b.PointAt((listOfCoords[s] + listOfCoords[s + 1]) / 2);
            // For example, a segment from x 0 to 10 crossing a square spanning x 3..6 gives
            // parameters 0, 0.3, 0.6 and 1. The middle piece is dropped, which leaves two separate
            // pieces.
            if (!e.Any(darudeBeat => darudeBeat.IsPointInside(new Point3D(midPnt.X, midPnt.Y, 0))))
            {
                iWannaBeAPizzaMan.Add(new Segment2D(bp0, bp1));
            }
        }
        return iWannaBeAPizzaMan;
    }

}
