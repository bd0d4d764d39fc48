/*
 * Builds a band-shaped member from an ordered run of points: each point gets a base position and a
 * position shifted sideways by its span width, collected as rows in Profile, and those rows drive
 * load takeoff and geometry. The constructor fills Profile. ComputeLinks then finds frame items
 * lying along each edge of the band, and ComputeAreas splits the band's area between neighbouring
 * points. DistributeResults passes those shares to the linked frame items or to the model's
 * unassigned list, so it must run after the two earlier methods that allocate its arrays.
 * BuildRegions and AddRegion cut the same rows into flat and sloped outlines, CreateObjects turns
 * them into boundary and node objects, and ComputeIntersection is the shared overlap test for an
 * edge and a frame item.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class SegmentProfile : StructuralMember
{
    internal List<DynamicValue> Boundaries;
    internal List<ConnectionNode> Vertices;
    internal List<FramePlanItem> Lines;
    internal List<FramePlanItem> Arcs;
    internal List<DynamicValue> Regions;
    internal ProfileSourceType Direction;
    internal RequestHandlerBase StartMark;
    internal RequestHandlerBase EndMark;
    /// <summary>
    /// Read from the definition's IsClosed query; when true, every width offset is negated, so the
    /// band is built on the other side of the points.
    /// </summary>
    internal bool IsReversed;
    /// <summary>
    /// Member points in the order of the definition's child objects; they are looked up in the
    /// analysis' current states.
    /// </summary>
    private List<SpatialPoint> points;
    /// <summary>
    /// Indexed by point. Each entry lists the frame items overlapping one edge next to that point
    /// as (item, clamped start parameter along the item, clamped end parameter, total overlapped
    /// length of the edge). A slot stays null when no edge assigned it.
    /// </summary>
    internal List<(FramePlanItem, double, double, double)>[] LeftSpans;
    internal List<(FramePlanItem, double, double, double)>[] RightSpans;
    /// <summary>
    /// Per-point shares filled by ComputeAreas: Area holds flat band area, Weight holds sloped band
    /// area, and Angle holds the slope in radians of the last run that touched the point.
    /// </summary>
    internal double[] LeftArea;
    internal double[] RightArea;
    internal double[] LeftWeight;
    internal double[] RightWeight;
    internal double[] LeftAngle;
    internal double[] RightAngle;
    /// <summary>
    /// Rows of (base point, offset point, point index) in walking order. At a bent corner several
    /// rows can share one index or one base point.
    /// </summary>
    internal List<(Point3D, Point3D, int)> Profile;
    /// <summary>
    /// Outlines from AddRegion with the region, its mesh (which may be null) and the outline points
    /// without the closing repeat. Closed holds single-elevation outlines and Open holds outlines
    /// spanning elevations.
    /// </summary>
    internal List<(Region, Mesh, Point3D[])> ClosedRegions;
    internal List<(Region, Mesh, Point3D[])> OpenRegions;
    internal AxisKind3 Template;
    /// <summary>
    /// Anchor pairs taken from Template. The flag is false for the ThermalLoad pair and true for
    /// bound anchors, which are paired with themselves.
    /// </summary>
    internal List<(Anchor, Anchor, bool)> Pairs;
    /// <summary>
    /// Any exception while reading queries or building Profile is caught: the member is marked
    /// unusable and the message is attached to the definition. The duplicate and validity checks
    /// after the try block still run.
    /// </summary>
    internal SegmentProfile(AnnotationToolCommand command, Dialogs.ICalcerHost host, ConstraintKind definition, ConstraintKind previous, FrameAnalysis analysis) : base(command, host, analysis, definition, previous, StringDecoder.GetString(994832087), null)
    {
        try
        {
            this.Direction = EvaluateQuery(definition, ITagged.EntryProperty);
            this.StartMark = EvaluateQuery(definition, ITagged.ParentLinkProperty);
            this.EndMark = EvaluateQuery(definition, ITagged.ChildLinkProperty);
            this.Template = EvaluateQuery(definition, ITagged.RecordProperty);
            this.points = new List<SpatialPoint>();
            int count = 0;
            double offset;
            int segment;
            double crossRatio, nextRatio;
            double side;
            // One start handle per edge. Its WidthKey gives the sideways offset for that edge, so
            // edge k reads spans[k].
            List<StartHandle> spans = new List<StartHandle>(definition.GetStartHandles());
            this.IsReversed = EvaluateQuery(definition, ConstraintKind.IsClosed);
            side = 1d;
            if (IsReversed)
            {
                side = -1d;
            }
            this.Profile = new List<(Point3D, Point3D, int)>();
            // A null state makes the Position access below throw, and the catch turns that into an
            // unusable member with a diagnostic.
            foreach (PlacementCalcer key in definition.GetChildObjects())
            {
                points.Add(analysis.CurrentStates[key]);
                WeightedPoints.Add((points.Last().Position, key));
            }
            count = points.Count();
            // IsValidated set to true means the member is unusable: a point is null or there are
            // fewer than two points.
            IsValidated = points.Where(a => a == null).Any() || count < 2;
            this.Pairs = new List<(Anchor, Anchor, bool)>();
            if (Template != null)
            {
                LoadCaseElement loadCase;
                Bounds bounds;
                LoadCaseElement element;
                double position = 0;
                double startValue = EvaluateQuery(Template, AxisKind3.HeaderDescriptor);
                double endValue = EvaluateQuery(Template, AxisKind3.RowDescriptor);
                bool detailedMode = GetOwnerModel().Model.MatchesSelection();
                loadCase = command.GetLayout().GetValue(ArgumentFlags.CaseKey02);
                if (loadCase != null)
                {
                    element = GetOwnerModel().Model.FindPairedEntity(IsDetailed, loadCase, GetSource().GetLayout(), detailedMode);
                    // Both anchors wrap the same paired element. The first carries the header
                    // value and the second the row value.
                    Pairs.Add(((Anchor)new ThermalLoad(false, element, startValue, 2, Template), (Anchor)new ThermalLoad(true, element, endValue, 1, Template), false));
                }
                bounds = EvaluateQuery(Template, AxisKind3.BoundsDescriptor);
                bool addFlag = command.GetLayout().GetValue(ArgumentFlags.FourthFlagKey);
                if (bounds != null)
                {
                    // Only anchors whose GetUnit is non-null are kept.
                    Pairs.AddRange(bounds.CreateResults(command, position, false, this, true, 90d, addFlag).Where(anchor => anchor.GetUnit() != null).Select(anchor => (anchor, anchor, true)));
                }
            }
            {
                // With exactly two points there is no joint. The single edge and its offset copy
                // give two rows, with indices 0 and 1.
                if (count == 2)
                {
                    offset = side * EvaluateQuery(spans[0], StartHandle.WidthKey);
                    LineSegment line = new LineSegment(points[0].GetX(), points[0].GetY(), points[1].GetX(), points[1].GetY());
                    var shifted = line.Offset(offset);
                    Profile.Add((new Point3D(line.GetStartX(), line.GetStartY(), points[0].GetZ()), new Point3D(shifted.GetStartX(), shifted.GetStartY(), points[0].GetZ()), 0));
                    Profile.Add((new Point3D(line.GetEndX(), line.GetEndY(), points[1].GetZ()), new Point3D(shifted.GetEndX(), shifted.GetEndY(), points[1].GetZ()), 1));
                }
                else
                {
                    // Each pass handles the joint at points[segment+1] between the current edge
                    // and the next one. Passes run for segment 0 to count-3, so a run of n points
                    // yields n-2 joints.
                    for (segment = 0; segment < count - 2 || (segment == 0 && count == 2); segment++)
                    {
                        LineSegment current, next;
                        Point3D corner, outer, inner;
                        double currentOffset = 0, nextOffset = 0;
                        // Reading spans[segment+1] needs at least count-1 start handles; a shorter
                        // list throws and lands in the catch.
                        currentOffset = side * EvaluateQuery(spans[segment], StartHandle.WidthKey);
                        nextOffset = side * EvaluateQuery(spans[segment + 1], StartHandle.WidthKey);
                        current = new LineSegment(points[segment].GetX(), points[segment].GetY(), points[segment + 1].GetX(), points[segment + 1].GetY());
                        var currentShifted = current.Offset(currentOffset);
                        next = new LineSegment(points[segment + 1].GetX(), points[segment + 1].GetY(), points[segment + 2].GetX(), points[segment + 2].GetY());
                        var nextShifted = next.Offset(nextOffset);
                        if (segment == 0)
                        {
                            // The first pass also emits the start row, pairing points[0] with its
                            // offset image, index 0.
                            Profile.Add((new Point3D(current.GetStartX(), current.GetStartY(), points[segment].GetZ()), new Point3D(currentShifted.GetStartX(), currentShifted.GetStartY(), points[segment].GetZ()), 0));
                        }
                        // crossRatio and nextRatio are the parameters at which the two offset
                        // lines intersect: crossRatio along currentShifted and nextRatio along
                        // nextShifted, with a shared denominator that is zero for parallel lines.
                        // Example: currentShifted (0,1)-(10,1) and nextShifted (11,0)-(11,10) give
                        // crossRatio 110/100 = 1.1 and nextRatio 10/100 = 0.1, both meeting at
                        // (11,1).
                        crossRatio = (currentShifted.GetStartX() - nextShifted.GetStartX()) * (nextShifted.GetStartY() - nextShifted.GetEndY());
                        crossRatio -= (currentShifted.GetStartY() - nextShifted.GetStartY()) * (nextShifted.GetStartX() - nextShifted.GetEndX());
                        crossRatio /= (currentShifted.GetStartX() - currentShifted.GetEndX()) * (nextShifted.GetStartY() - nextShifted.GetEndY()) - (currentShifted.GetStartY() - currentShifted.GetEndY()) * (nextShifted.GetStartX() - nextShifted.GetEndX());
                        nextRatio = -((currentShifted.GetStartX() - currentShifted.GetEndX()) * (currentShifted.GetStartY() - nextShifted.GetStartY()) - (currentShifted.GetStartY() - currentShifted.GetEndY()) * (currentShifted.GetStartX() - nextShifted.GetStartX()));
                        nextRatio /= (currentShifted.GetStartX() - currentShifted.GetEndX()) * (nextShifted.GetStartY() - nextShifted.GetEndY()) - (currentShifted.GetStartY() - currentShifted.GetEndY()) * (nextShifted.GetStartX() - nextShifted.GetEndX());
                        // A cosine above 0.98 means the edges turn by less than about 11.5
                        // degrees. The joint is then treated as straight and gets one row using
                        // the current edge's offset end.
                        if (Math.Cos(current.GetAngle() - next.GetAngle()) > 0.98)
                        {
                            Profile.Add((new Point3D(current.GetEndX(), current.GetEndY(), points[segment + 1].GetZ()), new Point3D(currentShifted.GetEndX(), currentShifted.GetEndY(), points[segment + 1].GetZ()), segment + 1));
                        }
                        else if (double.IsNaN(crossRatio) || double.IsInfinity(crossRatio) || double.IsNaN(nextRatio) || double.IsInfinity(nextRatio))
                        {
                            Profile.Add((new Point3D(current.GetEndX(), current.GetEndY(), points[segment + 1].GetZ()), new Point3D(currentShifted.GetEndX(), currentShifted.GetEndY(), points[segment + 1].GetZ()), segment));
                            Profile.Add((new Point3D(next.GetEndX(), next.GetEndY(), points[segment + 1].GetZ()), new Point3D(nextShifted.GetEndX(), nextShifted.GetEndY(), points[segment + 1].GetZ()), segment + 1));
                        }
                        else if (crossRatio > 0 && crossRatio < 1 && nextRatio > 0 && nextRatio < 1)
                        {
                            corner = currentShifted.PointAt(crossRatio, 0, points[segment + 1].GetZ());
                            outer = currentShifted.PointAt(crossRatio, -currentOffset, points[segment + 1].GetZ());
                            inner = nextShifted.PointAt(nextRatio, -nextOffset, points[segment + 1].GetZ());
                            Profile.Add((outer, corner, segment));
                            Profile.Add((points[segment + 1].Position, corner, segment + 1));
                            Profile.Add((inner, corner, segment + 1));
                        }
                        else
                        {
                            // Otherwise the offset lines meet beyond an edge, as in the 1.1
                            // example above. Three rows fan around the vertex: the current edge's
                            // offset end, the extended crossing on currentShifted, and the next
                            // edge's offset start.
                            outer = current.PointAt(1, currentOffset, points[segment + 1].GetZ());
                            inner = currentShifted.PointAt(crossRatio, 0, points[segment + 1].GetZ());
                            corner = next.PointAt(0, nextOffset, points[segment + 1].GetZ());
                            Profile.Add((points[segment + 1].Position, outer, segment));
                            Profile.Add((points[segment + 1].Position, inner, segment + 1));
                            Profile.Add((points[segment + 1].Position, corner, segment + 1));
                        }
                        // The last pass also emits the end row for the final point.
                        if (segment == count - 3)
                        {
                            Profile.Add((new Point3D(next.GetEndX(), next.GetEndY(), points[segment + 2].GetZ()), new Point3D(nextShifted.GetEndX(), nextShifted.GetEndY(), points[segment + 2].GetZ()), segment + 2));
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            IsValidated = true;
            GetOwnerModel().Model.Diagnostics.AddItemMessage(definition, ex.Message);
        }
        {
            var index = 0;
            var duplicates = new List<int>();
            {
                // index advances for every end handle, including those without a rule, so it
                // always equals the handle's position. Refresh counts the same way.
                foreach (var target in definition.GetEndHandles())
                {
                    if (target.RuleSlot.GetRule() != null)
                    {
                        target.RuleSlot.GetRule().CollectEdges(index, this, Profile, duplicates);
                    }
                    index += 1;
                }
            }
            if (duplicates != null && CollectionHelpers.dnb<int>(duplicates))
            {
                // Grouping counts how often each value was reported. Any value reported more than
                // once raises a warning on both the model and the definition.
                if ((from sec in duplicates group sec by sec into secz select secz.Count()).Max() > 1)
                {
                    analysis.Model.Diagnostics.GetWarnings().Add(StringDecoder.GetString(995005625));
                    analysis.Model.Diagnostics.AddItemMessage(definition, StringDecoder.GetString(995005625));
                }
            }
            // Raises an error when the member is unusable or when two of its points lie within 1
            // of each other.
            if (IsValid() || AnnotationToolCommand.HasDuplicatePoints(from seg in points select seg.Position, 1d))
            {
                GetOwnerModel().Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(995005949));
                GetOwnerModel().Model.Diagnostics.AddItemMessage(definition, StringDecoder.GetString(995005949));
            }
        }
    }
    /// <summary>
    /// Returns the live list, so callers see and share later changes.
    /// </summary>
    internal List<SpatialPoint> GetSegments()
    {
        return points;
    }
    /// <summary>
    /// Joins the label, EndMark, StartMark, Template and Direction parts in that order, each
    /// wrapped in its own decoded text. Parts that are empty or null are left out.
    /// </summary>
    public override string GetLabel()
    {
        var label = string.Empty;
        if (Label != string.Empty)
        {
            label += StringDecoder.GetString(995004101) + Label + StringDecoder.GetString(995004124);
        }
        if (EndMark != null)
        {
            label += StringDecoder.GetString(995006400) + EndMark.GetName() + StringDecoder.GetString(994830606);
        }
        if (StartMark != null)
        {
            label += StringDecoder.GetString(995006447) + StartMark.GetName() + StringDecoder.GetString(994830606);
        }
        if (Template != null)
        {
            label += StringDecoder.GetString(995005456) + Template.ReadName() + StringDecoder.GetString(994830606);
        }
        if (Direction != null)
        {
            label += StringDecoder.GetString(995006455) + Direction.ToString() + StringDecoder.GetString(994830606);
        }
        if (label != string.Empty)
        {
            // Trims the last two characters of whatever was appended; an empty label is returned
            // unchanged.
            label = label.Remove(label.Length - 2, 2);
        }
        return label;
    }
    /// <summary>
    /// Returns true when the member cannot be used: it was flagged, has fewer than two points, or
    /// holds a null point.
    /// </summary>
    internal bool IsValid()
    {
        if (IsValidated || points.Count < 2)
        {
            return true;
        }
        return points.Where(a => a == null).Any();
    }
    /// <summary>
    /// Checks one edge per pass. Pass -1 is the start cap from the first offset point to the first
    /// base point. Each interior pass i runs from the base of point i to the base of point i+1. The
    /// last pass is the end cap. Frame items overlapping a flat edge are stored as that edge's
    /// supports.
    /// </summary>
    internal void ComputeLinks()
    {
        LeftSpans = new List<(FramePlanItem, double, double, double)>[points.Count];
        RightSpans = new List<(FramePlanItem, double, double, double)>[points.Count];
        for (int i = -1; i < points.Count; i++)
        {
            bool linked = true;
            Point3D start, end;
            if (i == -1)
            {
                start = Profile.First().Item2;
                end = Profile.First().Item1;
            }
            else if (i == points.Count - 1)
            {
                start = Profile.Last().Item1;
                end = Profile.Last().Item2;
            }
            else
            {
                // Takes the first row carrying each index; at a fanned corner that row's base is
                // the vertex itself.
                start = Profile.Where(x => x.Item3 == i).FirstOrDefault().Item1;
                end = Profile.Where(x => x.Item3 == i + 1).FirstOrDefault().Item1;
            }
            if (start.Z == end.Z)
            {
                // Candidates are frame items lying wholly at the edge's elevation within 1e-07.
                // They are kept only when ComputeIntersection reports an overlap, and are ordered
                // by where the overlap starts along the edge.
                var supports = from l in OwnerModel.Model.GetAllItems()
                               where l is FramePlanItem item && AnnotationToolCommand.AreClose(item.GetStartPoint().Z, start.Z, 1e-07) && AnnotationToolCommand.AreClose(item.GetEndPoint().Z, start.Z, 1e-07)
                               select (l as FramePlanItem, SegmentProfile.ComputeIntersection(start, end, (l as FramePlanItem).GetStartPoint(), (l as FramePlanItem).GetEndPoint()))
                               into plr
                               where plr.Item2.Item1
                               orderby plr.Item2.Item2
                               select plr;
                // Walks the sorted overlaps and advances covered while each one starts where the
                // previous one ended (within 1e-05). It stops at the first gap.
                var covered = 0.0;
                foreach (var k in supports)
                {
                    if (Math.Abs(covered - k.Item2.Item2) < 1e-05)
                    {
                        covered = k.Item2.Item3;
                    }
                    else
                    {
                        linked = false;
                        break;
                    }
                }
                if (Math.Abs(covered - 1) > 1e-05)
                {
                    linked = false;
                }
                // Any overlapping support sets linked back to true, so spans are recorded whenever
                // at least one support was found.
                if (supports.Any())
                {
                    linked = true;
                }
                if (linked)
                {
                    double length = end.DistanceTo(start);
                    // total is the overlapped length of the edge. Example: an edge of length 4
                    // with overlaps [0,0.5] and [0.5,1] gives 2 + 2 = 4. Overlapping supports are
                    // each counted in full.
                    double total = (from kpj in supports select (Clamp(kpj.Item2.Item3) - Clamp(kpj.Item2.Item2)) * length).Sum();
                    if (i == -1)
                    {
                        // Every support is stored with its own clamped parameters and the same
                        // total.
                        LeftSpans[0] = new List<(FramePlanItem, double, double, double)>(from k in supports select (k.Item1, Clamp(k.Item2.Item4), Clamp(k.Item2.Item5), total));
                    }
                    else if (i == points.Count - 1)
                    {
                        RightSpans[i] = new List<(FramePlanItem, double, double, double)>(from k in supports select (k.Item1, Clamp(k.Item2.Item4), Clamp(k.Item2.Item5), total));
                    }
                    else
                    {
                        // An interior edge is the right side of point i and the left side of point
                        // i+1.
                        RightSpans[i] = new List<(FramePlanItem, double, double, double)>(from k in supports select (k.Item1, Clamp(k.Item2.Item4), Clamp(k.Item2.Item5), total));
                        LeftSpans[i + 1] = new List<(FramePlanItem, double, double, double)>(from k in supports select (k.Item1, Clamp(k.Item2.Item4), Clamp(k.Item2.Item5), total));
                    }
                }
            }
            else
            {
                // Edges whose ends differ in height use the top and bottom boundary edges
                // collected for index i. The first two points of each list form the edge tested
                // against frame items at that edge's elevation.
                List<(Point3D, Point3D, int)> top = new List<(Point3D, Point3D, int)>();
                List<(Point3D, Point3D, int)> bot = new List<(Point3D, Point3D, int)>();
                SolidCalcerBase.CollectBoundaryEdges(i, top, bot, this);
                Point3D top1 = default,
                    top2 = default;
                if (top.Count >= 2)
                {
                    top1 = top[0].Item1;
                    top2 = top[1].Item1;
                    var topSupports = from l in OwnerModel.Model.GetAllItems()
                                      where l is FramePlanItem k && AnnotationToolCommand.AreClose(k.GetStartPoint().Z, top1.Z, 1e-07) && AnnotationToolCommand.AreClose(k.GetEndPoint().Z, top1.Z, 1e-07)
                                      select (l as FramePlanItem, SegmentProfile.ComputeIntersection(top1, top2, (l as FramePlanItem).GetStartPoint(), (l as FramePlanItem).GetEndPoint()))
                                      into plr
                                      where plr.Item2.Item1
                                      orderby plr.Item2.Item2
                                      select plr;
                    var covered = 0.0;
                    foreach (var v in topSupports)
                    {
                        if (Math.Abs(covered - v.Item2.Item2) < 1e-05)
                        {
                            covered = v.Item2.Item3;
                        }
                        else
                        {
                            linked = false;
                            break;
                        }
                    }
                    if (Math.Abs(covered - 1) > 1e-05)
                    {
                        linked = false;
                    }
                    if (topSupports.Any())
                    {
                        linked = true;
                    }

                    if (linked)
                    {
                        double length = top2.DistanceTo(top1);
                        double total = (from d in topSupports select (Clamp(d.Item2.Item3) - Clamp(d.Item2.Item2)) * length).Sum();
                        // Only interior indices store sloped-edge supports; the caps at -1 and at
                        // the last point get nothing here.
                        if (i != -1 && i != points.Count - 1)
                        {
                            RightSpans[i] = new List<(FramePlanItem, double, double, double)>(from k in topSupports select (k.Item1, Clamp(k.Item2.Item4), Clamp(k.Item2.Item5), total));
                        }
                    }
                }
                if (bot.Count >= 2)
                {
                    var bot1 = bot[0].Item1;
                    var bot2 = bot[1].Item1;
                    var bottomSupports = from l in OwnerModel.Model.GetAllItems()
                                         where l is FramePlanItem k && AnnotationToolCommand.AreClose((l as FramePlanItem).GetStartPoint().Z, bot1.Z, 1e-07) && AnnotationToolCommand.AreClose((l as FramePlanItem).GetEndPoint().Z, bot1.Z, 1e-07)
                                         select (l as FramePlanItem, SegmentProfile.ComputeIntersection(bot1, bot2, (l as FramePlanItem).GetStartPoint(), (l as FramePlanItem).GetEndPoint()))
                                         into plr
                                         where plr.Item2.Item1
                                         orderby plr.Item2.Item2
                                         select plr;
                    var covered = 0.0;
                    foreach (var c in bottomSupports)
                    {
                        if (Math.Abs(covered - c.Item2.Item2) < 1e-05)
                        {
                            covered = c.Item2.Item3;
                        }
                        else
                        {
                            linked = false;
                            break;
                        }
                    }
                    if (Math.Abs(covered - 1) > 1e-05)
                    {
                        linked = false;
                    }
                    if (bottomSupports.Any())
                    {
                        linked = true;
                    }
                    if (linked)
                    {
                        var length = bot2.DistanceTo(bot1);
                        var total = (from j in bottomSupports select (Clamp(j.Item2.Item3) - Clamp(j.Item2.Item2)) * length).Sum();
                        if (i != -1 && i != points.Count - 1)
                        {
                            LeftSpans[i + 1] = new List<(FramePlanItem, double, double, double)>(from k in bottomSupports select (k.Item1, Clamp(k.Item2.Item4), Clamp(k.Item2.Item5), total));
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Limits a parameter to [0,1]; for example, -0.5 becomes 0 and 2 becomes 1.
    /// </summary>
    private double Clamp(double value)
    {
        if (value < 0)
        {
            return 0;
        }
        if (value > 1)
        {
            return 1;
        }
        return value;
    }
    /// <summary>
    /// Walks Profile and treats every row whose base point equals the base of the first row of some
    /// point index as a boundary. The rows between two boundaries form quads whose areas are split
    /// between the point where the run started and the point where it ended.
    /// </summary>
    internal void ComputeAreas()
    {
        RightArea = new double[points.Count];
        LeftArea = new double[points.Count];
        RightWeight = new double[points.Count];
        LeftWeight = new double[points.Count];
        RightAngle = new double[points.Count];
        LeftAngle = new double[points.Count];
        int startRow = -1;
        int startPoint = -1;
        int endRow = -1;
        int endPoint = -1;
        for (int i = 0; i < Profile.Count; i++)
        {
            // The break after a match means each row binds to the lowest point index whose first
            // row has the same base point.
            for (int n = 0; n < points.Count; n++)
            {
                var pointStart = (from jl in Profile where jl.Item3 == n select jl).FirstOrDefault().Item1;
                if (IsSamePoint(Profile[i].Item1, pointStart))
                {
                    // The first boundary only opens a run.
                    if (startRow == -1)
                    {
                        startRow = i;
                        startPoint = n;
                        break;
                    }
                    endRow = i;
                    endPoint = n;
                    var angle = 0.0;
                    var startCorner = (from j in Profile where j.Item3 == startPoint select j).FirstOrDefault().Item1;
                    var endCorner = (from j in Profile where j.Item3 == endPoint select j).FirstOrDefault().Item1;
                    for (int m = startRow; m < endRow; m++)
                    {
                        // The quad is base m, base m+1, offset m+1, offset m, and its plan area
                        // uses the trapezoid (shoelace) sum. Example: (0,0),(4,0),(4,2),(0,2) sums
                        // to -8, giving an area of 8.
                        var quad = new List<Point3D> { Profile[m].Item1, Profile[m + 1].Item1, Profile[m + 1].Item2, Profile[m].Item2 };
                        var area = 0.0;
                        for (int k = 0; k < 3; k++)
                        {
                            area += (quad[k + 1].X - quad[k].X) * (quad[k + 1].Y + quad[k].Y) / 2;
                        }
                        area += (quad[0].X - quad[3].X) * (quad[0].Y + quad[3].Y) / 2;
                        area = Math.Abs(area);
                        // The slope is the absolute atan2 of the height change over the plan
                        // distance between the two base points. Values under 0.01 radians count as
                        // flat. angle keeps its last value across quads in a run.
                        if (Profile[m].Item1.Z != Profile[m + 1].Item1.Z)
                        {
                            angle = Math.Atan2(Profile[m].Item1.Z - Profile[m + 1].Item1.Z, Math.Sqrt(Math.Pow(Profile[m].Item1.X - Profile[m + 1].Item1.X, 2) + Math.Pow(Profile[m].Item1.Y - Profile[m + 1].Item1.Y, 2)));
                        }
                        angle = Math.Abs(angle);
                        if (angle < 0.01)
                        {
                            angle = 0;
                        }
                        // Both run ends are dropped to plan, so span is their horizontal distance.
                        var startPlan = new Point3D(startCorner.X, startCorner.Y);
                        var endPlan = new Point3D(endCorner.X, endCorner.Y);
                        var span = startPlan.DistanceTo(endPlan);
                        var outerStart = new Point3D(Profile[m].Item2.X, Profile[m].Item2.Y);
                        var outerEnd = new Point3D(Profile[m + 1].Item2.X, Profile[m + 1].Item2.Y);
                        var projected = new Point3D(
                            (outerStart.X + outerEnd.X) / 2,
                            (outerStart.Y + outerEnd.Y) / 2,
                            (outerStart.Z + outerEnd.Z) / 2)
                            .ProjectTo(new Segment3D(startPlan, endPlan));
                        // The quad's share follows where the midpoint of its offset edge projects
                        // onto the run. Example: span 10 with the projection 3 from the start
                        // gives distance 7, so the start point gets 0.7 of the area and the end
                        // point 0.3.
                        var distance = endPlan.DistanceTo(projected);
                        // Flat quads add to the Area arrays, with a 50/50 split when the run has
                        // no plan length. Sloped quads add to Weight, and are dropped when the
                        // span is that short.
                        if (Profile[m].Item1.Z == Profile[m + 1].Item1.Z)
                        {
                            if (span > 1e-05)
                            {
                                LeftArea[startPoint] += area * distance / span;
                                RightArea[endPoint] += area * (span - distance) / span;
                            }
                            else
                            {
                                LeftArea[startPoint] += area * 0.5;
                                RightArea[endPoint] += area * 0.5;
                            }
                        }
                        else if (span > 1e-05)
                        {
                            LeftWeight[startPoint] += area * distance / span;
                            RightWeight[endPoint] += area * (span - distance) / span;
                        }
                    }
                    LeftAngle[startPoint] = angle;
                    RightAngle[endPoint] = angle;

                    // The row that closed this run opens the next one.
                    startRow = i;
                    startPoint = n;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// For each point, passes its shares to the supports found by ComputeLinks. Note the crossing:
    /// RightArea/RightWeight feed the top values sent to LeftSpans, and LeftArea/LeftWeight feed
    /// the bottom values sent to RightSpans.
    /// </summary>
    internal void DistributeResults()
    {
        for (int i = 0; i < points.Count; i++)
        {
            double unassignedArea, unassignedWeight = 0, unassignedSloped = 0, topWeight, bottomWeight;
            double topArea = RightArea[i];
            double bottomArea = LeftArea[i];
            topWeight = RightWeight[i];
            bottomWeight = LeftWeight[i];
            // The sloped value divides the weight by the cosine of the slope. Example: a weight of
            // 10 at 0.5 radians gives about 11.39.
            double topSloped = topWeight / Math.Cos(RightAngle[i]);
            double bottomSloped = bottomWeight / Math.Cos(LeftAngle[i]);
            unassignedArea = 0;
            unassignedWeight = 0;
            unassignedSloped = 0;
            // A side with no supports gives up its area, weight and sloped value to the unassigned
            // totals.
            if (RightSpans[i] == null || RightSpans[i].Count == 0)
            {
                unassignedArea += bottomArea;
                bottomArea = 0;
                unassignedWeight += bottomWeight;
                unassignedSloped += bottomSloped;
                bottomSloped = 0;
                bottomWeight = 0;
            }
            if (LeftSpans[i] == null || LeftSpans[i].Count == 0)
            {
                unassignedArea += topArea;
                topArea = 0;
                unassignedWeight += topWeight;
                unassignedSloped += topSloped;
                topWeight = 0;
                topSloped = 0;
            }
            // Unassigned load moves to the bottom side when it has supports, and otherwise to the
            // top side. Only a point with no supports on either side keeps it.
            if (unassignedArea > 0 || unassignedWeight > 0)
            {
                if (RightSpans[i] != null && RightSpans[i].Count > 0)
                {
                    bottomArea += unassignedArea;
                    unassignedArea = 0;
                    bottomWeight += unassignedWeight;
                    bottomSloped += unassignedSloped;
                    unassignedWeight = 0;
                    unassignedSloped = 0;
                }
                else if (LeftSpans[i] != null && LeftSpans[i].Count > 0)
                {
                    topArea += unassignedArea;
                    unassignedArea = 0;
                    topWeight += unassignedWeight;
                    topSloped += unassignedSloped;
                    unassignedWeight = 0;
                    unassignedSloped = 0;
                }
            }

            if (unassignedArea > 0 || unassignedWeight > 0)
            {
                // Leftover load is queued on the model at the point's position.
                GetOwnerModel().Model.ugn.Add((new Bucket(points[i].Position), this, unassignedArea, unassignedWeight, unassignedSloped));
            }
            if (topArea > 0 || topWeight > 0)
            {
                // Every support in the list receives the full area and weight, together with its
                // own parameters and the shared total.
                foreach ((FramePlanItem, double, double, double) sk in LeftSpans[i])
                {
                    sk.Item1.PendingLoads.Add((this, topArea, topWeight, sk.Item2, sk.Item3, sk.Item4, topSloped));
                }
            }
            if (bottomArea > 0 || bottomWeight > 0)
            {
                foreach ((FramePlanItem, double, double, double) sl in RightSpans[i])
                {
                    sl.Item1.PendingLoads.Add((this, bottomArea, bottomWeight, sl.Item2, sl.Item3, sl.Item4, bottomSloped));
                }
            }
        }
    }
    /// <summary>
    /// Exact coordinate equality with no tolerance. The Profile rows being compared are copied from
    /// the same computed values, so identical values are expected.
    /// </summary>
    internal bool IsSamePoint(Point3D first, Point3D second)
    {
        return first.X == second.X && first.Y == second.Y && first.Z == second.Z;
    }
    /// <summary>
    /// Splits Profile into runs of rows with equal base elevation. Each run of two or more rows
    /// becomes one region, and each change of elevation adds a two-row region bridging the last row
    /// of one run and the first row of the next.
    /// </summary>
    internal void BuildRegions()
    {
        ClosedRegions = new List<(Region, Mesh, Point3D[])>();
        OpenRegions = new List<(Region, Mesh, Point3D[])>();
        var group = new List<(Point3D, Point3D, int)>();
        foreach (var row in Profile)
        {
            if (group.Count == 0)
            {
                group.Add(row);
            }
            else if (group.Last().Item1.Z != row.Item1.Z)
            {
                // A run of a single row has no flat area of its own, so only the bridging region
                // is added.
                if (group.Count == 1)
                {
                    group.Add(row);
                    AddRegion(group);
                    group = new List<(Point3D, Point3D, int)>();
                    group.Add(row);
                }
                else
                {
                    AddRegion(group);
                    var last = group.Last();
                    group = new List<(Point3D, Point3D, int)>();
                    group.Add(last);
                    group.Add(row);
                    AddRegion(group);
                    group = new List<(Point3D, Point3D, int)>();
                    group.Add(row);
                }
            }
            else
            {
                group.Add(row);
            }
        }
        // A trailing single row adds no region.
        if (group.Count > 1)
        {
            AddRegion(group);
        }
    }
    /// <summary>
    /// Needs BuildRegions to have run first. Lines and Regions must be non-null, and the model must
    /// hold at least one item, whose elevation is the reference level.
    /// </summary>
    internal void CreateObjects()
    {
        Boundaries = new List<DynamicValue>();
        Vertices = new List<ConnectionNode>();
        foreach (var reg in ClosedRegions)
        {
            DynamicValue boundary = new DynamicValue(GetSource(), this, reg.Item3, false, GetOwnerModel(), StringDecoder.GetString(995006339), this);
            Boundaries.Add(boundary);
            foreach (var pt in reg.Item3)
            {
                ConnectionNode node = new ConnectionNode(GetSource(), this, pt, false, GetOwnerModel(), false);
                Vertices.Add(node);
            }
        }
        foreach (var reg in OpenRegions)
        {
            DynamicValue boundary = new DynamicValue(GetSource(), this, reg.Item3, true, GetOwnerModel(), StringDecoder.GetString(995006378), this);
            Boundaries.Add(boundary);
            foreach (var pt in reg.Item3)
            {
                // Only open-region nodes can be flagged true in the last argument, and only when
                // they sit exactly at the first model item's elevation.
                ConnectionNode node = new ConnectionNode(GetSource(), this, pt, true, GetOwnerModel(), pt.Z == OwnerModel.Model.GetItems().First().GetElevation());
                Vertices.Add(node);
            }
        }
        // Sample points of Lines and Regions that lie at that same elevation add further nodes
        // flagged true.
        foreach (var pt in from pt2 in Lines.SelectMany(b => b.GetSamplePoints()).Concat(Regions.SelectMany(b => b.GetSamplePoints())).ToArray() where pt2.Z == OwnerModel.Model.GetItems().First().GetElevation() select pt2)
        {
            ConnectionNode node = new ConnectionNode(GetSource(), this, pt, false, GetOwnerModel(), true);
            Vertices.Add(node);
        }
    }
    /// <summary>
    /// Builds a closed outline: the base points in row order, then the offset points in reverse
    /// order, then back to the first base point. A point equal to the one just added is skipped,
    /// which collapses the repeated base and offset points of fanned corners.
    /// </summary>
    internal void AddRegion(List<(Point3D, Point3D, int)> rows)
    {
        List<Point3D> outline;
        Point3D previous;
        List<(Point3D, Point3D, int)> reversed = new List<(Point3D, Point3D, int)>(rows);
        reversed.Reverse();
        Mesh mesh;
        outline = new List<Point3D>();
        previous = null;
        foreach (var k in rows)
        {
            if (previous == null || previous.X != k.Item1.X || previous.Y != k.Item1.Y || previous.Z != k.Item1.Z)
            {
                outline.Add(k.Item1);
            }
            previous = k.Item1;
        }
        previous = null;
        foreach (var k in reversed)
        {
            if (previous == null || previous.X != k.Item2.X || previous.Y != k.Item2.Y || previous.Z != k.Item2.Z)
            {
                outline.Add(k.Item2);
            }
            previous = k.Item2;
        }
        // reversed.Last() is rows[0], so this closes the outline on its first base point.
        outline.Add(reversed.Last().Item1);
        {
            // The region is built in plan with every Z set to 0.
            var region = new Region(new LinearPath(new List<Point3D>(outline.Select(a => new Point3D(a.X, a.Y, 0)))));
            mesh = null;
            try
            {
                mesh = region.ConvertToMesh(0.1, Mesh.natureType.MulticolorSmooth);
                // Heights are copied back by vertex index only when the mesh has exactly one
                // vertex per outline point, excluding the closing repeat.
                if (mesh.Vertices.Count() == outline.Count() - 1)
                {
                    for (int p = 0; p < mesh.Vertices.Count(); p++)
                    {
                        mesh.Vertices[p].Z = outline[p].Z;
                    }
                }
            }
            catch { }
            // One distinct height means a flat outline (closed list); more than one means a sloped
            // outline (open list).
            if (outline.Select(a => a.Z).Distinct().Count() == 1)
            {
                ClosedRegions.Add((region, mesh, outline.Take(outline.Count() - 1).ToArray()));
            }
            else
            {
                OpenRegions.Add((region, mesh, outline.Take(outline.Count() - 1).ToArray()));
            }
        }
    }
    /// <summary>
    /// Tests whether segment other lies on the line through lineStart and lineEnd and overlaps it.
    /// It returns (overlaps, parameter range of the overlap along line, parameters of line's ends
    /// along other).
    /// </summary>
    internal static (bool, double, double, double, double) ComputeIntersection(Point3D lineStart, Point3D lineEnd, Point3D otherStart, Point3D otherEnd)
    {
        // Each parameter projects a point onto a segment using the first axis where that segment's
        // extent exceeds 1e-05, taking X, then Y, then Z. Example: line (0,0)-(10,0) and other
        // (2,0)-(6,0) give 0.2 and 0.6 along line, and -0.5 and 2 along other.
        double startParam = 0;
        if (Math.Abs(lineStart.X - lineEnd.X) > 1e-05)
        {
            startParam = -(lineStart.X - otherStart.X) * (lineEnd.X - lineStart.X) / Math.Pow(lineEnd.X - lineStart.X, 2);
        }
        else if (Math.Abs(lineStart.Y - lineEnd.Y) > 1e-05)
        {
            startParam = -(lineStart.Y - otherStart.Y) * (lineEnd.Y - lineStart.Y) / Math.Pow(lineEnd.Y - lineStart.Y, 2);
        }
        else
        {
            startParam = -(lineStart.Z - otherStart.Z) * (lineEnd.Z - lineStart.Z) / Math.Pow(lineEnd.Z - lineStart.Z, 2);
        }
        double endParam = 0;
        if (Math.Abs(lineStart.X - lineEnd.X) > 1e-05)
        {
            endParam = -(lineStart.X - otherEnd.X) * (lineEnd.X - lineStart.X) / Math.Pow(lineEnd.X - lineStart.X, 2);
        }
        else if (Math.Abs(lineStart.Y - lineEnd.Y) > 1e-05)
        {
            endParam = -(lineStart.Y - otherEnd.Y) * (lineEnd.Y - lineStart.Y) / Math.Pow(lineEnd.Y - lineStart.Y, 2);
        }
        else
        {
            endParam = -(lineStart.Z - otherEnd.Z) * (lineEnd.Z - lineStart.Z) / Math.Pow(lineEnd.Z - lineStart.Z, 2);
        }
        double otherStartParam = 0;
        if (Math.Abs(otherStart.X - otherEnd.X) > 1e-05)
        {
            otherStartParam = -(otherStart.X - lineStart.X) * (otherEnd.X - otherStart.X) / Math.Pow(otherEnd.X - otherStart.X, 2);
        }
        else if (Math.Abs(otherStart.Y - otherEnd.Y) > 1e-05)
        {
            otherStartParam = -(otherStart.Y - lineStart.Y) * (otherEnd.Y - otherStart.Y) / Math.Pow(otherEnd.Y - otherStart.Y, 2);
        }
        else
        {
            otherStartParam = -(otherStart.Z - lineStart.Z) * (otherEnd.Z - otherStart.Z) / Math.Pow(otherEnd.Z - otherStart.Z, 2);
        }
        double otherEndParam = 0;
        if (Math.Abs(otherStart.X - otherEnd.X) > 1e-05)
        {
            otherEndParam = -(otherStart.X - lineEnd.X) * (otherEnd.X - otherStart.X) / Math.Pow(otherEnd.X - otherStart.X, 2);
        }
        else if (Math.Abs(otherStart.Y - otherEnd.Y) > 1e-05)
        {
            otherEndParam = -(otherStart.Y - lineEnd.Y) * (otherEnd.Y - otherStart.Y) / Math.Pow(otherEnd.Y - otherStart.Y, 2);
        }
        else
        {
            otherEndParam = -(otherStart.Z - lineEnd.Z) * (otherEnd.Z - otherStart.Z) / Math.Pow(otherEnd.Z - otherStart.Z, 2);
        }
        // The gaps are the distances from other's ends to the points at those parameters on line.
        // Either gap above 1e-05 means other is not on line.
        double startGap = Math.Sqrt(Math.Pow(lineStart.X - otherStart.X + (lineEnd.X - lineStart.X) * startParam, 2) + Math.Pow(lineStart.Y - otherStart.Y + (lineEnd.Y - lineStart.Y) * startParam, 2) + Math.Pow(lineStart.Z - otherStart.Z + (lineEnd.Z - lineStart.Z) * startParam, 2));
        double endGap = Math.Sqrt(Math.Pow(lineStart.X - otherEnd.X + (lineEnd.X - lineStart.X) * endParam, 2) + Math.Pow(lineStart.Y - otherEnd.Y + (lineEnd.Y - lineStart.Y) * endParam, 2) + Math.Pow(lineStart.Z - otherEnd.Z + (lineEnd.Z - lineStart.Z) * endParam, 2));
        if (startGap > 1e-05 || endGap > 1e-05)
            return (false, 0, 0, 0, 0);
        // Both ends at or before line's start, or both at or after its end, means the segments at
        // most touch, which counts as no overlap.
        if (startParam < 1e-05 && endParam < 1e-05)
            return (false, 0, 0, 0, 0);
        if (startParam > 1 - 1e-05 && endParam > 1 - 1e-05)
            return (false, 0, 0, 0, 0);
        // Each pair is put in ascending order so callers get start ≤ end whatever the directions
        // of the two segments.
        if (startParam > endParam)
        {
            var swap = startParam;
            startParam = endParam;
            endParam = swap;
        }
        if (otherStartParam > otherEndParam)
        {
            var swap = otherStartParam;
            otherStartParam = otherEndParam;
            otherEndParam = swap;
        }
        // Only the line parameters near 0 or 1 are snapped here. Other values outside [0,1] are
        // left for the caller's Clamp.
        if (startParam < 1e-05)
        {
            startParam = 0;
        }
        if (startParam > 1 - 1e-05)
        {
            startParam = 1;
        }
        if (endParam < 1e-05)
        {
            endParam = 0;
        }
        if (endParam > 1 - 1e-05)
        {
            endParam = 1;
        }
        return (true, startParam, endParam, otherStartParam, otherEndParam);
    }
    /// <summary>
    /// Calls UpdateSegment on every end handle that has a rule, using the same position index as
    /// the constructor's CollectEdges loop.
    /// </summary>
    internal void Refresh(bool enabled)
    {
        var index = 0;
        {
            foreach (var target in ((ConstraintKind)(object)PrimaryKey).GetEndHandles())
            {
                if (target.RuleSlot.GetRule() != null)
                {
                    target.RuleSlot.GetRule().UpdateSegment(index, this, enabled);
                }
                index += 1;
            }
        }
    }
}
