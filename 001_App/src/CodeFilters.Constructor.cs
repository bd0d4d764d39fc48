/*
 * Builds the whole export model of a building in one constructor pass. It turns the frames of the
 * builder into story loops, registers every member point on a loop and labels it, then derives
 * numbered connectors, paths and joints, and from the connection rules derives section cells,
 * command groups, links, contour assignments, materials and per-story section layouts. Each stage
 * reads what earlier stages filled in: Loops and VertexLookup feed every later lookup,
 * shellItemsByKey feeds Links, pointItemsByKeyAndIndex feeds Contours, Joints feeds Materials and
 * Cells feeds Links, so the stages must run in this order. One CodeMatchers instance holds the
 * running name counters shared by all stages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using Dialogs;

internal sealed partial class CodeFilters
{
    /// <summary>
    /// Stays empty unless the layout's label flag is set during construction; its value is passed
    /// as the Note entry to the stores built for areas and request handlers.
    /// </summary>
    internal string ExportLabel = string.Empty;

    /// <summary>
    /// Builds every collection from builder in a fixed order. includeDetails turns on sheet, region
    /// and hatch handling. cellsOnly stops after Cells. A null sizes becomes a unit catalog.
    /// usePenSets false replaces the four pen sets with empty records and changes how placement
    /// angles are written. arcValue is copied onto every per-story section and its export stores.
    /// </summary>
    internal CodeFilters(RegionBuilder2 builder, BuildingDB.DB.EtabsVersion etabsVersion, string defaultName, bool includeDetails, bool cellsOnly = false, SizeCatalog sizes = null, bool usePenSets = true, ArcSegmentValue arcValue = null)
    {
        // The context ties the builder, the version and this instance together; codes reaches them
        // through Scope, and the filter helpers below reach codes through their Context or Scope
        // fields.
        ExportContext context = new ExportContext();
        context.Options = builder;
        context.Version = etabsVersion;
        context.Owner = this;
        // codes holds the counters that number connectors, paths and joints, plus the matchers
        // that test whether a candidate name is already taken.
        CodeMatchers codes = new CodeMatchers();
        codes.Scope = context;
        version = codes.Scope.Version;
        Surface = codes.Scope.Options;
        Placement = codes.Scope.Options.GetSource();
        Attributes = codes.Scope.Options.GetSource2();
        // When no catalog is given, a catalog built with 1 and 1 and two nulls is used; it is also
        // placed in the export stores of every section layout under LayerKey.
        if (sizes == null)
        {
            sizes = new SizeCatalog(1d, 1d, null, null);
        }
        Project = sizes;

        // Only contours that are not plain receive this grid sheet; plain ones get null.
        GridSheet gridSheet = builder.ApplyConversions(Placement, new QueryKey[] { AnnotationToolCommand.GridNode });
        CalcerRecord defaultPens = builder.ApplyConversions(builder.GetSource().GetPenSet(), new QueryKey[] { ContextKey.PenSetA });
        CalcerRecord plainGroupPens = builder.ApplyConversions(builder.GetSource().GetPenSet(), new QueryKey[] { ContextKey.PenSetB });
        CalcerRecord bracedGroupPens = builder.ApplyConversions(builder.GetSource().GetPenSet(), new QueryKey[] { ContextKey.PenSetC });
        CalcerRecord linkPens = builder.ApplyConversions(builder.GetSource().GetPenSet(), new QueryKey[] { ContextKey.PenSetD });
        // With pen sets off, all four records are replaced by records built from the default flag,
        // and later placement angles get an extra 90 degrees.
        if (!usePenSets)
        {
            defaultPens = new CalcerRecord(default(NodeFlag));
            plainGroupPens = new CalcerRecord(default(NodeFlag));
            bracedGroupPens = new CalcerRecord(default(NodeFlag));
            linkPens = new CalcerRecord(default(NodeFlag));
        }
        EntityState layoutState = builder.ApplyConversions(builder.GetSource().GetLayout(), new QueryKey[] { ArgumentFlags.StateKey });
        _ = layoutState.Status;

        // story levels
        Loops = new List<Curve>();
        // The sentinels make the first sample point win both comparisons. If no frame has any
        // point, top and bottom are still set from the frame elevations below, because MinValue is
        // below and MaxValue above any elevation.
        double top = double.MinValue;
        double bottom = double.MaxValue;
        // Scans the Z of every sample point of every element in every frame to find the vertical
        // extent of the model.
        foreach (FrameAnalysis frame in builder.GetItems())
        {
            foreach (StructuralMember member in frame.GetAllElements())
            {
                foreach (Point3D point in member.GetSamplePoints())
                {
                    if (point.Z < bottom)
                    {
                        bottom = point.Z;
                    }
                    if (point.Z > top)
                    {
                        top = point.Z;
                    }
                }
            }
        }
        // An empty item list makes First and Last throw here, so construction needs at least one
        // frame.
        double lowestElevation = builder.GetItems().OrderBy(item => item.Ordinal).First().GetElevation();
        double highestElevation = builder.GetItems().OrderBy(DelegateCache.Instance.MeasureMass).Last().GetElevation();
        // The extent is widened so it always covers the lowest-ordinal frame's elevation and the
        // elevation of the last frame in the MeasureMass order; for example, points from 0.2 to
        // 5.8 with elevations 0 and 6 give bottom 0 and top 6.
        if (top < highestElevation)
        {
            top = highestElevation;
        }
        if (bottom > lowestElevation)
        {
            bottom = lowestElevation;
        }
        double storyElevation = 0d;
        double lastElevation = 0d;
        Curve previousCurve = null;
        double storyHeight = 0d;
        // Frames are walked in ascending Ordinal, so Loops ends up in ordinal order and each Curve
        // gets the one built before it as its previous curve.
        foreach (FrameAnalysis frame in builder.GetItems().OrderBy(item => item.Ordinal))
        {
            // A frame without a Child takes the top of the extent. Its height runs from the last
            // recorded elevation, and lastElevation is not moved. Because this test comes first, a
            // frame with neither Child nor Neighbor is also treated as the top.
            if (frame.Child == null)
            {
                storyElevation = top;
                storyHeight = storyElevation - lastElevation;
            }
            else if (frame.Neighbor == null)
            {
                // A frame without a Neighbor is the base. It sits at the bottom of the extent with
                // zero height and becomes the reference for the next story's height.
                storyElevation = bottom;
                storyHeight = 0d;
                lastElevation = storyElevation;
            }
            else
            {
                // Middle stories use their own elevation. Example: base at -0.5, frames at 3.0,
                // then a top of 6.2 give heights 0, 3.5 and 3.2.
                storyElevation = frame.GetElevation();
                storyHeight = storyElevation - lastElevation;
                lastElevation = storyElevation;
            }
            // Each curve records ordinal, label, height, frame and elevation and links back to the
            // previous curve, forming a chain from base to top.
            previousCurve = new Curve(frame.Ordinal, frame.GetSpecLabel(), storyHeight, frame, storyElevation, previousCurve);
            Loops.Add(previousCurve);
        }

        // points per story
        Vertices = new List<LabelPosition>();
        VertexLookup = new Dictionary<object, LabelPosition>();
        // Each hatch entry's point goes to the lowest-index loop that ElevationFilter.AboveBase
        // accepts. If no loop accepts it, First throws and construction stops.
        foreach (var entry in builder.HatchEntries)
        {
            ElevationFilter elevationFilter = new ElevationFilter();
            elevationFilter.Range = entry;
            Loops.OrderBy(loop => loop.GetIndex()).Where(elevationFilter.AboveBase).First().Register(elevationFilter.Range.Item2.Point);
        }
        foreach (FrameAnalysis frame in builder.GetItems())
        {
            foreach (ConnectionNode fragment in frame.GetFragments())
            {
                HeightFilter heightFilter = new HeightFilter();
                heightFilter.Section = fragment;
                // Every connection fragment of each frame is registered on the first loop, in
                // CurveIndexOf order, that HeightFilter accepts.
                Loops.OrderBy(DelegateCache.Instance.CurveIndexOf).Where(heightFilter.AboveHeight).First().Register(heightFilter.Section);
            }
            // Spline-type members are cast to SegmentProfile so that each of their vertices, not
            // only their sample points, gets a story label.
            foreach (StructuralMember member in frame.GetElements().Where(DelegateCache.Instance.IsSplineType))
            {
                foreach (ConnectionNode vertex in ((SegmentProfile)member).Vertices)
                {
                    HeightCheck heightCheck = new HeightCheck();
                    heightCheck.Section = vertex;
                    Loops.OrderBy(DelegateCache.Instance.CurveRankOf).Where(heightCheck.AboveHeight).First().Register(heightCheck.Section);
                }
            }
            // Every member that is not a dimension contributes points. By default these are its
            // sample points; the detail branches below substitute other point sets.
            foreach (StructuralMember member in frame.GetElements().Where(DelegateCache.Instance.IsNotDimensionType))
            {
                IEnumerable<Point3D> points = member.GetSamplePoints();
                if (includeDetails)
                {
                    RegionProfile region = member as RegionProfile;
                    if (region != null)
                    {
                        // When the builder is locked, a region with no category, or whose category
                        // text equals the secondary area name, is left out and registers no points
                        // at all.
                        if (builder.isLocked && (region.GetCategory() == null || region.GetCategory().ToText() == StringDecoder.GetString(994825215)))
                        {
                            continue;
                        }
                        // With details on, regions register their projected points instead of
                        // sample points.
                        points = region.GetProjectedPoints();
                    }
                }
                if (includeDetails)
                {
                    HatchFill hatch = member as HatchFill;
                    if (hatch != null)
                    {
                        // Hatches register their boundary points instead of sample points; a
                        // member that is neither region nor hatch keeps its sample points.
                        points = hatch.GetBoundaryPoints();
                    }
                }
                foreach (Point3D point in points)
                {
                    MinHeightFilter minHeightFilter = new MinHeightFilter();
                    minHeightFilter.MinHeight = point;
                    // Each point goes to the first loop, in CurveSlotOf order, that accepts it
                    // under MinHeightFilter; a point accepted by no loop makes First throw.
                    Loops.OrderBy(DelegateCache.Instance.CurveSlotOf).Where(minHeightFilter.IsAboveMinHeight).First().Register(minHeightFilter.MinHeight);
                }
            }
        }
        // The label counter is passed by ref, so numbering keeps going from one loop to the next
        // and each LabelPosition in Vertices gets an index that is unique across all stories.
        int labelIndex = 0;
        foreach (Curve loop in Loops)
        {
            // BuildLabels turns each loop's registered points into LabelPositions and fills both
            // Vertices and VertexLookup; every later lookup by FindKey key depends on this running
            // first.
            loop.BuildLabels(Vertices, VertexLookup, ref labelIndex);
        }

        // connectors
        Connectors = new List<SegmentEntry>();
        // Maps each sheet, lane or contour segment to its connector. A sheet that fits neither
        // naming case below is stored with a null connector.
        shellItemsByKey = new Dictionary<object, SegmentEntry>();
        // The four counters are set once and never reset, so connector numbers keep rising across
        // frames and across the three member kinds that share a counter.
        codes.FirstNumber = 1;
        codes.SecondNumber = 1;
        codes.ThirdNumber = 1;
        codes.FourthNumber = 1;
        foreach (FrameAnalysis frame in builder.GetItems())
        {
            if (includeDetails)
            {
                // Sheet members are handled only with details on, and only when symmetric with a
                // layer.
                foreach (StructuralMember member in frame.GetElements().Where(DelegateCache.Instance.IsSheetType))
                {
                    RowRef row = new RowRef();
                    row.Section = (BoundedGeometryItem)member;
                    EdgeMatcher edge = new EdgeMatcher();
                    if (row.Section.IsSymmetric && row.Section.Layer != null)
                    {
                        bool flipped = false;
                        // Loops is in ascending ordinal order, so First returns the lowest-ordinal
                        // loop that the predicate accepts for each end of the sheet.
                        Curve startCurve = Loops.Where(row.HitsStart).First();
                        Curve endCurve = Loops.Where(row.HitsEnd).First();
                        // Index is the story span of the sheet, measured from the start end's loop
                        // to the end end's loop.
                        edge.Index = endCurve.GetIndex() - startCurve.GetIndex();
                        // The start point's label is put in End and the end point's label in
                        // Start. A point not registered on that loop makes the lookup throw.
                        edge.End = VertexLookup[startCurve.FindKey(row.Section.GetFirstPoint())];
                        edge.Start = VertexLookup[endCurve.FindKey(row.Section.GetSecondPoint())];
                        // A negative span means the end lies on a lower-index loop. The labels are
                        // swapped, the span is negated and flipped is set. Example: start loop 3
                        // and end loop 1 give -2, which becomes 2 with flipped true.
                        if (edge.Index < 0)
                        {
                            flipped = true;
                            LabelPosition swapLabel = edge.End;
                            edge.End = edge.Start;
                            edge.Start = swapLabel;
                            edge.Index = -edge.Index;
                        }
                        // The label used for matching is the first prefix when the layer name
                        // equals the primary area name, and the second prefix when both labels
                        // share X and Y. Otherwise it stays empty.
                        edge.Label = string.Empty;
                        if (row.Section.Layer.GetName() == StringDecoder.GetString(994825198))
                        {
                            edge.Label = StringDecoder.GetString(994804453);
                        }
                        else if (row.Section.Layer == null || edge.End.GetPositionX() == edge.Start.GetPositionX() && edge.End.GetPositionY() == edge.Start.GetPositionY())
                        {
                            edge.Label = StringDecoder.GetString(994833601);
                        }
                        // If edge.MatchesEdge accepts an existing connector, that connector is
                        // reused, so several members can share one connector.
                        SegmentEntry connector = Connectors.Where(edge.MatchesEdge).FirstOrDefault();
                        if (connector == null)
                        {
                            if (row.Section.Layer.GetName() == StringDecoder.GetString(994825198))
                            {
                                // The counter moves up until the matcher accepts no existing
                                // connector, giving the next free number; for example, with
                                // numbers 1 and 2 already taken, it stops at 3.
                                while (Connectors.Where(codes.MatchesFirstNumberA).Any())
                                {
                                    codes.FirstNumber++;
                                }
                                // A sheet connector is built with edge.Start before edge.End,
                                // after any swap above.
                                connector = new SegmentEntry(StringDecoder.GetString(994804453) + codes.FirstNumber.ToString(), StringDecoder.GetString(994800804), edge.Start, edge.End, edge.Index, flipped);
                                Connectors.Add(connector);
                            }
                            else if (edge.End.GetPositionX() == edge.Start.GetPositionX() && edge.End.GetPositionY() == edge.Start.GetPositionY())
                            {
                                while (Connectors.Where(codes.MatchesSecondNumberA).Any())
                                {
                                    codes.SecondNumber++;
                                }
                                connector = new SegmentEntry(StringDecoder.GetString(994833601) + codes.SecondNumber.ToString(), StringDecoder.GetString(995058589), edge.Start, edge.End, edge.Index, flipped);
                                Connectors.Add(connector);
                            }
                        }
                        // The indexer overwrites, so a section seen twice keeps the connector from
                        // its last pass.
                        shellItemsByKey[row.Section] = connector;
                    }
                }
            }
            // Lane members follow the same span, swap and reuse steps as sheets, but have four
            // naming cases and need no layer check.
            foreach (StructuralMember member in frame.GetElements().Where(DelegateCache.Instance.IsLaneType))
            {
                AnchorFilter anchor = new AnchorFilter();
                anchor.Anchor = (FramePlanItem)member;
                KeyMatcher key = new KeyMatcher();
                if (anchor.Anchor.IsSymmetric)
                {
                    bool flipped = false;
                    Curve startCurve = Loops.Where(anchor.MatchesStart).First();
                    Curve endCurve = Loops.Where(anchor.MatchesEnd).First();
                    // SecondRef takes the start point's label and FirstRef the end point's label,
                    // and the pair is swapped when the span is negative.
                    key.Index = endCurve.GetIndex() - startCurve.GetIndex();
                    key.SecondRef = VertexLookup[startCurve.FindKey(anchor.Anchor.GetStartPoint())];
                    key.FirstRef = VertexLookup[endCurve.FindKey(anchor.Anchor.GetEndPoint())];
                    if (key.Index < 0)
                    {
                        flipped = true;
                        LabelPosition swapLabel = key.SecondRef;
                        key.SecondRef = key.FirstRef;
                        key.FirstRef = swapLabel;
                        key.Index = -key.Index;
                    }
                    // Four cases are tried in order: section named after the primary area; both
                    // ends sharing X and Y; both ends at the same Z on the same story (span 0);
                    // anything else.
                    key.Code = string.Empty;
                    if (anchor.Anchor.GetSection().GetName() == StringDecoder.GetString(994825198))
                    {
                        key.Code = StringDecoder.GetString(994804453);
                    }
                    else if (key.SecondRef.GetPositionX() == key.FirstRef.GetPositionX() && key.SecondRef.GetPositionY() == key.FirstRef.GetPositionY())
                    {
                        key.Code = StringDecoder.GetString(994833601);
                    }
                    else if (key.SecondRef.GetPositionZ() == key.FirstRef.GetPositionZ() && key.Index == 0)
                    {
                        key.Code = StringDecoder.GetString(994831812);
                    }
                    else
                    {
                        key.Code = StringDecoder.GetString(994804429);
                    }
                    // An existing connector is reused whenever key.Matches accepts it, so only a
                    // new combination uses up a number.
                    SegmentEntry connector = Connectors.Where(key.Matches).FirstOrDefault();
                    if (connector == null)
                    {
                        if (anchor.Anchor.GetSection().GetName() == StringDecoder.GetString(994825198))
                        {
                            while (Connectors.Where(codes.MatchesFirstNumberB).Any())
                            {
                                codes.FirstNumber++;
                            }
                            // Lane connectors are built with FirstRef before SecondRef.
                            connector = new SegmentEntry(StringDecoder.GetString(994804453) + codes.FirstNumber.ToString(), StringDecoder.GetString(994800804), key.FirstRef, key.SecondRef, key.Index, flipped);
                            Connectors.Add(connector);
                        }
                        else if (key.SecondRef.GetPositionX() == key.FirstRef.GetPositionX() && key.SecondRef.GetPositionY() == key.FirstRef.GetPositionY())
                        {
                            while (Connectors.Where(codes.MatchesSecondNumberB).Any())
                            {
                                codes.SecondNumber++;
                            }
                            connector = new SegmentEntry(StringDecoder.GetString(994833601) + codes.SecondNumber.ToString(), StringDecoder.GetString(995058589), key.FirstRef, key.SecondRef, key.Index, flipped);
                            Connectors.Add(connector);
                        }
                        else if (key.SecondRef.GetPositionZ() == key.FirstRef.GetPositionZ() && key.Index == 0)
                        {
                            // Same-height connectors within one story take the third counter.
                            while (Connectors.Where(codes.MatchesThirdNumberA).Any())
                            {
                                codes.ThirdNumber++;
                            }
                            connector = new SegmentEntry(StringDecoder.GetString(994831812) + codes.ThirdNumber.ToString(), StringDecoder.GetString(995049601), key.FirstRef, key.SecondRef, key.Index, flipped);
                            Connectors.Add(connector);
                        }
                        else
                        {
                            // All remaining lanes, those that slope or cross stories, take the
                            // fourth counter.
                            while (Connectors.Where(codes.MatchesFourthNumberA).Any())
                            {
                                codes.FourthNumber++;
                            }
                            connector = new SegmentEntry(StringDecoder.GetString(994804429) + codes.FourthNumber.ToString(), StringDecoder.GetString(995023296), key.FirstRef, key.SecondRef, key.Index, flipped);
                            Connectors.Add(connector);
                        }
                    }
                    // Lane connectors are keyed by the lane object itself, which the link stage
                    // later reads back.
                    shellItemsByKey[anchor.Anchor] = connector;
                }
            }
            // Only contour members that have at least one contour segment are used; each segment
            // becomes a connector of its own.
            foreach (DynamicValue value in frame.GetElements().Where(element => element is DynamicValue candidate && candidate.ContourSegments.Count > 0))
            {
                foreach (Segment3D segment in value.ContourSegments)
                {
                    SegmentEndFilter ends = new SegmentEndFilter();
                    ends.Segment = segment;
                    DimensionLink link = new DimensionLink();
                    if (value.IsSymmetric)
                    {
                        bool flipped = false;
                        Curve startCurve = Loops.Where(ends.StartsOnCurve).First();
                        Curve endCurve = Loops.Where(ends.EndsOnCurve).First();
                        link.Index = endCurve.GetIndex() - startCurve.GetIndex();
                        link.SecondRef = VertexLookup[startCurve.FindKey(ends.Segment.P0)];
                        link.FirstRef = VertexLookup[endCurve.FindKey(ends.Segment.P1)];
                        if (link.Index < 0)
                        {
                            flipped = true;
                            LabelPosition swapLabel = link.SecondRef;
                            link.SecondRef = link.FirstRef;
                            link.FirstRef = swapLabel;
                            link.Index = -link.Index;
                        }
                        link.Code = string.Empty;
                        // The profile chooses between the naming cases the same way the section
                        // name does for lanes.
                        NamedItem3 profile = value.EvaluateQuery(value.GetPrimaryKey(), new QueryKey[] { IFlaggedElement.ProfileKey });
                        // A contour member without a profile shows a message box and then throws,
                        // which ends construction.
                        if (profile == null)
                        {
                            System.Windows.MessageBox.Show(StringDecoder.GetString(995023316));
                            throw new Exception(StringDecoder.GetString(995022889));
                        }
                        if (profile.GetName() == StringDecoder.GetString(994825198))
                        {
                            link.Code = StringDecoder.GetString(994804453);
                        }
                        else if (link.SecondRef.GetPositionX() == link.FirstRef.GetPositionX() && link.SecondRef.GetPositionY() == link.FirstRef.GetPositionY())
                        {
                            link.Code = StringDecoder.GetString(994833601);
                        }
                        else if (link.SecondRef.GetPositionZ() == link.FirstRef.GetPositionZ() && link.Index == 0)
                        {
                            link.Code = StringDecoder.GetString(994831812);
                        }
                        else
                        {
                            link.Code = StringDecoder.GetString(994804429);
                        }
                        // Matching and numbering below mirror the lane branch, but use the contour
                        // variants of the matchers.
                        SegmentEntry connector = Connectors.Where(link.Matches).FirstOrDefault();
                        if (connector == null)
                        {
                            if (profile.GetName() == StringDecoder.GetString(994825198))
                            {
                                while (Connectors.Where(codes.MatchesFirstNumberD).Any())
                                {
                                    codes.FirstNumber++;
                                }
                                connector = new SegmentEntry(StringDecoder.GetString(994804453) + codes.FirstNumber.ToString(), StringDecoder.GetString(994800804), link.FirstRef, link.SecondRef, link.Index, flipped);
                                Connectors.Add(connector);
                            }
                            else if (link.SecondRef.GetPositionX() == link.FirstRef.GetPositionX() && link.SecondRef.GetPositionY() == link.FirstRef.GetPositionY())
                            {
                                while (Connectors.Where(codes.MatchesSecondNumberC).Any())
                                {
                                    codes.SecondNumber++;
                                }
                                connector = new SegmentEntry(StringDecoder.GetString(994833601) + codes.SecondNumber.ToString(), StringDecoder.GetString(995058589), link.FirstRef, link.SecondRef, link.Index, flipped);
                                Connectors.Add(connector);
                            }
                            else if (link.SecondRef.GetPositionZ() == link.FirstRef.GetPositionZ() && link.Index == 0)
                            {
                                while (Connectors.Where(codes.MatchesThirdNumberB).Any())
                                {
                                    codes.ThirdNumber++;
                                }
                                connector = new SegmentEntry(StringDecoder.GetString(994831812) + codes.ThirdNumber.ToString(), StringDecoder.GetString(995049601), link.FirstRef, link.SecondRef, link.Index, flipped);
                                Connectors.Add(connector);
                            }
                            else
                            {
                                while (Connectors.Where(codes.MatchesFourthNumberB).Any())
                                {
                                    codes.FourthNumber++;
                                }
                                connector = new SegmentEntry(StringDecoder.GetString(994804429) + codes.FourthNumber.ToString(), StringDecoder.GetString(995023296), link.FirstRef, link.SecondRef, link.Index, flipped);
                                Connectors.Add(connector);
                            }
                        }
                        // Contour connectors are keyed by their Segment3D, so the link stage must
                        // look them up with the same segment.
                        shellItemsByKey[ends.Segment] = connector;
                    }
                }
            }
        }

        // paths
        Paths = new List<NamedSeries>();
        // The key is owner, point chain of the series, and slice or hole index, and it maps to the
        // path built for that owner; the contour stage later reads back every key of an owner.
        pointItemsByKeyAndIndex = new Dictionary<(object, PointChain, int), NamedSeries>();
        // The Level counter is shared by three of the path naming cases, so those paths take
        // numbers from one sequence.
        codes.Level = 1;
        codes.Sequence = 1;
        codes.Group = 1;
        foreach (FrameAnalysis frame in builder.GetItems())
        {
            if (includeDetails)
            {
                // Each slice of an active region becomes a path made of the story labels its
                // bounding points fall on.
                foreach (RegionProfile region in frame.GetCurveItems().Where(context.IsActiveItem))
                {
                    foreach (var slice in region.slices)
                    {
                        SectionProfile profile = new SectionProfile();
                        // The corners are mapped to the region's elevation, taken from its first
                        // projected point, before they are looked up.
                        Point3D[] corners = slice.Item3.GetPointsForBb();
                        profile.Elevation = region.GetProjectedPoints().First().Z;
                        List<Point3D> points = new List<Point3D>(corners.Select(profile.ToPoint3D));
                        // The first mapped corner is dropped before lookup.
                        points.RemoveAt(0);
                        var hits = new List<(Curve, LabelPosition)>();
                        foreach (Point3D point in points)
                        {
                            PointHitFilter hitFilter = new PointHitFilter();
                            hitFilter.Point = point;
                            // A point with no loop, or with no label on its loop, makes First or
                            // the lookup throw. The empty catch drops only that point, so hits
                            // holds just the points that were found.
                            try
                            {
                                Curve hitCurve = Loops.Where(hitFilter.HitsPoint).First();
                                LabelPosition label = VertexLookup[hitCurve.FindKey(hitFilter.Point)];
                                hits.Add((hitCurve, label));
                            }
                            catch
                            {
                            }
                        }
                        // Offset is the index of the curve on the last hit in CurveVertexIndexOf
                        // order. If no point was found, Last throws here, because this call is
                        // outside the catch.
                        profile.Offset = hits.OrderBy(DelegateCache.Instance.CurveVertexIndexOf).Last().Item1.GetIndex();
                        // Each hit becomes a label and story number pair through ToPair, and
                        // duplicates are removed.
                        profile.Pairs = new List<(LabelPosition, int)>(hits.Select(profile.ToPair).Distinct());
                        // Flag is true only when the category text equals the primary or the
                        // secondary area name.
                        profile.Flag = false;
                        if (region.GetCategory().ToText() == StringDecoder.GetString(994825198) || region.GetCategory().ToText() == StringDecoder.GetString(994825215))
                        {
                            profile.Flag = true;
                        }
                        // A path already accepted by SequenceMatches is reused instead of being
                        // built again.
                        NamedSeries series = Paths.Where(profile.SequenceMatches).FirstOrDefault();
                        if (series == null)
                        {
                            // sameIndex means all pairs have one story number, and sameHeight
                            // means all labels have one Z; together they mark a flat path inside
                            // one story.
                            bool sameIndex = profile.Pairs.GroupBy(pair => pair.Item2).Count() == 1;
                            bool sameHeight = profile.Pairs.GroupBy(pair => pair.Item1.GetPositionZ()).Count() == 1;
                            // Category is tested first: the primary area name, then the secondary
                            // name, both with the Level counter and one shared prefix but
                            // different kinds; then flat paths with another prefix; everything
                            // else uses the Group counter.
                            if (region.GetCategory().ToText() == StringDecoder.GetString(994825198))
                            {
                                while (Paths.Where(codes.MatchesLevelA).Any())
                                {
                                    codes.Level++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994831489) + codes.Level.ToString(), StringDecoder.GetString(994758586), profile.Flag, profile.Pairs.ToArray());
                                Paths.Add(series);
                            }
                            else if (region.GetCategory().ToText() == StringDecoder.GetString(994825215))
                            {
                                while (Paths.Where(codes.MatchesLevelB).Any())
                                {
                                    codes.Level++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994831489) + codes.Level.ToString(), StringDecoder.GetString(995023740), profile.Flag, profile.Pairs.ToArray());
                                Paths.Add(series);
                            }
                            else if (sameIndex & sameHeight)
                            {
                                while (Paths.Where(codes.MatchesLevelC).Any())
                                {
                                    codes.Level++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994804445) + codes.Level.ToString(), StringDecoder.GetString(995023730), profile.Flag, profile.Pairs.ToArray());
                                Paths.Add(series);
                            }
                            else
                            {
                                while (Paths.Where(codes.MatchesGroupA).Any())
                                {
                                    codes.Group++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994831505) + codes.Group.ToString(), StringDecoder.GetString(995023622), profile.Flag, profile.Pairs.ToArray());
                                Paths.Add(series);
                            }
                        }
                        // Keyed by region, chain and slice number, so each slice of a region keeps
                        // its own path.
                        pointItemsByKeyAndIndex[((object)region, ToPointChain(series), slice.Item1)] = series;
                    }
                }
            }
            if (includeDetails)
            {
                // Holes of symmetric hatches that have a contour are turned into paths in the same
                // way as region slices, but lifted to the hatch's height.
                foreach (HatchFill hatch in frame.GetSolidItems().Where(item => item.IsSymmetric && item.GetContour() != null))
                {
                    foreach (var hole in hatch.HoleRegions)
                    {
                        PlanarPathBuilder path = new PlanarPathBuilder();
                        Point3D[] corners = hole.Item3.GetPointsForBb();
                        path.Height = hatch.GetBoundaryPoints().First().Z;
                        List<Point3D> points = new List<Point3D>(corners.Select(path.Lift));
                        // As with slices, the first lifted corner is dropped before lookup.
                        points.RemoveAt(0);
                        var hits = new List<(Curve, LabelPosition)>();
                        foreach (Point3D point in points)
                        {
                            try
                            {
                                // A point counts as a hit on the first loop whose FindKey returns
                                // a non-null key for it.
                                Curve hitCurve = Loops.Where(candidate => candidate.FindKey(point) != null).First();
                                LabelPosition label = VertexLookup[hitCurve.FindKey(point)];
                                hits.Add((hitCurve, label));
                            }
                            catch
                            {
                            }
                        }
                        // Here Offset is the highest curve index among the hits, because the hits
                        // are ordered by GetIndex and the last one is taken.
                        path.Offset = hits.OrderBy(hit => hit.Item1.GetIndex()).Last().Item1.GetIndex();
                        path.Entries = new List<(LabelPosition, int)>(hits.Select(path.ToIndexedVertex).Distinct());
                        path.Flag = false;
                        // The flag and the naming cases use the hatch's contour text the way
                        // slices use the region category.
                        if (hatch.GetContour().ToText() == StringDecoder.GetString(994825198) || hatch.GetContour().ToText() == StringDecoder.GetString(994825215))
                        {
                            path.Flag = true;
                        }
                        NamedSeries series = Paths.Where(path.MatchesPath).FirstOrDefault();
                        if (series == null)
                        {
                            bool sameIndex = path.Entries.GroupBy(DelegateCache.Instance.VertexIndexOf).Count() == 1;
                            bool sameHeight = path.Entries.GroupBy(DelegateCache.Instance.VertexHeightOf).Count() == 1;
                            if (hatch.GetContour().ToText() == StringDecoder.GetString(994825198))
                            {
                                while (Paths.Where(codes.MatchesLevelD).Any())
                                {
                                    codes.Level++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994831489) + codes.Level.ToString(), StringDecoder.GetString(994758586), path.Flag, path.Entries.ToArray());
                                Paths.Add(series);
                            }
                            else if (hatch.GetContour().ToText() == StringDecoder.GetString(994825215))
                            {
                                while (Paths.Where(codes.MatchesLevelE).Any())
                                {
                                    codes.Level++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994831489) + codes.Level.ToString(), StringDecoder.GetString(995023740), path.Flag, path.Entries.ToArray());
                                Paths.Add(series);
                            }
                            else if (sameIndex & sameHeight)
                            {
                                while (Paths.Where(codes.MatchesLevelF).Any())
                                {
                                    codes.Level++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994804445) + codes.Level.ToString(), StringDecoder.GetString(995023730), path.Flag, path.Entries.ToArray());
                                Paths.Add(series);
                            }
                            else
                            {
                                while (Paths.Where(codes.MatchesGroupB).Any())
                                {
                                    codes.Group++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994831505) + codes.Group.ToString(), StringDecoder.GetString(995023622), path.Flag, path.Entries.ToArray());
                                Paths.Add(series);
                            }
                        }
                        // Keyed by hatch, chain and hole index.
                        pointItemsByKeyAndIndex[((object)hatch, ToPointChain(series), hole.Item1)] = series;
                    }
                }
            }
            // Surface values with no joint and an active finish make one path each, built from
            // their whole point list.
            foreach (DynamicValue value in frame.GetSurfaceItems().Where(item => item.Joint == null && item.GetFinish() != null && item.GetFinish().IsActive()))
            {
                ContourLink link = new ContourLink();
                if (value.IsSymmetric)
                {
                    var hits = new List<(Curve, LabelPosition)>();
                    foreach (Point3D point in value.GetPointList())
                    {
                        try
                        {
                            Curve hitCurve = Loops.Where(candidate => candidate.FindKey(point) != null).First();
                            LabelPosition label = VertexLookup[hitCurve.FindKey(point)];
                            hits.Add((hitCurve, label));
                        }
                        catch
                        {
                        }
                    }
                    // Offset is the highest curve index among the hits; a value with no hit makes
                    // Last throw.
                    link.Offset = hits.OrderBy(hit => hit.Item1.GetIndex()).Last().Item1.GetIndex();
                    link.Entries = new List<(LabelPosition, int)>(hits.Select(link.ToIndexedVertex).Distinct());
                    link.Flag = false;
                    if (value.GetFinish().GetName() == StringDecoder.GetString(994825198) || value.GetFinish().GetName() == StringDecoder.GetString(994825215))
                    {
                        link.Flag = true;
                    }
                    NamedSeries series = Paths.Where(link.MatchesPath).FirstOrDefault();
                    if (series == null)
                    {
                        bool sameIndex = link.Entries.GroupBy(DelegateCache.Instance.VertexIndexOfB).Count() == 1;
                        bool sameHeight = link.Entries.GroupBy(entry => entry.Item1.GetPositionZ()).Count() == 1;
                        // The XY centroids are sorted by Item1 and then by the CentroidYOfC key.
                        // LINQ's OrderBy is stable, so the second sort decides the order and ties
                        // keep the Item1 order.
                        List<(double, double)> centroids = new List<(double, double)>(link.Entries.GroupBy(DelegateCache.Instance.VertexXYC).Select(DelegateCache.Instance.CentroidOfGroupC).Distinct().OrderBy(centroid => centroid.Item1).OrderBy(DelegateCache.Instance.CentroidYOfC));
                        bool straight = true;
                        // The path counts as straight when every later centroid lies at the same
                        // bearing from centroid 0 as centroid 1, within 1e-10 radians. Indexing
                        // centroid 1 needs at least two distinct centroids; with fewer, it throws.
                        double firstAngle = Math.Atan2(centroids[1].Item2 - centroids[0].Item2, centroids[1].Item1 - centroids[0].Item1);
                        for (int index = 2; index < centroids.Count; index++)
                        {
                            double nextAngle = Math.Atan2(centroids[index].Item2 - centroids[0].Item2, centroids[index].Item1 - centroids[0].Item1);
                            if (Math.Abs(firstAngle - nextAngle) > 1e-10)
                            {
                                straight = false;
                                break;
                            }
                        }
                        // For surfaces, IsConnected also sends a value to the secondary-name case,
                        // and the flat and straight cases apply only to values that are not
                        // connected.
                        if (value.GetFinish().GetName() == StringDecoder.GetString(994825198))
                        {
                            while (Paths.Where(codes.MatchesLevelG).Any())
                            {
                                codes.Level++;
                            }
                            series = new NamedSeries(StringDecoder.GetString(994831489) + codes.Level.ToString(), StringDecoder.GetString(994758586), link.Flag, link.Entries.ToArray());
                            Paths.Add(series);
                        }
                        else if (value.GetFinish().GetName() == StringDecoder.GetString(994825215) || value.IsConnected)
                        {
                            while (Paths.Where(codes.MatchesLevelH).Any())
                            {
                                codes.Level++;
                            }
                            series = new NamedSeries(StringDecoder.GetString(994831489) + codes.Level.ToString(), StringDecoder.GetString(995023740), link.Flag, link.Entries.ToArray());
                            Paths.Add(series);
                        }
                        else if (sameIndex & sameHeight && !value.IsConnected)
                        {
                            while (Paths.Where(codes.MatchesLevelI).Any())
                            {
                                codes.Level++;
                            }
                            series = new NamedSeries(StringDecoder.GetString(994804445) + codes.Level.ToString(), StringDecoder.GetString(995023730), link.Flag, link.Entries.ToArray());
                            Paths.Add(series);
                        }
                        else if (straight && !value.IsConnected)
                        {
                            // Straight runs use the Sequence counter and also store their bearing
                            // from SetScale and their ordered centroids from SetPoints.
                            while (Paths.Where(codes.MatchesSequenceA).Any())
                            {
                                codes.Sequence++;
                            }
                            series = new NamedSeries(StringDecoder.GetString(994832893) + codes.Sequence.ToString(), StringDecoder.GetString(995023308), link.Flag, link.Entries.ToArray());
                            series.SetScale(firstAngle);
                            series.SetPoints(centroids);
                            Paths.Add(series);
                        }
                        else
                        {
                            while (Paths.Where(codes.MatchesGroupC).Any())
                            {
                                codes.Group++;
                            }
                            series = new NamedSeries(StringDecoder.GetString(994831505) + codes.Group.ToString(), StringDecoder.GetString(995023622), link.Flag, link.Entries.ToArray());
                            Paths.Add(series);
                        }
                    }
                    // Surface paths always use index 0, as there is only one path per value.
                    pointItemsByKeyAndIndex[((object)value, ToPointChain(series), 0)] = series;
                }
            }
            // Jointed values with an active finish give one path for each of their point loops.
            foreach (DynamicValue value in frame.GetElements().Where(element => element is DynamicValue candidate && candidate.Joint != null && candidate.GetFinish() != null && candidate.GetFinish().IsActive()))
            {
                foreach (List<Point3D> loopPoints in value.Loops)
                {
                    ArcRun run = new ArcRun();
                    if (value.IsSymmetric)
                    {
                        var hits = new List<(Curve, LabelPosition)>();
                        foreach (Point3D point in loopPoints)
                        {
                            try
                            {
                                Curve hitCurve = Loops.Where(candidate => candidate.FindKey(point) != null).First();
                                LabelPosition label = VertexLookup[hitCurve.FindKey(point)];
                                hits.Add((hitCurve, label));
                            }
                            catch
                            {
                            }
                        }
                        run.Offset = hits.OrderBy(hit => hit.Item1.GetIndex()).Last().Item1.GetIndex();
                        run.Entries = new List<(LabelPosition, int)>(hits.Select(run.ToIndexedVertex).Distinct());
                        run.Flag = false;
                        if (value.GetFinish().GetName() == StringDecoder.GetString(994825198) || value.GetFinish().GetName() == StringDecoder.GetString(994825215))
                        {
                            run.Flag = true;
                        }
                        NamedSeries series = Paths.Where(run.MatchesPath).FirstOrDefault();
                        if (series == null)
                        {
                            bool sameIndex = run.Entries.GroupBy(entry => entry.Item2).Count() == 1;
                            bool sameHeight = run.Entries.GroupBy(entry => entry.Item1.GetPositionZ()).Count() == 1;
                            // Here the last sort is on Item2, and that sort is stable. So centroid
                            // 0 has the lowest Y, and among equal Y the lowest CentroidXOfD value.
                            // Every other centroid then lies at a bearing in [0, π) from it, and
                            // collinear centroids share one bearing rather than differing by π.
                            List<(double, double)> centroids = new List<(double, double)>(run.Entries.GroupBy(DelegateCache.Instance.VertexXYD).Select(DelegateCache.Instance.CentroidOfGroupD).Distinct().OrderBy(DelegateCache.Instance.CentroidXOfD).OrderBy(centroid => centroid.Item2));
                            bool straight = true;
                            // Example: centroids (0,0), (1,1), (2,2) give π/4 twice and count as
                            // straight; (0,0), (1,1), (2,3) give π/4 and about 0.98 and do not.
                            double firstAngle = Math.Atan2(centroids[1].Item2 - centroids[0].Item2, centroids[1].Item1 - centroids[0].Item1);
                            for (int index = 2; index < centroids.Count; index++)
                            {
                                double nextAngle = Math.Atan2(centroids[index].Item2 - centroids[0].Item2, centroids[index].Item1 - centroids[0].Item1);
                                if (Math.Abs(firstAngle - nextAngle) > 1e-10)
                                {
                                    straight = false;
                                    break;
                                }
                            }
                            if (value.GetFinish().GetName() == StringDecoder.GetString(994825198))
                            {
                                while (Paths.Where(codes.MatchesLevelJ).Any())
                                {
                                    codes.Level++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994831489) + codes.Level.ToString(), StringDecoder.GetString(994758586), run.Flag, run.Entries.ToArray());
                                Paths.Add(series);
                            }
                            else if (value.GetFinish().GetName() == StringDecoder.GetString(994825215))
                            {
                                while (Paths.Where(codes.MatchesLevelK).Any())
                                {
                                    codes.Level++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994831489) + codes.Level.ToString(), StringDecoder.GetString(995023740), run.Flag, run.Entries.ToArray());
                                Paths.Add(series);
                            }
                            else if (sameIndex & sameHeight)
                            {
                                while (Paths.Where(codes.MatchesLevelL).Any())
                                {
                                    codes.Level++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994804445) + codes.Level.ToString(), StringDecoder.GetString(995023730), run.Flag, run.Entries.ToArray());
                                Paths.Add(series);
                            }
                            else if (straight)
                            {
                                while (Paths.Where(codes.MatchesSequenceB).Any())
                                {
                                    codes.Sequence++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994832893) + codes.Sequence.ToString(), StringDecoder.GetString(995023308), run.Flag, run.Entries.ToArray());
                                series.SetScale(firstAngle);
                                series.SetPoints(centroids);
                                Paths.Add(series);
                            }
                            else
                            {
                                while (Paths.Where(codes.MatchesGroupD).Any())
                                {
                                    codes.Group++;
                                }
                                series = new NamedSeries(StringDecoder.GetString(994831505) + codes.Group.ToString(), StringDecoder.GetString(995023622), run.Flag, run.Entries.ToArray());
                                Paths.Add(series);
                            }
                        }
                        // Keyed by the loop's point list itself, so the contour stage must reach
                        // it through that same list object.
                        pointItemsByKeyAndIndex[((object)loopPoints, ToPointChain(series), 0)] = series;
                    }
                }
            }
        }

        // joints
        Joints = new List<ExtrudedPath>();
        // Serial is the only joint counter, shared by sketch joints and hatch joints.
        codes.Serial = 1;
        foreach (FrameAnalysis frame in builder.GetItems())
        {
            // Only symmetric region-type sketches can become joints, and only when all their
            // points fall within one story.
            foreach (ProfileSketch sketch in frame.GetElements().Where(DelegateCache.Instance.IsRegionType))
            {
                DocumentRef document = new DocumentRef();
                document.Context = codes;
                if (sketch.IsSymmetric)
                {
                    var hits = new List<(Curve, LabelPosition)>();
                    foreach (Point3D point in sketch.GetPoints())
                    {
                        FaceVertex face = new FaceVertex();
                        face.Point = point;
                        try
                        {
                            Curve hitCurve = Loops.Where(face.MatchesPoint).First();
                            LabelPosition label = VertexLookup[hitCurve.FindKey(face.Point)];
                            hits.Add((hitCurve, label));
                        }
                        catch
                        {
                        }
                    }
                    // Offset comes from the curve of the last hit in CurveVertexIndexOfB order; a
                    // sketch with no point found makes Last throw.
                    document.Offset = hits.OrderBy(DelegateCache.Instance.CurveVertexIndexOfB).Last().Item1.GetIndex();
                    List<(LabelPosition, int)> entries = new List<(LabelPosition, int)>(hits.Select(document.ToPair).Distinct());
                    // A sketch whose entries span more than one story number makes no joint, and
                    // so no material later on.
                    bool sameIndex = entries.GroupBy(entry => entry.Item2).Count() == 1;
                    if (sameIndex)
                    {
                        ChainHint hint = new ChainHint();
                        hint.Holder = document;
                        string kind;
                        // Prefix and kind come from the pair strip and origin kind: both default;
                        // strip default with a secondary origin; secondary strip with a default
                        // origin; anything else. The first two pairs share one kind and the last
                        // two share the other.
                        if (sketch.Orientation.Strip == default(StripKind) && sketch.Origin.Kind == default(ElementKind))
                        {
                            hint.Prefix = StringDecoder.GetString(994781261);
                            kind = StringDecoder.GetString(994801481);
                        }
                        else if (sketch.Orientation.Strip == default(StripKind) && sketch.Origin.Kind == ElementKind.Secondary)
                        {
                            hint.Prefix = StringDecoder.GetString(994781627);
                            kind = StringDecoder.GetString(994801481);
                        }
                        else if (sketch.Orientation.Strip == StripKind.Secondary && sketch.Origin.Kind == default(ElementKind))
                        {
                            hint.Prefix = StringDecoder.GetString(995023643);
                            kind = StringDecoder.GetString(994644065);
                        }
                        else
                        {
                            hint.Prefix = StringDecoder.GetString(995023661);
                            kind = StringDecoder.GetString(994644065);
                        }
                        // Serial moves up until no joint matches hint.MatchesLabel, giving a name
                        // no existing joint uses.
                        while (Joints.Where(hint.MatchesLabel).Any())
                        {
                            codes.Serial++;
                        }
                        ExtrudedPath joint = new ExtrudedPath(hint.Prefix + codes.Serial.ToString(), kind, sketch.Origin.ToString(), sketch, entries.ToArray());
                        Joints.Add(joint);
                    }
                }
            }
            if (includeDetails)
            {
                // With details on, each band of a symmetric hatch may also become a joint, placed
                // at the Z of the hatch's first point.
                foreach (HatchFill hatch in frame.GetSolidItems())
                {
                    SegmentProjector projector = new SegmentProjector();
                    projector.Context = codes;
                    if (hatch.IsSymmetric)
                    {
                        projector.Level = hatch.GetPoints().First().Z;
                        foreach (var band in hatch.Bands)
                        {
                            IndexedVertexMapper mapper = new IndexedVertexMapper();
                            mapper.Converter = projector;
                            var hits = new List<(Curve, LabelPosition)>();
                            // Each band segment is projected to its start point at the hatch
                            // level, and the last segment's end point is added. Example: a band of
                            // 4 segments gives 5 points, closing the run.
                            List<Point3D> points = new List<Point3D>(band.Item2.Select(projector.Project));
                            Point2D last = band.Item2.Last().P1;
                            points.Add(new Point3D(last.X, last.Y, projector.Level));
                            foreach (Point3D point in points)
                            {
                                EdgePoint edgePoint = new EdgePoint();
                                edgePoint.Point = point;
                                try
                                {
                                    Curve hitCurve = Loops.Where(edgePoint.MatchesPoint).First();
                                    LabelPosition label = VertexLookup[hitCurve.FindKey(edgePoint.Point)];
                                    hits.Add((hitCurve, label));
                                }
                                catch
                                {
                                }
                            }
                            // Offset comes from the curve of the last hit in CurveVertexIndexOfC
                            // order; a band with no hit makes Last throw.
                            mapper.Offset = hits.OrderBy(DelegateCache.Instance.CurveVertexIndexOfC).Last().Item1.GetIndex();
                            List<(LabelPosition, int)> entries = new List<(LabelPosition, int)>(hits.Select(mapper.ToIndexedVertex).Distinct());
                            // As with sketches, only a band whose entries share one story number
                            // becomes a joint.
                            bool sameIndex = entries.GroupBy(DelegateCache.Instance.VertexIndexOfC).Count() == 1;
                            if (sameIndex)
                            {
                                NameFilter nameFilter = new NameFilter();
                                nameFilter.Context = mapper;
                                string kind;
                                // Prefix and kind depend only on the hatch layer's kind: default,
                                // secondary, or anything else.
                                if (hatch.Layer.Kind == default(ElementKind))
                                {
                                    nameFilter.Prefix = StringDecoder.GetString(994781261);
                                    kind = StringDecoder.GetString(994801481);
                                }
                                else if (hatch.Layer.Kind == ElementKind.Secondary)
                                {
                                    nameFilter.Prefix = StringDecoder.GetString(994781627);
                                    kind = StringDecoder.GetString(994801481);
                                }
                                else
                                {
                                    nameFilter.Prefix = StringDecoder.GetString(995023661);
                                    kind = StringDecoder.GetString(994644065);
                                }
                                while (Joints.Where(nameFilter.MatchesName).Any())
                                {
                                    codes.Serial++;
                                }
                                // Hatch joints also keep the band segments and the band key, which
                                // the materials stage matches against.
                                ExtrudedPath joint = new ExtrudedPath(nameFilter.Prefix + codes.Serial.ToString(), kind, hatch.Layer.ToString(), hatch, band.Item2, band.Item1, entries.ToArray());
                                Joints.Add(joint);
                            }
                        }
                    }
                }
            }
        }

        // section cells
        currentSpring = new SectionCalcReport(BuildingDB.DB.EtabsVersion.Etabs974, (NamedItem3)null, (OperatorKind)null, (IEnumerable<IEnumerable<(string, object[])>>)null, (IEnumerable<IEnumerable<(string, object[])>>)null, (Dictionary<string, List<Dictionary<string, string>>>)null, (IEnumerable<IEnumerable<(string, object[])>>)null, (IEnumerable<IEnumerable<(string, object[])>>)null, (string)null, string.Empty, 0d, 0d);
        // There is exactly one cell per connection rule, since every branch below adds one.
        Cells = new List<SectionCalcReport>();
        foreach (NamedItem3 rule in builder.GetSource().ConnectionRules)
        {
            // Each rule is read through a data source that pairs it with a store holding the
            // requested version.
            KeyedValueStore store = new KeyedValueStore(new (QueryKey, object)[] { (CalcerBase.Version2, (object)etabsVersion) });
            EmptyDataSource args = new EmptyDataSource(new ICalcerHost[] { rule, store });
            OperatorKind operatorKind = builder.ApplyConversions(args, new QueryKey[] { NamedItem3.CalcValueKey });
            IEnumerable<IEnumerable<(string, object[])>> tableA = builder.ApplyConversions(args, new QueryKey[] { NamedItem3.Caption });
            IEnumerable<IEnumerable<(string, object[])>> tableB = builder.ApplyConversions(args, new QueryKey[] { NamedItem3.Unit });
            IEnumerable<IEnumerable<(string, object[])>> tableC = builder.ApplyConversions(args, new QueryKey[] { NamedItem3.GroupedNotes });
            IEnumerable<IEnumerable<(string, object[])>> tableD = builder.ApplyConversions(args, new QueryKey[] { NamedItem3.AnchorageLength });
            bool active = builder.ApplyConversions(args, new QueryKey[] { NamedItem3.ActiveKey });
            // The ductility class of the rule: ForceSummary (its ItemKind2) under ForceSummaryKey, read beside the moment and drift
            // summaries of the same rule; SectionCalcReport takes that ItemKind2.
            ForceSummary support = builder.ApplyConversions(args, new QueryKey[] { NamedItem3.ForceSummaryKey });
            // Moment and drift summaries are read only when the rule holds that key; otherwise
            // default-built summaries are used.
            MomentSummary shape = rule.IsValid(NamedItem3.MomentSummaryKey) ? builder.ApplyConversions(args, new QueryKey[] { NamedItem3.MomentSummaryKey }) : new MomentSummary(default(SectionShape));
            DriftSummary design = rule.IsValid(NamedItem3.DriftSummaryKey) ? builder.ApplyConversions(args, new QueryKey[] { NamedItem3.DriftSummaryKey }) : new DriftSummary(default(DesignOption));
            bool isDefault = false;
            string name = defaultName;
            // For a brace, a support kind that is the default marks the cell as default and keeps
            // defaultName; any other kind uses the brace's own name.
            Brace brace = rule as Brace;
            if (brace != null)
            {
                string braceName = brace.GetValue(Brace.NameKey);
                ForceSummary braceSupport = brace.GetValue(NamedItem3.ForceSummaryKey);
                if (braceSupport.Kind == default(ItemKind2))
                {
                    isDefault = true;
                }
                else
                {
                    name = braceName;
                }
            }
            // A brace gets a brace report only when the version is not the default. With the
            // default version, every rule falls through to the table-based report.
            if (brace != null && etabsVersion != default(BuildingDB.DB.EtabsVersion))
            {
                Cells.Add(new SectionCalcReport(builder, etabsVersion, brace, operatorKind, name, support.Kind, isDefault));
            }
            else if (!(rule is ItemKeys) & active && support.Kind != default(ItemKind2) && etabsVersion != default(BuildingDB.DB.EtabsVersion))
            {
                // A non-brace rule gets a layered report only when it is not ItemKeys, is active
                // and has a non-default support kind.
                IEnumerable<NamedItem2> layers = builder.ApplyConversions(args, new QueryKey[] { NamedItem3.DesignSectionKey }) as IEnumerable<NamedItem2>;
                Cells.Add(new SectionCalcReport(builder, etabsVersion, rule, operatorKind, layers, defaultName, support.Kind, shape.Shape, design.Option));
            }
            else
            {
                // Any other rule gets a report built from its four tables, with no API table, an
                // empty name and zero values.
                Cells.Add(new SectionCalcReport(etabsVersion, rule, operatorKind, tableA, tableB, (Dictionary<string, List<Dictionary<string, string>>>)null, tableC, tableD, (string)null, string.Empty, 0d, 0d));
            }
        }
        // With cellsOnly, construction stops here, and the command groups, links, contours,
        // materials and section layouts are never built.
        if (cellsOnly)
        {
            return;
        }

        // command groups
        primaryArea = new CommandGroup(StringDecoder.GetString(994825198));
        // The two fallback groups carry the primary and secondary area names, which later stages
        // compare against category and finish names.
        secondaryArea = new CommandGroup(StringDecoder.GetString(994825215));
        Fragments = new List<CommandGroup>();
        // ExportLabel has to be set before the stores below are built, since they copy it in as
        // the Note entry.
        bool labelled = builder.ApplyConversions(Placement.GetLayout(), new QueryKey[] { ArgumentFlags.LabelFlagKey });
        if (labelled)
        {
            ExportLabel = StringDecoder.GetString(995023655);
        }
        // With details on, each area of the source becomes a command group built from its grouped
        // rows.
        if (includeDetails)
        {
            foreach (Contour area in builder.GetSource().AreaList)
            {
                KeyedValueStore store = new KeyedValueStore(new (QueryKey, object)[] { (CalcerBase.Version2, (object)etabsVersion), (EntityRecord.Note, (object)ExportLabel) });
                EmptyDataSource args = new EmptyDataSource(new ICalcerHost[] { area, store });
                // An area (a Contour, which is a ColumnSummary) keeps its export rows as grouped rows, under GroupsInfo.
                IEnumerable<IEnumerable<(string, object[])>> rows = builder.ApplyConversions(args, new QueryKey[] { ColumnSummary.GroupsInfo });
                Fragments.Add(new CommandGroup(area, rows, string.Empty));
            }
        }
        // Request handlers of the closed curve kind add groups from their strain rows, with the
        // export label as the note.
        foreach (EntityRecord handler in builder.GetSource().RequestHandlers.Where(DelegateCache.Instance.IsClosedCurveKindOf))
        {
            KeyedValueStore store = new KeyedValueStore(new (QueryKey, object)[] { (CalcerBase.Version2, (object)etabsVersion), (EntityRecord.Note, (object)ExportLabel) });
            EmptyDataSource args = new EmptyDataSource(new ICalcerHost[] { handler, store });
            IEnumerable<IEnumerable<(string, object[])>> rows = builder.ApplyConversions(args, new QueryKey[] { EntityRecord.Strain });
            Fragments.Add(new CommandGroup(handler, rows, string.Empty));
        }
        foreach (EntityRecord item in builder.GetSource().PersistentItems.Where(DelegateCache.Instance.IsClosedSurfaceKindOf))
        {
            // Persistent items of the closed surface kind add groups too; their store has no note.
            KeyedValueStore store = new KeyedValueStore(new (QueryKey, object)[] { (CalcerBase.Version2, (object)etabsVersion) });
            EmptyDataSource args = new EmptyDataSource(new ICalcerHost[] { item, store });
            IEnumerable<IEnumerable<(string, object[])>> rows = builder.ApplyConversions(args, new QueryKey[] { EntityRecord.Strain });
            Fragments.Add(new CommandGroup(item, rows, string.Empty));
        }

        // links
        Links = new List<Link>();
        // Links tie each connector to the loop at its upper end, to its section cell and, where
        // one is found, to a command holder.
        foreach (FrameAnalysis frame in builder.GetItems())
        {
            if (includeDetails)
            {
                // With details on, each symmetric sheet of the second sheet type may become a
                // link.
                foreach (StructuralMember member in frame.GetElements().Where(DelegateCache.Instance.IsSheetTypeB))
                {
                    SectionFilter sectionFilter = new SectionFilter();
                    sectionFilter.Scope = codes;
                    sectionFilter.Section = (BoundedGeometryItem)member;
                    LinkPointFilter pointFilter = new LinkPointFilter();
                    pointFilter.Filter = sectionFilter;
                    BoundedGeometryItem section = sectionFilter.Section;
                    if (section.IsSymmetric)
                    {
                        // The upper end sets the story: the second point wins when it is strictly
                        // higher, otherwise the first point is used.
                        if (section.GetSecondPoint().Z > section.GetFirstPoint().Z)
                        {
                            pointFilter.Point = section.GetSecondPoint();
                        }
                        else
                        {
                            pointFilter.Point = section.GetFirstPoint();
                        }
                        // The first loop that hits the upper point gives the link's story; if no
                        // loop hits it, First throws.
                        pointFilter.Curve = Loops.Where(pointFilter.HitsPoint).First();
                        SectionCalcReport report = Cells.Where(sectionFilter.MatchesSection).FirstOrDefault();
                        ElementHolder holder = null;
                        if (report != null)
                        {
                            // The holder comes from the command property when the cell's material
                            // is a MaterialEntry, and from the parameter property when it is a
                            // Dimension; otherwise it stays null.
                            if (report.GetMaterial() is MaterialEntry)
                            {
                                CommandDescriptor command = section.EvaluateQuery(section.GetPrimaryKey(), new QueryKey[] { NodeMerger.CommandProperty });
                                if (command != null)
                                {
                                    holder = new ElementHolder(frame, command);
                                }
                            }
                            else if (report.GetMaterial() is Dimension)
                            {
                                CommandDescriptor parameter = section.EvaluateQuery(section.GetPrimaryKey(), new QueryKey[] { NodeMerger.ParameterProperty });
                                if (parameter != null)
                                {
                                    holder = new ElementHolder(frame, parameter);
                                }
                            }
                            // Sheet links are added only when a cell is found and no existing link
                            // matches the point filter.
                            if (!Links.Any(pointFilter.MatchesLink))
                            {
                                // The sheet has to be a key in shellItemsByKey from the connector
                                // stage; otherwise the indexer throws.
                                Links.Add(new Link(shellItemsByKey[section], pointFilter.Curve, report, section.Margin, null, null, holder, section, false));
                            }
                        }
                    }
                }
            }
            // Lanes make links as well, but unlike sheets they are added even when no cell
            // matches, with a null report.
            foreach (StructuralMember member in frame.GetElements().Where(DelegateCache.Instance.IsLaneTypeB))
            {
                LinkContext linkContext = new LinkContext();
                linkContext.Scope = codes;
                linkContext.Cell = (FramePlanItem)member;
                LabelPlacement placement = new LabelPlacement();
                placement.Scope = linkContext;
                FramePlanItem item = linkContext.Cell;
                if (item.IsSymmetric)
                {
                    // As with sheets, the higher endpoint sets the story, and the start point wins
                    // on equal Z.
                    if (item.GetEndPoint().Z > item.GetStartPoint().Z)
                    {
                        placement.Location = item.GetEndPoint();
                    }
                    else
                    {
                        placement.Location = item.GetStartPoint();
                    }
                    NamedItem4 named = item.EvaluateQuery(item.GetPrimaryKey(), new QueryKey[] { SceneObject.PrimaryKeyProperty });
                    FinalState state = item.EvaluateQuery(item.GetPrimaryKey(), new QueryKey[] { SceneObject.SecondaryKeyProperty });
                    placement.Target = Loops.Where(placement.MatchesLocation).First();
                    SectionCalcReport report = Cells.Where(linkContext.MatchesProfile).FirstOrDefault();
                    ElementHolder holder = null;
                    // The caption flag is read only when the primary key is a NodeMerger;
                    // otherwise it is false.
                    bool captioned = item.GetPrimaryKey() is NodeMerger ? item.EvaluateQuery(item.GetPrimaryKey(), new QueryKey[] { NodeMerger.CaptionProperty }) : (object)false;
                    if (report != null)
                    {
                        if (report.GetMaterial() is MaterialEntry)
                        {
                            CommandDescriptor command = item.EvaluateQuery(item.GetPrimaryKey(), new QueryKey[] { NodeMerger.CommandProperty });
                            if (command != null)
                            {
                                holder = new ElementHolder(frame, command);
                            }
                        }
                        else if (report.GetMaterial() is Dimension)
                        {
                            // For Dimension cells, captioned lanes take their holder from the
                            // target property and others from the parameter property.
                            if (captioned)
                            {
                                CommandDescriptor target = item.EvaluateQuery(item.GetPrimaryKey(), new QueryKey[] { NodeMerger.TargetProperty });
                                if (target != null)
                                {
                                    holder = new ElementHolder(frame, target);
                                }
                            }
                            else
                            {
                                CommandDescriptor parameter = item.EvaluateQuery(item.GetPrimaryKey(), new QueryKey[] { NodeMerger.ParameterProperty });
                                if (parameter != null)
                                {
                                    holder = new ElementHolder(frame, parameter);
                                }
                            }
                        }
                    }
                    if (!Links.Any(placement.MatchesLink))
                    {
                        // The last argument is true only for a captioned lane whose cell material
                        // is a Dimension.
                        Links.Add(new Link(shellItemsByKey[item], placement.Target, report, item.GetRotationDegrees(), named, state, holder, item, captioned && report?.GetMaterial() is Dimension));
                    }
                }
            }
            // Each contour segment of a looped value makes one link at its higher end, with angle
            // 0 and the last flag set true.
            foreach (DynamicValue value in frame.GetElements().Where(DelegateCache.Instance.HasLoops))
            {
                foreach (Segment3D segment in value.ContourSegments)
                {
                    CellLinkFilter cellFilter = new CellLinkFilter();
                    cellFilter.Scope = codes;
                    cellFilter.Segment = segment;
                    if (value.IsSymmetric)
                    {
                        if (cellFilter.Segment.P1.Z > cellFilter.Segment.P0.Z)
                        {
                            cellFilter.Point = cellFilter.Segment.P1;
                        }
                        else
                        {
                            cellFilter.Point = cellFilter.Segment.P0;
                        }
                        // The value's profile is put on the filter before the cell search, so
                        // MatchesCell can use it.
                        cellFilter.Kind = value.EvaluateQuery(value.GetPrimaryKey(), new QueryKey[] { IFlaggedElement.ProfileKey });
                        cellFilter.Curve = Loops.Where(cellFilter.HitsPoint).First();
                        SectionCalcReport report = Cells.Where(cellFilter.MatchesCell).FirstOrDefault();
                        ElementHolder holder = null;
                        if (report != null)
                        {
                            // A matched cell gives a holder from the value's command key, whatever
                            // the cell's material.
                            CommandDescriptor command = value.EvaluateQuery(value.GetPrimaryKey(), new QueryKey[] { IFlaggedElement.CommandKey });
                            if (command != null)
                            {
                                holder = new ElementHolder(frame, command);
                            }
                        }
                        if (!Links.Any(cellFilter.MatchesLink))
                        {
                            // The segment must be the same Segment3D that was used as a key in the
                            // connector stage.
                            Links.Add(new Link(shellItemsByKey[cellFilter.Segment], cellFilter.Curve, report, 0d, null, null, holder, value, true));
                        }
                    }
                }
            }
        }

        // contours
        Contours = new List<AssignmentRecord>();
        // Contours attach each path to its owner's top story and to a command group.
        foreach (FrameAnalysis frame in builder.GetItems())
        {
            if (includeDetails)
            {
                // With details on, live regions are handled; each owner is placed by its first
                // point in NegatedZ order.
                foreach (RegionProfile region in frame.GetCurveItems().Where(context.IsLiveItem))
                {
                    CurveCalcer calcer = new CurveCalcer();
                    calcer.Context = codes;
                    calcer.Store = region;
                    CalcerNode node = new CalcerNode();
                    node.Context = calcer;
                    if (region.IsSymmetric)
                    {
                        node.Point = region.GetPointList().OrderBy(DelegateCache.Instance.NegatedZ).First();
                        node.Target = Loops.Where(node.MatchesPoint).First();
                        // A group whose store matches the region is used when one exists.
                        CommandGroup group = Fragments.Where(calcer.MatchesStore).FirstOrDefault();
                        // plain is true when the category is missing or equals either area name;
                        // plain contours get no grid sheet.
                        bool plain = region.GetCategory() == null || region.GetCategory().ToText() == StringDecoder.GetString(994825198) || region.GetCategory().ToText() == StringDecoder.GetString(994825215);
                        // With no matching group, the contour is forced plain and falls back to
                        // the primary or secondary group by category name, or keeps a null group.
                        if (group == null)
                        {
                            plain = true;
                            if (region.GetCategory()?.ToText() == StringDecoder.GetString(994825198))
                            {
                                group = primaryArea;
                            }
                            if (region.GetCategory()?.ToText() == StringDecoder.GetString(994825215))
                            {
                                group = secondaryArea;
                            }
                        }
                        // If any contour already has a linked target for this node, no records are
                        // added for the region.
                        if (!Contours.Any(node.HasLinkedTarget))
                        {
                            foreach (var key in pointItemsByKeyAndIndex.Keys.Where(calcer.MatchesOwner))
                            {
                                // One record is added for each path key owned by the region, and
                                // the key's third item, the slice index, goes along.
                                Contours.Add(new AssignmentRecord(pointItemsByKeyAndIndex[key], node.Target, group, region, plain ? null : gridSheet, key.Item3));
                            }
                        }
                    }
                }
            }
            if (includeDetails)
            {
                // Hatches with an owner join follow the same plan as regions, using the hatch
                // contour's text and their sample points.
                foreach (HatchFill hatch in frame.GetSolidItems().Where(DelegateCache.Instance.HasOwnerJoinOf))
                {
                    HatchRef hatchRef = new HatchRef();
                    hatchRef.Scope = codes;
                    hatchRef.Owner = hatch;
                    LinkScopeB scope = new LinkScopeB();
                    scope.Context = hatchRef;
                    if (hatch.IsSymmetric)
                    {
                        scope.Point = hatch.GetSamplePoints().OrderBy(DelegateCache.Instance.NegatedZB).First();
                        scope.Target = Loops.Where(scope.MatchesPoint).First();
                        CommandGroup group = Fragments.Where(hatchRef.MatchesOwner).FirstOrDefault();
                        bool plain = hatch.GetContour() == null || hatch.GetContour().ToText() == StringDecoder.GetString(994825198) || hatch.GetContour().ToText() == StringDecoder.GetString(994825215);
                        if (group == null)
                        {
                            plain = true;
                            if (hatch.GetContour()?.ToText() == StringDecoder.GetString(994825198))
                            {
                                group = primaryArea;
                            }
                            if (hatch.GetContour()?.ToText() == StringDecoder.GetString(994825215))
                            {
                                group = secondaryArea;
                            }
                        }
                        if (!Contours.Any(scope.HasLinkedTarget))
                        {
                            foreach (var key in pointItemsByKeyAndIndex.Keys.Where(hatchRef.IsOwnerEntry))
                            {
                                Contours.Add(new AssignmentRecord(pointItemsByKeyAndIndex[key], scope.Target, group, hatch, plain ? null : gridSheet, key.Item3));
                            }
                        }
                    }
                }
            }
            // Unbound surface profiles are handled only when symmetric with an active finish;
            // their records also carry offset, scene keys and attribute.
            foreach (DynamicValue value in frame.GetSurfaceItems().Where(DelegateCache.Instance.IsUnboundProfileOf))
            {
                HatchBoundary boundary = new HatchBoundary();
                boundary.Context = codes;
                boundary.Owner = value;
                FlagRef flag = new FlagRef();
                flag.Context = boundary;
                if (value.IsSymmetric && value.GetFinish().IsActive())
                {
                    flag.Point = value.GetPointList().OrderBy(DelegateCache.Instance.NegatedZC).First();
                    NamedItem4 named = value.EvaluateQuery(value.GetPrimaryKey(), new QueryKey[] { SceneObject.PrimaryKeyProperty });
                    FinalState state = value.EvaluateQuery(value.GetPrimaryKey(), new QueryKey[] { SceneObject.SecondaryKeyProperty });
                    SceneAttribute attribute = value.EvaluateQuery(value.GetPrimaryKey(), new QueryKey[] { SceneObject.AttributeKey });
                    flag.Target = Loops.Where(flag.MatchesPoint).First();
                    CommandGroup group = Fragments.Where(boundary.MatchesType).FirstOrDefault();
                    // A connected value always goes to the secondary group, even when a matching
                    // group was found.
                    if (value.IsConnected)
                    {
                        group = secondaryArea;
                    }
                    // With no group yet, the finish name chooses the primary or secondary group;
                    // any other name leaves the group null.
                    if (group == null)
                    {
                        if (value.GetFinish().GetName() == StringDecoder.GetString(994825198))
                        {
                            group = primaryArea;
                        }
                        if (value.GetFinish().GetName() == StringDecoder.GetString(994825215))
                        {
                            group = secondaryArea;
                        }
                    }
                    if (!Contours.Any(flag.HasLinkedTarget))
                    {
                        // One record is added for each path key of this value; all surface paths
                        // were keyed with index 0.
                        foreach (var key in pointItemsByKeyAndIndex.Keys.Where(boundary.MatchesOwner))
                        {
                            Contours.Add(new AssignmentRecord(pointItemsByKeyAndIndex[key], flag.Target, group, value.GetOffset(), named, state, attribute, value));
                        }
                    }
                }
            }
            foreach (StructuralMember member in frame.GetElements().Where(element => element is DynamicValue candidate && candidate.Joint != null))
            {
                ContourRef contour = new ContourRef();
                contour.Scope = codes;
                contour.Profile = (DynamicValue)member;
                // Each loop of a jointed value is placed separately, through the loop's own point
                // list.
                foreach (List<Point3D> loopPoints in contour.Profile.Loops)
                {
                    ContourPoint contourPoint = new ContourPoint();
                    contourPoint.Filter = contour;
                    contourPoint.Points = loopPoints;
                    ChainPoint chain = new ChainPoint();
                    chain.Context = contourPoint;
                    DynamicValue profile = contour.Profile;
                    if (profile.IsSymmetric && profile.GetFinish().IsActive())
                    {
                        // The anchor is the loop's highest point, since ordering by negated Z puts
                        // the highest first.
                        chain.Point = contourPoint.Points.OrderBy(point => -point.Z).First();
                        NamedItem4 named = profile.EvaluateQuery(profile.GetPrimaryKey(), new QueryKey[] { SceneObject.PrimaryKeyProperty });
                        FinalState state = profile.EvaluateQuery(profile.GetPrimaryKey(), new QueryKey[] { SceneObject.SecondaryKeyProperty });
                        SceneAttribute attribute = profile.EvaluateQuery(profile.GetPrimaryKey(), new QueryKey[] { SceneObject.AttributeKey });
                        chain.Curve = Loops.Where(chain.HitsPoint).First();
                        CommandGroup group = Fragments.Where(contour.IsSameOwner).FirstOrDefault();
                        if (group == null)
                        {
                            if (profile.GetFinish().GetName() == StringDecoder.GetString(994825198))
                            {
                                group = primaryArea;
                            }
                            if (profile.GetFinish().GetName() == StringDecoder.GetString(994825215))
                            {
                                group = secondaryArea;
                            }
                        }
                        if (!Contours.Any(chain.MatchesContour))
                        {
                            // Only keys whose owner is this loop's list are used, matching the
                            // keys written in the path stage.
                            foreach (var key in pointItemsByKeyAndIndex.Keys.Where(contourPoint.IsPointsEntry))
                            {
                                Contours.Add(new AssignmentRecord(pointItemsByKeyAndIndex[key], chain.Curve, group, profile.GetOffset(), named, state, attribute, profile));
                            }
                        }
                    }
                }
            }
        }

        // materials
        Materials = new List<MaterialRecord>();
        foreach (FrameAnalysis frame in builder.GetItems())
        {
            // The frame with ordinal 0 adds materials only when details are on; every other frame
            // always does.
            if (includeDetails || frame.GetOrdinal() != 0)
            {
                // A symmetric sketch adds one material, on the loop of its first point in
                // NegatedZD order, but only when a joint matches it.
                foreach (StructuralMember member in frame.GetElements().Where(element => element is ProfileSketch))
                {
                    RegionFilter regionFilter = new RegionFilter();
                    regionFilter.Region = (ProfileSketch)member;
                    PointFilter pointFilter = new PointFilter();
                    if (regionFilter.Region.IsSymmetric)
                    {
                        pointFilter.Point = regionFilter.Region.GetPoints().OrderBy(DelegateCache.Instance.NegatedZD).First();
                        Curve hitCurve = Loops.Where(pointFilter.HitsPoint).First();
                        // Sketches that span stories are never given joints, so they add no
                        // material.
                        ExtrudedPath joint = Joints.Where(regionFilter.MatchesRegion).FirstOrDefault();
                        if (joint != null)
                        {
                            Materials.Add(new MaterialRecord(joint, hitCurve, regionFilter.Region));
                        }
                    }
                }
                if (includeDetails)
                {
                    // With details on, each band of a symmetric hatch adds a material on the loop
                    // of the band's first point.
                    foreach (HatchFill hatch in frame.GetSolidItems())
                    {
                        GeometryEntry entry = new GeometryEntry();
                        entry.Owner = hatch;
                        if (entry.Owner.IsSymmetric)
                        {
                            double level = entry.Owner.GetPoints().First().Z;
                            foreach (var band in entry.Owner.Bands)
                            {
                                PointFilterB bandFilter = new PointFilterB();
                                // The band points are rebuilt at the hatch level, as in the joint
                                // stage, so they fall on the same labelled positions.
                                List<Point3D> points = new List<Point3D>(band.Item2.Select(segment => new Point3D(segment.P0.X, segment.P0.Y, level)));
                                Point2D last = band.Item2.Last().P1;
                                points.Add(new Point3D(last.X, last.Y, level));
                                bandFilter.Point = points.First();
                                Curve hitCurve = Loops.Where(bandFilter.MatchesPoint).First();
                                // Unlike the sketch case, this First throws if no joint matches
                                // the hatch. Every band uses the first joint that matches the
                                // owner.
                                ExtrudedPath joint = Joints.Where(entry.MatchesOwner).First();
                                Materials.Add(new MaterialRecord(joint, hitCurve, entry.Owner));
                            }
                        }
                    }
                }
            }
        }

        // Links that have a source and whose two entry ends share X and Y are attached to their
        // curve.
        foreach (Link link in Links.Where(item => item.GetSource() != null && item.GetEntry().GetPrimary().GetPositionX() == item.GetEntry().GetSecondary().GetPositionX() && item.GetEntry().GetPrimary().GetPositionY() == item.GetEntry().GetSecondary().GetPositionY()))
        {
            link.GetCurve().Attach(link);
        }
        // Contours whose series label equals the kind given to straight runs are attached to their
        // curve.
        foreach (AssignmentRecord record in Contours.Where(item => item.GetSource() != null && item.GetSeries().GetLabel() == StringDecoder.GetString(995023308)))
        {
            record.GetCurve().Attach(record);
        }

        // section layouts per story
        SecondaryCells = new List<SectionCalcReport>();
        // For each story and each member kind, a section layout is built: areas, groups and
        // columns are placed on it, and its extent turns it into a secondary cell.
        foreach (Curve curve in Loops)
        {
            foreach (NamedItem4 kind in curve.GetMembersByKind().Keys)
            {
                GroupKey groupKey = new GroupKey();
                groupKey.Kind = kind;
                // The starting material is read from the kind's holder info under the damage chain
                // key.
                ConvertedValue material = curve.GetFrame().ResolveCached((curve.GetHolders()[groupKey.Kind].GetInfo() as ValueSource).GetValueSource(), new QueryKey[] { KeyNames.damageChain });
                // If bundles of this kind have candidate values, the first value's finish material
                // is used instead. Otherwise the first non-null lane's section value is used.
                DynamicValue[] candidates = curve.GetFrame().Bundles.Where(groupKey.IsKind).SelectMany(state => state.candidates).Select(DelegateCache.Instance.ProfileOfPairOf).Distinct().ToArray();
                if (CollectionHelpers.HasElements(candidates))
                {
                    material = curve.GetFrame().ResolveCached(candidates.First().GetFinish(), new QueryKey[] { MarkerPlot.MaterialKey });
                }
                else
                {
                    FramePlanItem[] lanes = curve.GetFrame().Bundles.Where(groupKey.IsKindA).SelectMany(DelegateCache.Instance.LanesOf).Where(lane => lane != null).Distinct().ToArray();
                    if (CollectionHelpers.HasElements(lanes))
                    {
                        material = curve.GetFrame().ResolveCached(lanes.First().GetSection(), new QueryKey[] { NamedItem3.CalcValueKey });
                    }
                }
                // The section is named from the kind name, a decoded separator and the curve
                // title, and is stored in the curve's sections at once.
                CalcerKeys3 section = new CalcerKeys3(GetSurface().GetSource().allies, GetSurface().GetSource(), groupKey.Kind.GetName() + StringDecoder.GetString(994823885) + curve.GetTitle(), material);
                curve.GetSections()[groupKey.Kind] = section;
                section.SetCalcerLiteral(NamedItem3.Label2, true, StringDecoder.GetString(994801700));
                _ = curve.GetMembersByKind()[groupKey.Kind].SelectMany(member => member.GetProfile().GetRankedPositions()).Where(pair => pair.Item2 == 0 || pair.Item1.GetPositionZ() == 0d).OrderBy(pair => -pair.Item2).ThenBy(pair => -pair.Item1.GetPositionZ()).First();
                // Link-type members are grouped by the X and Y of their connector's secondary
                // label, so each group is one column line through the story.
                var columns = curve.GetMembersByKind()[groupKey.Kind].Where(DelegateCache.Instance.IsLinkType).GroupBy(member => ((member.GetProfile() as SegmentEntry).GetSecondary().GetPositionX(), (member.GetProfile() as SegmentEntry).GetSecondary().GetPositionY()));
                // minimumHeight starts at 10000 and is lowered only by candidate points in the
                // area bundles below.
                double minimumHeight = 10000d;
                double angle = 0d;
                // If sweep triples exist for this kind, the angle is the third item of the first
                // triple in the first group, by descending group key.
                var triples = curve.GetFrame().Bundles.Where(groupKey.IsKindB).Select(DelegateCache.Instance.SweepTripleOf).GroupBy(triple => triple.Item1).OrderByDescending(DelegateCache.Instance.TripleGroupKeyOf);
                if (triples.Any())
                {
                    angle = triples.First().First().Item3;
                }
                else
                {
                    List<(double, double)> rotations = new List<(double, double)>();
                    foreach (var column in columns)
                    {
                        // Each column uses one link, the first in NegatedSolidIndex and then
                        // NegatedSolidHeight order.
                        Link link = (Link)column.OrderBy(DelegateCache.Instance.NegatedSolidIndex).ThenBy(DelegateCache.Instance.NegatedSolidHeight).First();
                        if (link.GetReport() != null)
                        {
                            FramePlanItem lane = link.GetStyle() as FramePlanItem;
                            if (lane != null)
                            {
                                NamedItem3 profile = lane.GetSection();
                                if (profile != null && profile.GetName() != string.Empty)
                                {
                                    IEnumerable<NamedItem2> layers = builder.ApplyConversions(profile, new QueryKey[] { NamedItem3.DesignSectionKey });
                                    NamedItem2 layer = layers.Where(DelegateCache.Instance.IsNamedLayer).FirstOrDefault();
                                    if (layer != null)
                                    {
                                        // A rotation is recorded only for a link with a report, a
                                        // lane, and a named section that has a design layer
                                        // accepted by IsNamedLayer.
                                        rotations.Add((layer.GetValue(), lane.RotationAngle));
                                    }
                                }
                            }
                        }
                    }
                    if (CollectionHelpers.HasItems(rotations))
                    {
                        // Rotations are grouped by the PairFirstOf key, and the group with the
                        // largest key wins.
                        var byValue = rotations.GroupBy(DelegateCache.Instance.PairFirstOf).OrderByDescending(grouping => grouping.Key);
                        // A winning group with one member gives its rotation directly.
                        if (byValue.First().Count() == 1)
                        {
                            angle = byValue.First().First().Item2;
                        }
                        else
                        {
                            // When the winning group has several rotations, the one that comes
                            // first in PairSecondOf order over (rotation, absolute rotation) is
                            // taken.
                            angle = byValue.First().Select(rotation => (rotation.Item2, Math.Abs(rotation.Item2))).OrderBy(DelegateCache.Instance.PairSecondOf).First().Item1;
                        }
                    }
                }
                // The angle is turned from radians to degrees, then shifted by 180 once into (-90,
                // 90]. Example: 2.5 rad is about 143.24°, which becomes -36.76°; exactly -90
                // becomes 90.
                angle = angle * 180d / Math.PI;
                if (angle > 90d)
                {
                    angle -= 180d;
                }
                if (angle <= -90d)
                {
                    angle += 180d;
                }
                // areaIndex keeps counting through areas and groups, so every piece placed on the
                // section gets its own numbered name.
                int areaIndex = 0;
                foreach (OffsetState state in curve.GetFrame().Bundles.Where(groupKey.IsKindC))
                {
                    // DefaultIfEmpty keeps Min from throwing when a state has no candidate points,
                    // and leaves the height as it was.
                    minimumHeight = Math.Min(minimumHeight, state.candidates.SelectMany(candidate => candidate.Item1.GetPointList().Select(point => point.Z)).DefaultIfEmpty(minimumHeight).Min());
                    ConvertedValue areaMaterial = material;
                    // An area's material comes from its first candidate's finish, else its start
                    // section, else its end section, else the kind's material.
                    if (CollectionHelpers.HasItems(state.candidates))
                    {
                        areaMaterial = curve.GetFrame().ResolveCached(state.candidates.First().Item1.GetFinish(), new QueryKey[] { MarkerPlot.MaterialKey });
                    }
                    else if (state.start != null)
                    {
                        areaMaterial = curve.GetFrame().ResolveCached(state.start.GetSection(), new QueryKey[] { NamedItem3.CalcValueKey });
                    }
                    else if (state.end != null)
                    {
                        areaMaterial = curve.GetFrame().ResolveCached(state.end.GetSection(), new QueryKey[] { NamedItem3.CalcValueKey });
                    }
                    PolygonArea area = new PolygonArea(GetSurface().GetSource().allies, GetSurface().GetSource(), StringDecoder.GetString(995023678) + (areaIndex++).ToString(), state.region.GetPointsForBb(), areaMaterial);
                    // Areas are placed at the origin with no rotation and no pen set.
                    section.Place(area, 0d, 1d, false, 0d, 0d, 0d, null);
                }
                foreach (OffsetState state in curve.GetFrame().Bundles.Where(groupKey.IsKindD))
                {
                    ConvertedValue groupMaterial = material;
                    if (CollectionHelpers.HasItems(state.candidates))
                    {
                        groupMaterial = curve.GetFrame().ResolveCached(state.candidates.First().Item1.GetFinish(), new QueryKey[] { MarkerPlot.MaterialKey });
                    }
                    else if (state.start != null)
                    {
                        groupMaterial = curve.GetFrame().ResolveCached(state.start.GetSection(), new QueryKey[] { NamedItem3.CalcValueKey });
                    }
                    else if (state.end != null)
                    {
                        groupMaterial = curve.GetFrame().ResolveCached(state.end.GetSection(), new QueryKey[] { NamedItem3.CalcValueKey });
                    }
                    // If any entity in the state is braced, every entity gets the braced or plain
                    // group pens; otherwise all get the default pens.
                    bool anyBraced = state.entities.Any(entity => entity.IsBraced);
                    foreach (Group entity in state.entities)
                    {
                        double direction = Math.Atan2(entity.GetSegment().P1.Y - entity.GetSegment().P0.Y, entity.GetSegment().P1.X - entity.GetSegment().P0.X);
                        // The spacing argument is width times 4 when there are at most 2
                        // divisions; otherwise it is the clear width split across the gaps.
                        // Example: width 300, margin 40, 5 divisions gives (300 - 80) / 4 = 55.
                        ColumnDesign design = new ColumnDesign(GetSurface().GetSource().allies, GetSurface().GetSource(), StringDecoder.GetString(995023678) + (areaIndex++).ToString(), entity.GetSegment().Length - 2d * 0d, entity.Width, groupMaterial, entity.StartValue, entity.StartValue, entity.EndValue, (int)entity.Count, (int)entity.GetDivisions(), true, false, entity.Margin, 2d, 2d, true, entity.GetDivisions() <= 2d ? entity.Width * 4d : (entity.Width - 2d * entity.Margin) / (entity.GetDivisions() - 1d), entity.Depth, 15d, true, entity.GetOptions());
                        // Each group is placed at its segment's midpoint and turned to the
                        // segment's direction in degrees.
                        section.Place(design, 0d, 1d, false, (entity.GetSegment().P1.X + entity.GetSegment().P0.X) / 2d, (entity.GetSegment().P1.Y + entity.GetSegment().P0.Y) / 2d, direction * 180d / Math.PI, anyBraced ? (entity.IsBraced ? bracedGroupPens : plainGroupPens) : defaultPens);
                    }
                }
                foreach (var column in columns)
                {
                    // Each column places the report of its link chosen by NegatedSolidIndexB, with
                    // ties going to the highest first-ranked Z.
                    Link link = (Link)column.OrderBy(DelegateCache.Instance.NegatedSolidIndexB).ThenBy(member => -member.GetProfile().GetFirstRanked().Item1.GetPositionZ()).First();
                    if (link.GetReport() != null)
                    {
                        double offsetX = 0d;
                        double offsetY = 0d;
                        FramePlanItem lane = link.GetStyle() as FramePlanItem;
                        if (lane != null)
                        {
                            // The lane's center offset is rotated by the link angle. Example:
                            // center (10, 0) at 90° gives an offset of about (0, 10).
                            double laneRadians = link.GetAngle() * Math.PI / 180d;
                            offsetX = lane.CenterX * Math.Cos(laneRadians) - lane.CenterY * Math.Sin(laneRadians);
                            offsetY = lane.CenterX * Math.Sin(laneRadians) + lane.CenterY * Math.Cos(laneRadians);
                        }
                        // The column element is placed at the primary label plus the rotated
                        // offset, turned 90 degrees less than the link angle, with the link pens.
                        section.Place(link.GetReport().GetElement(), 0d, 1d, false, link.GetEntry().GetPrimary().GetPositionX() + offsetX, link.GetEntry().GetPrimary().GetPositionY() + offsetY, link.GetAngle() - 90d, linkPens);
                    }
                }
                // The two stores differ only in export type, E2K or API; the E2K one gives the
                // body regions and unit tables, and the API one the API table.
                section.SetCalcerLiteral(ContextKey.ArcValue, false, arcValue);
                KeyedValueStore e2kStore = new KeyedValueStore(new (QueryKey, object)[] { (CalcerBase.Version2, etabsVersion), (NamedItem3.RotationKey, 0d), (NamedItem3.ExportType, BuildingDB.DB.Sections.SDExportType.E2K), (NamedItem3.LayerKey, sizes), (ContextKey.ArcValue, arcValue) });
                KeyedValueStore apiStore = new KeyedValueStore(new (QueryKey, object)[] { (CalcerBase.Version2, etabsVersion), (NamedItem3.RotationKey, 0d), (NamedItem3.ExportType, BuildingDB.DB.Sections.SDExportType.ApiDB), (NamedItem3.LayerKey, sizes), (ContextKey.ArcValue, arcValue) });
                EmptyDataSource e2kArgs = new EmptyDataSource(new ICalcerHost[] { section, e2kStore });
                EmptyDataSource apiArgs = new EmptyDataSource(new ICalcerHost[] { section, apiStore });
                IEnumerable<BodySet> bodies = builder.ApplyConversions(e2kArgs, new QueryKey[] { NamedItem3.RegionList });
                IEnumerable<Point3D> bodyPoints = bodies.SelectMany(DelegateCache.Instance.BodyPointsOf);
                double sectionRadians = angle * Math.PI / 180d;
                // A section whose bodies have no points yields no secondary cell, though it stays
                // in the curve's sections.
                if (bodyPoints.Any())
                {
                    (double, double, double) extremeBack = SectionCalculator.ProjectExtreme(0d, 0d, sectionRadians + Math.PI, bodyPoints);
                    (double, double, double) extremeSide = SectionCalculator.ProjectExtreme(0d, 0d, sectionRadians - Math.PI / 2d, bodyPoints);
                    // The third items of the two extremes, projected opposite the section
                    // direction and to its right-hand side, are used as depth and width.
                    double depth = extremeBack.Item3;
                    double width = extremeSide.Item3;
                    // The shift is a point depth back along the section direction and width to its
                    // right. At angle 0 with depth 2 and width 1 it is (-2, -1).
                    double shiftX = -depth * Math.Cos(sectionRadians) + width * Math.Sin(sectionRadians);
                    double shiftY = -depth * Math.Sin(sectionRadians) - width * Math.Cos(sectionRadians);
                    foreach (PlacedItem placed in section.Placements)
                    {
                        double placedX = builder.ApplyConversions(placed, new QueryKey[] { PlacedItem.FourthKey });
                        double placedY = builder.ApplyConversions(placed, new QueryKey[] { PlacedItem.FifthKey });
                        double placedAngle = builder.ApplyConversions(placed, new QueryKey[] { PlacedItem.AngleKey });
                        // The polar round trip turns deltaX and deltaY back by the section angle.
                        // For example, at zero angle (3,4) gives distance 5, and 5·cos and 5·sin
                        // give back 3 and 4.
                        double deltaX = placedX - shiftX;
                        double deltaY = placedY - shiftY;
                        double distance = Math.Sqrt(Math.Pow(deltaX, 2d) + Math.Pow(deltaY, 2d));
                        double heading = Math.Atan2(deltaY, deltaX) - sectionRadians;
                        placed.SetCalcerLiteral(PlacedItem.FourthKey, false, (object)(distance * Math.Cos(heading)));
                        placed.SetCalcerLiteral(PlacedItem.FifthKey, false, (object)(distance * Math.Sin(heading)));
                        // Placement angles are made relative to the section angle, with 90 degrees
                        // added when pen sets are off.
                        if (usePenSets)
                        {
                            placed.SetCalcerLiteral(PlacedItem.AngleKey, false, (object)(placedAngle - angle));
                        }
                        else
                        {
                            placed.SetCalcerLiteral(PlacedItem.AngleKey, false, (object)(placedAngle - angle + 90d));
                        }
                    }
                    // The secondary cell gets its unit tables from the E2K and API stores and
                    // empty lists for its other tables.
                    List<IEnumerable<(string, object[])>> tableA = new List<IEnumerable<(string, object[])>>();
                    IEnumerable<IEnumerable<(string, object[])>> tableB = builder.ApplyConversions(e2kArgs, new QueryKey[] { NamedItem3.Unit });
                    Dictionary<string, List<Dictionary<string, string>>> apiTable = builder.ApplyConversions(apiArgs, new QueryKey[] { NamedItem3.Unit });
                    List<IEnumerable<(string, object[])>> tableC = new List<IEnumerable<(string, object[])>>();
                    List<IEnumerable<(string, object[])>> tableD = new List<IEnumerable<(string, object[])>>();
                    // The report keeps the kind name, curve title, lowest area height and the
                    // normalized angle in degrees.
                    SecondaryCells.Add(new SectionCalcReport(etabsVersion, (NamedItem3)section, (OperatorKind)material, tableA, tableB, apiTable, tableC, tableD, groupKey.Kind.GetName(), curve.GetTitle(), minimumHeight, angle));
                    // The section stored here is the same object stored right after it was
                    // created.
                    curve.GetSections()[groupKey.Kind] = section;
                }
            }
        }
    }
}
