using System;
using System.Linq;
using System.Collections.Generic;
using Dialogs;
using devDept.Geometry;

/// <summary>
/// Members of the built model that its callers name and no partial file holds: most are other
/// names the decompiler gave to members the model has (its evaluator, its layers, its result
/// lists and caches); each points at the member it stands for.
/// </summary>
internal sealed partial class RegionBuilder2
{
    // The evaluator: a value of a node read through a chain of keys (ApplyConversions).
    internal dynamic Evaluate(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic EvaluateCalcers(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic ukf(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetCalcerValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic ReadValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetPropOf(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetDesignValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetProperty(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetParameter(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetLiteralValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetPropertyValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic SupportsDesign(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic CanDo(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic HasCalcer(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetDisplacementByLpr(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic Exe_ETABS_Function(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);

    // The model (command object) the builder was made for (GetActive / GetSource).
    internal AnnotationToolCommand GetProject() => GetSource();
    internal AnnotationToolCommand Current() => GetSource();
    internal AnnotationToolCommand GetAnalysisResults() => GetSource();
    internal AnnotationToolCommand jsb() => GetSource();
    internal AnnotationToolCommand GetBuildingModel() => GetSource();
    internal AnnotationToolCommand GetApplicationModel() => GetSource();

    // The analysed storeys (GetItems).
    internal List<FrameAnalysis> ujj() => GetItems();
    internal List<FrameAnalysis> GetFrameAnalyses() => GetItems();
    internal List<FrameAnalysis> GetAnalyses() => GetItems();
    internal List<FrameAnalysis> GetFrames() => GetItems();
    internal List<FrameAnalysis> GetLevels() => GetItems();
    internal List<FrameAnalysis> Stories() => GetItems();
    internal FrameAnalysis GetFrameAnalysis(StoryInfo story) => FindItem(story);

    // The members of every storey (GetAllItems).
    internal IEnumerable<StructuralMember> GetMembers() => GetAllItems();
    internal IEnumerable<StructuralMember> GetElements() => GetAllItems();
    internal IEnumerable<StructuralMember> GetStories() => GetAllItems();

    internal int NextElementId() => NextId();

    // The messages of the build (the options it was made with).
    internal BuildOptions Messages => Diagnostics;
    internal BuildOptions Warnings => Diagnostics;
    internal BuildOptions Log => Diagnostics;

    // Whether node positions are taken on the alternative axis (GetNodePosition's flag).
    internal bool ApplyOffsets => UseAltAxis;
    internal bool UseGlobal => UseAltAxis;
    internal bool UseDeformedShape => UseAltAxis;
    internal bool ShowDeformed => UseAltAxis;

    // The program may change the model only when activated (the callers then check _points[13]).
    internal bool IsLoaded => IsActivated;
    internal bool IsConnectedETABS => IsActivated;
    internal bool SyncToEtabs => IsActivated;

    // The load lists the members add to, by the shape of their entries.
    internal List<(FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem)> UniformLoads => Markers;
    internal List<(FramePlanItem, LoadCaseElement, string, string, string, double, double, NamedItem)> PointLoads => styledLabels;
    internal List<(FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem)> DistributedLoads => Segments;
    internal List<(FramePlanItem, LoadCaseElement, string, string, double, double, double, double)> LinearLoads => sheetLabels;
    internal List<(FramePlanItem, LoadCaseElement, double, string)> ScalarLoads => sheetWeights;
    internal List<(HatchFill, LoadCaseElement, string, double, NamedItem, double)> LoadEntries => dimensionOffsets;
    internal List<(RegionProfile, LoadCaseElement, string, double, NamedItem, double)> ugj => textOffsets;
    internal List<(Bucket, SegmentProfile, double, double, double)> ugn => itemBounds;
    internal List<(FrameAnalysis, Bucket, Assignment, double)> PlateValues => itemWeights;
    internal List<(FrameAnalysis, Bucket, Assignment, double, double, double)> BeamStartValues => HatchEntries;
    internal List<(FrameAnalysis, Bucket, Assignment, double, double, double)> BeamEndValues => SourceLowerItems;
    internal List<(FrameAnalysis, Bucket, Assignment, double, double, double)> ColumnStartValues => itemOffsetsC;
    internal List<(FrameAnalysis, Bucket, Assignment, double, double, double)> ColumnEndValues => itemOffsetsD;

    /// <summary>The distributed loads of one member.</summary>
    internal List<(FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem)> GetDistributedLoadsFor(FramePlanItem member)
    {
        return DistributedLoads.Where(load => ReferenceEquals(load.Item1, member)).ToList();
    }

    // The caches the members fill while the model is built.
    internal Dictionary<NamedItem3, SweepParameters> SweepCache => regionsById;
    internal Dictionary<EntityRecord, SegmentSpec> SegmentCache => statesByKey;
    internal Dictionary<DynamicResult24, ScaleFactors> FactorCache => stylesByKey;
    internal Dictionary<NamedItem3, ColumnSection> ColumnSections => FrameDataByEntity;
    internal Dictionary<NamedItem3, ColumnSection> FrameSections => FrameDataByEntity;
    internal Dictionary<NamedItem3, RebarBeamSection> BeamSections => BeamDataByEntity;
    internal Dictionary<NamedItem3, RebarBeamSection> BraceSections => BeamDataByEntity;
    internal Dictionary<NamedItem3, RebarBeamSection> uid => BeamDataByEntity;
    internal Dictionary<Rebar, (double, NodePoint)> RebarLookup => PointCoordinates;
    internal Dictionary<Rebar, (double, NodePoint)> Rebars => PointCoordinates;
    internal Dictionary<OperatorKind, NodePoint> CodeMaterials => PointIndexByNode;
    internal Dictionary<ArcRecord, (bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool)> EndReleases => flagsByKey;

    /// <summary>The released degrees of freedom of each member end (0-5 start, 6-11 end), by member key.</summary>
    internal Dictionary<ArcRecord, List<int>> ReleaseIndices = new Dictionary<ArcRecord, List<int>>();

    // The node displacements by case name, mode and rounded coordinates (AnalysisDrawing fills it).
    internal System.Collections.Concurrent.ConcurrentDictionary<string, (double, double, double)> Displacements => labelPositions;
    internal System.Collections.Concurrent.ConcurrentDictionary<string, (double, double, double)> unit_d_jc_key_x_y_z => labelPositions;

    // ---- The build of the model (the callers name it Build, Init, Configure and ModeL). ----

    /// <summary>The arguments of the last build: Update and Refresh build again with them.</summary>
    private (bool, bool, bool, IEnumerable<FramePlanItem>, IEnumerable<SceneObject>, bool, bool, bool, bool)? lastBuild;

    /// <summary>
    /// Builds the analysed model: the storeys, the members every model object lays out in them,
    /// their materials and sections, the contacts and wall regions, then, as the flags ask, the
    /// openings of the walls, the loads, the storey frames and masses; last the licence limits
    /// (CheckLimits), which set IsSafe and IsStable that every caller tests. The flags are read
    /// from the callers: the three leading ones are on for every job that needs the model (the
    /// loads off only for the reports), the selections are null for the whole model, the sixth
    /// is on for the jobs that report storey masses (reports, the SAFE export), the seventh is
    /// the full-model export's flag (also on for the reports that draw wall lines), the eighth is
    /// on only for the page drawings (which draw the gravity loads the storey frames carry), the
    /// last forces the rebuild while a sub-dialog is open.
    /// </summary>
    internal void Build(bool buildStories, bool rebuild, bool withLoads, IEnumerable<FramePlanItem> planItems, IEnumerable<SceneObject> selection, bool withMasses, bool fullModel, bool solveFrames, bool force)
    {
        lastBuild = (buildStories, rebuild, withLoads, planItems, selection, withMasses, fullModel, solveFrames, force);
        if (buildStories || Layers.Count == 0)
        {
            CreateLayers();
        }
        LoadStories();
        ResetCache();
        GetSource().RecalculateAll(this, rebuild, force);

        // Sections need the materials indexed first (BuildEntityData reads PointIndexByNode).
        AssignMaterials();
        BuildEntityData();
        foreach (FramePlanItem frame in GetAllItemsWithChildren().OfType<FramePlanItem>().ToArray())
        {
            BuildWallPolygons(frame);
            IntersectWithFaces(frame);
        }
        foreach (FrameAnalysis analysis in Layers)
        {
            analysis.ApplyContactIntersections(this, planItems, selection, rebuild);
            // The storey's beams in plan with their half widths: a slab's ties and hatch lines end
            // short of a beam they meet by that much.
            analysis.WeightedSegments = analysis.GetAllElements().OfType<FramePlanItem>()
                .Where(beam => beam.PlanSegment != null && beam.IsBeam())
                .Select(beam => (beam.PlanSegment, beam.SectionHeight / 2)).ToList();
        }
        visibleItems = GetAllItemsWithChildren().OfType<DynamicValue>()
            .Where(wall => wall.IsSymmetric && wall.GetPrimaryKey() is AreaRef && wall.GetPointList().Count >= 4)
            .ToArray();
        foreach (FrameAnalysis analysis in Layers)
        {
            analysis.ApplyWallRegions(this, selection);
        }
        if (fullModel)
        {
            BuildOpenings();
            BuildPunchSections();
        }
        if (withLoads)
        {
            BuildSectionProfiles();
            ComputeLoads();
            DistributeLoads();
            foreach (FrameAnalysis analysis in Layers)
            {
                analysis.DistributeLoads(this, selection);
            }
            FillHatchRegions();
            ApplyHatching(this, selection);
            GenerateLoads();
            ConvertItemLists();
        }
        if (withMasses)
        {
            SectionStatsUpdater updater = new SectionStatsUpdater();
            updater.RecalcMode = solveFrames ? 1 : 0;
            updater.Samples = CollectMasses();
            foreach (FrameAnalysis analysis in Layers)
            {
                updater.UpdateSectionStats(analysis);
            }
        }
        else if (solveFrames)
        {
            foreach (FrameAnalysis analysis in Layers)
            {
                analysis.SolveDeflection();
            }
        }
        CheckLimits();
    }

    internal void Init(bool buildStories, bool rebuild, bool withLoads, IEnumerable<FramePlanItem> planItems, IEnumerable<SceneObject> selection, bool withMasses, bool fullModel, bool solveFrames, bool force)
        => Build(buildStories, rebuild, withLoads, planItems, selection, withMasses, fullModel, solveFrames, force);

    internal void Configure(bool buildStories, bool rebuild, bool withLoads, IEnumerable<FramePlanItem> planItems, IEnumerable<SceneObject> selection, bool withMasses, bool fullModel, bool solveFrames, bool force)
        => Build(buildStories, rebuild, withLoads, planItems, selection, withMasses, fullModel, solveFrames, force);

    internal void ModeL(bool buildStories, bool rebuild, bool withLoads, IEnumerable<FramePlanItem> planItems, IEnumerable<SceneObject> selection, bool withMasses, bool fullModel, bool solveFrames, bool force)
        => Build(buildStories, rebuild, withLoads, planItems, selection, withMasses, fullModel, solveFrames, force);

    /// <summary>
    /// Builds the model again with the arguments of its last build, so the tables read the
    /// building as it is now; a builder never built gets the whole model with its loads.
    /// </summary>
    internal void Update()
    {
        var args = lastBuild ?? (true, true, true, null, null, false, false, false, false);
        Build(args.Item1, args.Item2, args.Item3, args.Item4, args.Item5, args.Item6, args.Item7, args.Item8, args.Item9);
    }

    internal void Refresh() => Update();

    /// <summary>
    /// One analysed storey per storey of the model, from the lowest up (StoryInfo's Order; Next is
    /// the storey above), each at the base level plus the heights of the storeys up to it, and
    /// linked to the one below.
    /// </summary>
    private void CreateLayers()
    {
        Layers = new List<FrameAnalysis>();
        FrameAnalysis below = null;
        double elevation = BaseOffset;
        int ordinal = 0;
        foreach (StoryInfo story in GetSource().UIListStories.OrderBy(story => story.GetOrder()).ToArray())
        {
            elevation += story.GetAmount();
            below = new FrameAnalysis(this, GetSource(), this, story, elevation, ordinal++, below);
            Layers.Add(below);
        }
    }

    /// <summary>
    /// The masses of the model at its points, each load case counted with its scale
    /// (LoadCaseElement.ScaleProperty) as its share of the mass.
    /// </summary>
    private CacheStore CollectMasses()
    {
        CacheStore store = new CacheStore();
        Dictionary<string, double> factors = new Dictionary<string, double>();
        foreach (LoadCaseElement loadCase in GetSource().FrameElements)
        {
            object scale = ApplyConversions(loadCase, new ConversionKey[] { LoadCaseElement.ScaleProperty });
            if (scale is double factor && factor != 0d && !factors.ContainsKey(loadCase.GetName()))
            {
                factors[loadCase.GetName()] = factor;
            }
        }
        foreach (FrameAnalysis analysis in Layers)
        {
            analysis.ApplyLoadCase(factors, 1d, store.plainCache);
        }
        return store;
    }

    /// <summary>
    /// The openings and wall lines of every wall (GroupArrayHolder.BuildRegionLines), the walls
    /// and the frame members grouped by the elevation of their storey.
    /// </summary>
    private void BuildOpenings()
    {
        GroupArrayHolder holder = new GroupArrayHolder();
        holder.Owner = this;
        holder.LineGroups = GetAllItemsWithChildren().OfType<FramePlanItem>()
            .Where(frame => frame.Centerline != null && frame.GetOwnerModel() != null)
            .GroupBy(frame => frame.GetOwnerModel().GetElevation())
            .ToArray();
        foreach (IGrouping<double, DynamicValue> walls in GetAllItemsWithChildren().OfType<DynamicValue>()
            .Where(wall => wall.OuterRegion != null && wall.GetOwnerModel() != null)
            .GroupBy(wall => wall.GetOwnerModel().GetElevation())
            .ToArray())
        {
            holder.BuildRegionLines(walls);
        }
    }

    // ---- The punching checks (the punch report reads regionQueue through AnalysisDrawing.Add). ----

    /// <summary>
    /// One punching check (SectionCalculator) per loaded column of every storey: the storey's
    /// slabs and strips are the zones (region, effective depth, strength, thickness); each
    /// position of the storey's imported reactions (ArgumentInfo) is a load case (RegionBuilder)
    /// with the column, capital, shear reinforcement and walls found at it; the load cases that
    /// share their walls' state are checked together. A check's Result is the governing one that
    /// ComputeResult gives over its critical sections, whose sides off every zone are left out;
    /// with shear reinforcement the size factor is 1.
    /// </summary>
    private void BuildPunchSections()
    {
        regionQueue = new System.Collections.Concurrent.ConcurrentBag<SectionCalculator>();
        DelegateCache cache = DelegateCache.Instance;
        FramePlanItem[] columns = GetAllItemsWithChildren().OfType<FramePlanItem>().Where(frame => frame.Axis != null && frame.IsColumn()).ToArray();
        foreach (FrameAnalysis level in Layers)
        {
            StructuralMember[] members = level.GetAllElements().ToArray();
            RegionProfile[] profiles = members.OfType<RegionProfile>().ToArray();
            (devDept.Eyeshot.Entities.Region, double, double, double)[] zones = profiles.Where(cache.HasGgu).SelectMany(cache.ExpandRegionTuples)
                .Concat(profiles.Where(profile => !cache.HasGgu(profile) && cache.HasRegionRef(profile)).Select(cache.RegionTuple))
                .Concat(members.OfType<HatchFill>().Where(cache.HasRegionList).SelectMany(cache.ExpandStripTuples).Select(cache.ConvertRegionTuple))
                .ToArray();
            foreach (ArgumentInfo argument in GetSource().BindingSources.Where(item => item.GetSelectedStory() == level.GetSpec()))
            {
                double originX = argument.GetContentRow().GetX(level, true);
                double originY = argument.GetContentRow().GetY(level, true);
                List<(Point3D, RegionBuilder)> builders = argument.Sources.Where(cache.HasDataBinding)
                    .Select(input => (input.Bounds.X + originX, input.Bounds.Y + originY, input))
                    .GroupBy(cache.PairFromTriple)
                    .Select(group => (new Point3D(group.Key.Item1, group.Key.Item2, level.GetElevation()),
                        new RegionBuilder(group.Key.Item1, group.Key.Item2, group.Select(cache.GetTripleThird), argument.Entries.Where(cache.GetFlagValue), argument.Groups)))
                    .ToList();
                foreach (PlacedPoint capital in members.Where(cache.IsCircleEntity).Cast<PlacedPoint>())
                {
                    foreach ((Point3D, RegionBuilder) entry in builders.Where(new PointMatcher { Source = capital }.MatchesSourcePoint))
                    {
                        entry.Item2.Margins = capital;
                    }
                }
                foreach ((Point3D point, RegionBuilder builder) in builders)
                {
                    builder.Frame = members.Where(cache.IsFaceItem).Cast<RegionHatch>().FirstOrDefault(hatch => AnnotationToolCommand.AreEqual2D(point.X, point.Y, hatch.BasePoint.X, hatch.BasePoint.Y, 1E-07));
                    builder.Items.AddRange(members.Where(cache.IsSpecialWire).Cast<DynamicValue>().Where(wall => wall.Patch != null && wall.Patch.IsPointInside(new Point3D(point.X, point.Y))));
                    builder.Outline = builder.Source = columns.FirstOrDefault(column => AnnotationToolCommand.IsPointOnSegment(point, column.Axis, -0.01, 0.01));
                    builder.Build();
                }
                foreach (RegionBuilder[] loadCases in builders.Where(cache.HasNoSub).Select(entry => new[] { entry.Item2 })
                    .Concat(builders.Where(cache.HasSub).GroupBy(cache.GetSub).Select(group => group.Select(cache.GetLink).ToArray())))
                {
                    SectionCalculator calculator = new SectionCalculator(zones, loadCases, this);
                    calculator.ComponentCount = level.GetOrdinal();
                    HashSet<(RegionHatch, (double, double))> hatches = new HashSet<(RegionHatch, (double, double))>(loadCases.Where(load => load.Frame != null).Select(load => (load.Frame, (load.Width, load.Height))));
                    // A section whose outline could not be made keeps no regions (its constructor stops early).
                    calculator.Result = (calculator.Regions ?? new List<devDept.Eyeshot.Entities.Region>()).Select(region => calculator.ComputeResult(region, PerimeterSegments(region, calculator.Margin, zones), hatches, hatches.Count > 0))
                        .OrderBy(result => result.DemandCapacityRatio).LastOrDefault() ?? new SectionResult();
                    regionQueue.Add(calculator);
                }
            }
        }
    }

    /// <summary>
    /// The sides of a critical section as ComputeResult takes them: each side of its outline with
    /// the effective depth, flagged (left out) where its middle lies on no zone (past the slab's
    /// edge or in an opening).
    /// </summary>
    private static IList<(Segment2D, double, bool)> PerimeterSegments(devDept.Eyeshot.Entities.Region region, double depth, IEnumerable<(devDept.Eyeshot.Entities.Region, double, double, double)> zones)
    {
        IList<Point3D> points = GeometryHelper.SampleOutlinePoints(region.ContourList[0], 30, 30);
        List<(Segment2D, double, bool)> sides = new List<(Segment2D, double, bool)>();
        for (int i = 0; i + 1 < points.Count; i++)
        {
            Point3D middle = new Point3D((points[i].X + points[i + 1].X) / 2, (points[i].Y + points[i + 1].Y) / 2);
            sides.Add((new Segment2D(points[i], points[i + 1]), depth, !zones.Any(zone => zone.Item1.IsPointInside(middle))));
        }
        return sides;
    }

    // ---- The earth pressure of a strip (FillHatchRegions). ----

    /// <summary>
    /// The earth pressure at one depth of a wall below an edge of the soil: a PressureLoad made
    /// from the soil sheet and the edge (its start station the level z, its end the top of the
    /// soil, its elevation the water level, its span the soil depth; the sheet's unit weight,
    /// friction angle and cohesion; the edge's surcharge; the sheet's soil kind; the engine's
    /// seismic acceleration and the layout's factor, in the order PressureLoad takes them) and its
    /// four parts in the order the walls add them up (the soil pressure, the water pressure, the
    /// surcharge, the active pressure). A layered sheet takes its unit weight and friction angle
    /// from the layer the depth lies in (the layers are ordered by their depth).
    /// The acceleration (0.2 to 0.35) goes to PressureLoad's Roughness: its seismic active
    /// pressure takes the angle atan(0.2 x Roughness / 0.35), scaled to the largest acceleration;
    /// as the MinimumRate floor (pressure >= rate x depth) it would outweigh any soil pressure.
    /// </summary>
    private (double, double, double, double, PressureLoad) ComputeStripLoads(double z, double top, double waterLevel, double depth,
        double unitWeight, double frictionAngle, double cohesion, double surcharge, DirectionInfo soilKind,
        double roughness, double minimumRate, List<(double, double, double)> layers)
    {
        if (layers != null)
        {
            double below = top - z;
            foreach ((double, double, double) layer in layers)
            {
                if (layer.Item1 <= below)
                {
                    unitWeight = layer.Item2;
                    frictionAngle = layer.Item3;
                }
            }
        }
        PressureLoad pressure = new PressureLoad(string.Empty, null, 1d, null, z, top, waterLevel, depth, unitWeight, frictionAngle, cohesion, surcharge, soilKind, roughness, minimumRate);
        return (pressure.BaseValue, pressure.Correction, pressure.Sideways, pressure.Residual, pressure);
    }

    // ---- The wind sections (ComputeLoads). ----

    /// <summary>
    /// Cuts the wall and roof faces with the vertical plane x' = <paramref name="offset"/> of the
    /// plan turned by <paramref name="turn"/> (x' = x cos turn + y sin turn; the plan position
    /// <paramref name="position"/> is the cut's coordinate before the sign of the turn) and adds
    /// one section per chain of cut lines to <paramref name="sections"/>. A section's plane runs
    /// along the wind (<paramref name="windAngle"/>) and up, so its points are (along the wind,
    /// height); each chain runs from its downwind end to its upwind end (a closed chain the other
    /// way round, as ComputeLoads walks it), and the faces that meet at its inner joints are
    /// linked as neighbours. <paramref name="spacing"/> is the strip of the model a section
    /// stands for: the cut lines shorter than a thousandth of it are dropped.
    /// </summary>
    private void SliceSections(double position, double offset, double turn, double windAngle, DynamicValue[] members, List<AngleSection> sections, double spacing)
    {
        const double joinTolerance = 0.5;
        double cos = Math.Cos(turn);
        double sin = Math.Sin(turn);
        Vector3D along = new Vector3D(Math.Cos(windAngle), Math.Sin(windAngle), 0d);
        Point3D origin = new Point3D(offset * cos, offset * sin, 0d);
        devDept.Geometry.Plane plane = new devDept.Geometry.Plane(origin, along, Vector3D.AxisZ);

        // The cut line of each face: the crossings of its edges with the plane, paired along the
        // line (a concave face gives several pieces).
        List<(Point2D, Point2D, DynamicValue)> cuts = new List<(Point2D, Point2D, DynamicValue)>();
        foreach (DynamicValue member in members)
        {
            List<Point3D> points = member.GetPointList();
            if (points == null || points.Count < 3)
            {
                continue;
            }
            double Side(Point3D point) => point.X * cos + point.Y * sin - offset;
            // A face lying in the cut plane is seen edge-on by no section.
            if (points.All(point => Math.Abs(Side(point)) < 1E-09))
            {
                continue;
            }
            List<Point2D> crossings = new List<Point2D>();
            for (int i = 0; i < points.Count; i++)
            {
                Point3D first = points[i];
                Point3D second = points[(i + 1) % points.Count];
                double a = Side(first);
                double b = Side(second);
                if (Math.Abs(a) < 1E-09)
                {
                    crossings.Add(plane.Project(first));
                }
                else if (a * b < 0d)
                {
                    double t = a / (a - b);
                    crossings.Add(plane.Project(new Point3D(first.X + t * (second.X - first.X), first.Y + t * (second.Y - first.Y), first.Z + t * (second.Z - first.Z))));
                }
            }
            Vector2D direction = crossings.Count > 1 ? new Vector2D(crossings.Last().X - crossings[0].X, crossings.Last().Y - crossings[0].Y) : null;
            if (direction == null)
            {
                continue;
            }
            Point2D[] ordered = crossings
                .Select(point => (point, key: point.X * direction.X + point.Y * direction.Y))
                .OrderBy(entry => entry.key)
                .Select(entry => entry.point)
                .ToArray();
            for (int i = 0; i + 1 < ordered.Length; i += 2)
            {
                if (ordered[i].DistanceTo(ordered[i + 1]) > spacing / 1000d)
                {
                    cuts.Add((ordered[i], ordered[i + 1], member));
                }
            }
        }
        if (cuts.Count == 0)
        {
            return;
        }

        // The joints, shared by every cut line that ends there.
        List<GraphNode> nodes = new List<GraphNode>();
        GraphNode NodeAt(Point2D point)
        {
            GraphNode node = nodes.FirstOrDefault(existing => existing.Position().DistanceTo(point) <= joinTolerance);
            if (node == null)
            {
                node = new GraphNode(point.X, point.Y, joinTolerance);
                nodes.Add(node);
            }
            return node;
        }
        List<PipeSegment> pieces = new List<PipeSegment>();
        foreach ((Point2D, Point2D, DynamicValue) cut in cuts)
        {
            GraphNode start = NodeAt(cut.Item1);
            GraphNode end = NodeAt(cut.Item2);
            if (start == end)
            {
                continue;
            }
            PipeSegment piece = new PipeSegment(start, end, 0d, cut.Item3, false);
            start.GetEdges().Add(piece);
            end.GetPendingEdges().Add(piece);
            pieces.Add(piece);
        }

        // The chains: from a joint where the lines do not go on in one way (an end or a branch)
        // along the joints with two lines, then whatever is left as closed rings.
        IEnumerable<PipeSegment> At(GraphNode node) => node.GetEdges().Concat(node.GetPendingEdges());
        HashSet<PipeSegment> used = new HashSet<PipeSegment>();
        List<List<(PipeSegment, double, GraphNode, GraphNode)>> chains = new List<List<(PipeSegment, double, GraphNode, GraphNode)>>();
        List<(PipeSegment, double, GraphNode, GraphNode)> Walk(GraphNode from, PipeSegment first)
        {
            List<(PipeSegment, double, GraphNode, GraphNode)> chain = new List<(PipeSegment, double, GraphNode, GraphNode)>();
            GraphNode node = from;
            PipeSegment piece = first;
            while (piece != null && used.Add(piece))
            {
                GraphNode next = piece.GetStartNode() == node ? piece.GetEndNode() : piece.GetStartNode();
                chain.Add((piece, node.Position().DistanceTo(next.Position()), node, next));
                node = next;
                PipeSegment[] onward = At(node).Where(other => !used.Contains(other)).ToArray();
                piece = At(node).Count() == 2 && onward.Length == 1 ? onward[0] : null;
            }
            return chain;
        }
        foreach (GraphNode node in nodes.Where(node => At(node).Count() != 2))
        {
            foreach (PipeSegment piece in At(node).ToArray())
            {
                if (!used.Contains(piece))
                {
                    chains.Add(Walk(node, piece));
                }
            }
        }
        foreach (PipeSegment piece in pieces)
        {
            if (!used.Contains(piece))
            {
                chains.Add(Walk(piece.GetStartNode(), piece));
            }
        }

        foreach (List<(PipeSegment, double, GraphNode, GraphNode)> found in chains.Where(entry => entry.Count > 0))
        {
            List<(PipeSegment, double, GraphNode, GraphNode)> chain = found;
            bool closed = chain.Count > 2 && chain.First().Item3 == chain.Last().Item4;
            // Open chains run downwind to upwind; closed ones are kept clockwise, ComputeLoads
            // turns them round.
            bool reverse = closed
                ? SignedArea(chain) > 0d
                : chain.First().Item3.GetX() < chain.Last().Item4.GetX();
            if (reverse)
            {
                chain = chain.AsEnumerable().Reverse().Select(entry => (entry.Item1, entry.Item2, entry.Item4, entry.Item3)).ToList();
            }
            AngleSection section = new AngleSection();
            section.SetStartOffset(position);
            section.SetBaseAngle(windAngle);
            section.SetPlane(plane);
            section.SetClosedLoop(closed);
            section.Segments = chain;
            section.Complete();
            sections.Add(section);
        }
    }

    private static double SignedArea(List<(PipeSegment, double, GraphNode, GraphNode)> chain)
    {
        double area = 0d;
        foreach ((PipeSegment, double, GraphNode, GraphNode) entry in chain)
        {
            area += entry.Item3.GetX() * entry.Item4.GetY() - entry.Item4.GetX() * entry.Item3.GetY();
        }
        return area / 2d;
    }

    internal sealed partial class AngleSection
    {
        /// <summary>
        /// Works out what the wind pass reads from a section made of its segments: its outline
        /// (the chain's points), its height and its width along the wind, its slope as the
        /// wind-wise weighted mean of the segments' folded angles (the taper the pass compares
        /// between directions), its roof pitch as the steepest segment in degrees (walls read as
        /// level), and links the faces that meet at its inner joints. The height and gust factors
        /// of the pressure come with the user's exposure factor (ComputeLoads multiplies the base
        /// pressure by it), so the section's own factors (miter limit and corner radius) are 1.
        /// </summary>
        internal void Complete()
        {
            List<Point2D> points = this.Segments.Select(entry => entry.Item3.Position()).ToList();
            points.Add(this.Segments.Last().Item4.Position());
            this.SetOutline(points);
            this.Height = points.Max(point => point.Y) - points.Min(point => point.Y);
            this.SetWidth(points.Max(point => point.X) - points.Min(point => point.X));
            (double, double)[] spans = this.Segments.Select(this.GetSegmentLengthAndAngle).Where(pair => pair.Item1 > 0d).ToArray();
            double total = spans.Sum(pair => pair.Item1);
            this.SetTaper(total > 0d ? spans.Sum(pair => pair.Item1 * pair.Item2) / total : 0d);
            this.SetSweepAngle(this.Segments.Max(this.GetSegmentAngle));
            this.SetMiterLimit(1d);
            this.SetCornerRadius(1d);
            this.LayoutJoints(this.Segments, points.First(), points.Last(), new List<(Point2D, List<Point2D>)>());
        }
    }
}
