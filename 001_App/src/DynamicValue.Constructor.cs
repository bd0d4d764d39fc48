/*
 * Builds one plan member from a scene object, resolving its attached record and relation data and
 * then deriving geometry according to the source's kind. End scale factors and section specs are
 * cached per analysis model in stylesByKey and statesByKey, so members that share a style or a
 * record reuse the first computed value. Flagged elements yield a polygon and an inclination, area
 * references yield a vertical quadrilateral with an optional opening and the remaining wall
 * intervals, and constraints yield a guide line. Any exception inside the main block marks the
 * member through IsValidated and logs the message against the source. A final duplicate-point
 * check then reports errors to the owner model's diagnostics.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using devDept.Eyeshot.Entities;

internal sealed partial class DynamicValue : StructuralMember
{
    internal List<Segment3D> Segments = new List<Segment3D>();
    internal List<Point3D> Points = new List<Point3D>();
    internal HashSet<(int, BreakPoint)> VisitedKeys = new HashSet<(int, BreakPoint)>();
    internal List<(double, double, double, double, bool)> Spans = new List<(double, double, double, double, bool)>();
    internal List<double> Distances = new List<double>();
    internal List<(double, bool, bool)> Offsets = new List<(double, bool, bool)>();
    internal List<Point3D[]> PointGroups = new List<Point3D[]>();
    internal List<(Point3D, Point3D, double, double, double, double)> SegmentPairs = new List<(Point3D, Point3D, double, double, double, double)>();
    internal List<(Point3D, Point3D, double, double, double, double)> PendingSegmentPairs = new List<(Point3D, Point3D, double, double, double, double)>();
    internal ConcurrentBag<(double, double, double, double, double, double, FramePlanItem, bool)> ResultItems = new ConcurrentBag<(double, double, double, double, double, double, FramePlanItem, bool)>();
    internal ConcurrentBag<(double, double, double, double, double, double, FramePlanItem, bool)> PendingResults = new ConcurrentBag<(double, double, double, double, double, double, FramePlanItem, bool)>();
    /// <summary>
    /// Seeded with one range from 0 to 1, so the full parameter span is present before anything
    /// else is added; every other collection here starts empty.
    /// </summary>
    internal List<(double, double)> ParameterRanges = new List<(double, double)>(new (double, double)[] { (0d, 1d) });
    internal object SyncRoot = new object();

    internal List<Region> Regions = new List<Region>();

    internal List<Segment3D> ContourSegments = new List<Segment3D>();
    internal List<Segment3D> HatchSegments = new List<Segment3D>();
    internal List<Segment3D> BoundarySegments = new List<Segment3D>();
    internal List<Segment3D> OutlineSegments = new List<Segment3D>();
    /// <summary>
    /// Default layout, which the constructor replaces only when the source is an ArcEntity that
    /// passes the area checks.
    /// </summary>
    internal LayoutInfo Layout = new LayoutInfo(LayoutMode.Standard);
    internal List<(FramePlanItem, double, double, double, double)> MemberLoads = new List<(FramePlanItem, double, double, double, double)>();

    internal HashSet<DynamicValue> ConnectedElements = new HashSet<DynamicValue>();
    internal HashSet<DynamicValue> ProcessedElements = new HashSet<DynamicValue>();
    internal Dictionary<(double, double, RegionBuilder2.LayerKey, bool, RegionBuilder2.ElementKind), (double, string, Vector3D)> StyleCache = new Dictionary<(double, double, RegionBuilder2.LayerKey, bool, RegionBuilder2.ElementKind), (double, string, Vector3D)>();
    internal Dictionary<double, (double, Vector3D)> DirectionCache = new Dictionary<double, (double, Vector3D)>();
    internal List<(DynamicValue, double, Vector3D)> NeighborOffsets = new List<(DynamicValue, double, Vector3D)>();
    internal List<(DynamicValue, double, Vector3D)> Neighbors = new List<(DynamicValue, double, Vector3D)>();
    internal string Label2 = string.Empty;
    /// <summary>
    /// Default width of 200, which the constructor overwrites from AreaRef.WidthKey when the source
    /// is an area reference.
    /// </summary>
    internal double Width2 = 200d;
    /// <summary>
    /// Default height of 300, which the constructor replaces only in compact UI mode for area
    /// references that pass validation.
    /// </summary>
    internal double Height2 = 300d;
    internal List<(double, double, double)> ControlPoints2 = new List<(double, double, double)>();
    /// <summary>
    /// Multiplier applied to Cost after all cost contributions are summed; it stays 1 unless the
    /// area is an OffsetKind.
    /// </summary>
    internal double ScaleFactor = 1d;

    /// <summary>
    /// Callers may pass explicit points and a depth. When points are null, positions are read from
    /// the source's nodes or corners, and target falls back to source when it is null.
    /// </summary>
    internal DynamicValue(AnnotationToolCommand command, Dialogs.ICalcerHost host, SceneObject source, SceneObject target, EntityRecord record, FrameAnalysis analysis, string name, Point3D[] points = null, double depth = 0d, StructuralMember owner = null) : base(command, host, analysis, source, target, name, owner)
    {
        if (points != null)
        {
            // Every passed point is snapped through the source before use, so all later geometry
            // sees snapped coordinates.
            points = points.Select(GetSource().Snap).ToArray();
        }
        Depth = depth;
        if (target == null)
        {
            target = source;
        }
        // Everything up to LoadEntities runs inside this try. A failure at any step, such as
        // indexing a point list shorter than the code expects, skips the rest and goes to the
        // catch below.
        try
        {
            // Set first so that non-relation targets keep the passed record; a relation target
            // replaces it below with its action type.
            Attachment = record;
            if (target is EntityRelation)
            {
                // For a relation target, the two key states, the action type used as Attachment,
                // and the rotation stored in cachedLength are all read from the relation, not from
                // the source.
                InitialState = EvaluateQuery(target, new CalcerKey[] { SceneObject.PrimaryKeyProperty });
                FinalState = EvaluateQuery(target, new CalcerKey[] { SceneObject.SecondaryKeyProperty });
                Attachment = EvaluateQuery(target, new CalcerKey[] { EntityRelation.ActionRawType });
                cachedLength = EvaluateQuery(target, new CalcerKey[] { EntityRelation.RotationProperty });
                DeckFilledSection filledDeck = Attachment as DeckFilledSection;
                if (filledDeck != null)
                {
                    Length = EvaluateQuery(filledDeck, new CalcerKey[] { DeckFilledSection.LengthKey });
                    // In the real-beams plan view, the beam placement is mapped to a rotation
                    // code: bottom is 1, middle is 2, top is 3. A missing beam gives Undefined and
                    // 0, while any other placement leaves Rotation unchanged.
                    if (PrilaFens.WinMain.ShowRealBeamsPlan)
                    {
                        BeamEntity beam = EvaluateQuery(source, new CalcerKey[] { IFlaggedElement.BeamKey }) as BeamEntity;
                        if (beam != null)
                        {
                            Placement = beam.Placement;
                            if (Placement == PlacementInfo.Bottom)
                            {
                                Rotation = 1d;
                            }
                            else if (Placement == PlacementInfo.Middle)
                            {
                                Rotation = 2d;
                            }
                            else if (Placement == PlacementInfo.Top)
                            {
                                Rotation = 3d;
                            }
                        }
                        else
                        {
                            Placement = PlacementInfo.Undefined;
                            Rotation = 0d;
                        }
                    }
                }
                // IsEnabled3 becomes true for one-way curved entities (but never in the real-beams
                // view), for filled decks, and for CalcElementBase records whose linked config
                // kind is Deck. Other attachments leave it unchanged.
                if (Attachment is CurvedEntity)
                {
                    IsEnabled3 = (bool)analysis.ResolveCached(Attachment, new CalcerKey[] { CurvedEntity.OneWay });
                    if (PrilaFens.WinMain.ShowRealBeamsPlan)
                    {
                        IsEnabled3 = false;
                    }
                }
                else if (Attachment is DeckFilledSection)
                {
                    IsEnabled3 = true;
                }
                else if (Attachment is CalcElementBase)
                {
                    ConfigRecord config = analysis.ResolveCached(Attachment, new CalcerKey[] { CalcElementBase.LinkedItemsDescriptor });
                    if (config.Kind == SlabType.Deck)
                    {
                        IsEnabled3 = true;
                    }
                }
                // IsSelected is set only for non-curved CalcElementBase records whose config kind
                // is not Deck, excluding two specific record names.
                if (Attachment is CalcElementBase && !(Attachment is CurvedEntity) && Attachment.GetName() != StringDecoder.GetString(994825215) && Attachment.GetName() != StringDecoder.GetString(994825198))
                {
                    ConfigRecord config = analysis.ResolveCached(Attachment, new CalcerKey[] { CalcElementBase.LinkedItemsDescriptor });
                    if (config.Kind != SlabType.Deck)
                    {
                        IsSelected = true;
                    }
                }
            }
            // Both caps start as unit factors. This means a member whose source has no start
            // style, or no end style, still has defined factors at both ends.
            if (Attachment != null)
            {
                StartCap = ScaleFactors.CreateUnit();
                EndCap = ScaleFactors.CreateUnit();
                DynamicResult24 startStyle = EvaluateQuery(source, new CalcerKey[] { EntityRelation.UseRaw });
                // A cache hit in the model's stylesByKey reuses the factors already built for this
                // style. On a miss, all ten factors are read from the style and stored under it,
                // so later members with the same style take the cached branch.
                if (startStyle != null && analysis.Model.stylesByKey.TryGetValue(startStyle, out var cachedStart))
                {
                    StartCap = cachedStart;
                }
                else if (startStyle != null)
                {
                    StartCap.FactorD = EvaluateQuery(startStyle, new CalcerKey[] { DynamicResult24.MassFactor });
                    StartCap.FactorF = EvaluateQuery(startStyle, new CalcerKey[] { DynamicResult24.StiffnessFactor });
                    StartCap.FactorE = EvaluateQuery(startStyle, new CalcerKey[] { DynamicResult24.DampingFactor });
                    StartCap.FactorA = EvaluateQuery(startStyle, new CalcerKey[] { DynamicResult24.HeightFactor });
                    StartCap.FactorC = EvaluateQuery(startStyle, new CalcerKey[] { DynamicResult24.DepthFactor });
                    StartCap.FactorB = EvaluateQuery(startStyle, new CalcerKey[] { DynamicResult24.WidthFactor });
                    StartCap.FactorG = EvaluateQuery(startStyle, new CalcerKey[] { DynamicResult24.StrengthFactor });
                    StartCap.FactorH = EvaluateQuery(startStyle, new CalcerKey[] { DynamicResult24.DuctilityFactor });
                    StartCap.FactorI = EvaluateQuery(startStyle, new CalcerKey[] { DynamicResult24.UnitWeightFactor });
                    StartCap.FactorJ = EvaluateQuery(startStyle, new CalcerKey[] { DynamicResult24.UnitLengthFactor });
                    analysis.Model.stylesByKey[startStyle] = StartCap;
                }
                DynamicResult24 endStyle = EvaluateQuery(source, new CalcerKey[] { EntityRelation.UseRawDesign });
                if (endStyle != null && analysis.Model.stylesByKey.TryGetValue(endStyle, out var cachedEnd))
                {
                    EndCap = cachedEnd;
                }
                else if (endStyle != null)
                {
                    EndCap.FactorD = EvaluateQuery(endStyle, new CalcerKey[] { DynamicResult24.MassFactor });
                    EndCap.FactorF = EvaluateQuery(endStyle, new CalcerKey[] { DynamicResult24.StiffnessFactor });
                    EndCap.FactorE = EvaluateQuery(endStyle, new CalcerKey[] { DynamicResult24.DampingFactor });
                    EndCap.FactorA = EvaluateQuery(endStyle, new CalcerKey[] { DynamicResult24.HeightFactor });
                    EndCap.FactorC = EvaluateQuery(endStyle, new CalcerKey[] { DynamicResult24.DepthFactor });
                    EndCap.FactorB = EvaluateQuery(endStyle, new CalcerKey[] { DynamicResult24.WidthFactor });
                    EndCap.FactorG = EvaluateQuery(endStyle, new CalcerKey[] { DynamicResult24.StrengthFactor });
                    EndCap.FactorH = EvaluateQuery(endStyle, new CalcerKey[] { DynamicResult24.DuctilityFactor });
                    EndCap.FactorI = EvaluateQuery(endStyle, new CalcerKey[] { DynamicResult24.UnitWeightFactor });
                    EndCap.FactorJ = EvaluateQuery(endStyle, new CalcerKey[] { DynamicResult24.UnitLengthFactor });
                    analysis.Model.stylesByKey[endStyle] = EndCap;
                }
                // With no end style, the end cap takes the start cap's factors, so a single style
                // describes both ends.
                if (endStyle == null)
                {
                    EndCap = StartCap;
                }
                // Constraint sources ignore any styles read above, and both caps are rebuilt from
                // the constructor's depth argument.
                if (source is ConstraintKind)
                {
                    StartCap = new ScaleFactors(depth);
                    EndCap = new ScaleFactors(depth);
                }
                // A section spec is computed once per attachment per model: records already in
                // statesByKey, or carrying one specific name, are skipped here.
                if (Attachment.GetName() != StringDecoder.GetString(994825198) && !analysis.Model.statesByKey.ContainsKey(Attachment))
                {
                    double pressure = 0d;
                    // Extra pressure enters the spec only when the member is capped and the
                    // attachment is a root item; otherwise the spec carries a pressure of 0.
                    if (IsCapped() && Attachment.IsRootItem())
                    {
                        double extraPressure = EvaluateQuery(Attachment, new CalcerKey[] { EntityRecord.Pressure });
                        pressure += extraPressure;
                    }
                    // Marker plots take their depth from the record's spacing and their two
                    // material values from the material object, with no rib or deck flags.
                    if (Attachment is MarkerPlot)
                    {
                        ConvertedValue material = EvaluateQuery(Attachment, new CalcerKey[] { MarkerPlot.MaterialKey });
                        ConfigRecord config = EvaluateQuery(Attachment, new CalcerKey[] { MarkerPlot.ConfigKey });
                        double firstValue = EvaluateQuery(material, new CalcerKey[] { ConvertedValue.PrimaryProperty });
                        double secondValue = EvaluateQuery(material, new CalcerKey[] { ConvertedValue.SecondaryProperty });
                        cachedArea = EvaluateQuery(Attachment, new CalcerKey[] { EntityRecord.Spacing });
                        SegmentSpec spec = new SegmentSpec(cachedArea, firstValue, secondValue, config.Kind, false, false, false, pressure);
                        analysis.Model.statesByKey[Attachment] = spec;
                    }
                    else
                    {
                        bool isRibbed = false;
                        bool isDeck = false;
                        bool isSolidDeck = false;
                        if (Attachment is DeckFilledSection)
                        {
                            // A filled deck is always ribbed and a deck. The spec depth is the
                            // slab depth plus the rib depth, and the rib pitch is the spacing plus
                            // the rib width; for example, slab 60 and rib 50 give a depth of 110,
                            // and spacing 150 with width 50 gives a pitch of 200.
                            isRibbed = true;
                            isDeck = true;
                            ConvertedValue deckShape = EvaluateQuery(Attachment, new CalcerKey[] { DeckFilledSection.SelfLiteral });
                            double firstValue = EvaluateQuery(deckShape, new CalcerKey[] { ConvertedValue.PrimaryProperty });
                            double secondValue = EvaluateQuery(deckShape, new CalcerKey[] { ConvertedValue.SecondaryProperty });
                            cachedArea = EvaluateQuery(Attachment, new CalcerKey[] { DeckFilledSection.InputALiteral });
                            double slabDepth = EvaluateQuery(Attachment, new CalcerKey[] { DeckFilledSection.InputALiteral });
                            double ribDepth = EvaluateQuery(Attachment, new CalcerKey[] { DeckFilledSection.InputDLiteral });
                            double ribWidth = EvaluateQuery(Attachment, new CalcerKey[] { DeckFilledSection.InputELiteral });
                            double ribSpacing = EvaluateQuery(Attachment, new CalcerKey[] { DeckFilledSection.InputCLiteral });
                            cachedArea = slabDepth + ribDepth;
                            double pitch = ribSpacing + ribWidth;
                            // Both sections use the same depths and rib widths. The second uses a
                            // pitch 1000 times larger, and the two radii of gyration become the
                            // spec's top and bottom heights.
                            SectionCalculator2.SectionResult topSection = SectionCalculator2.ComputeTrapezoidSection(cachedArea, slabDepth, ribWidth, ribWidth, pitch);
                            SectionCalculator2.SectionResult bottomSection = SectionCalculator2.ComputeTrapezoidSection(cachedArea, slabDepth, ribWidth, ribWidth, pitch * 1000d);
                            SegmentSpec spec = new SegmentSpec(cachedArea, firstValue, secondValue, SlabType.Deck, isRibbed, isDeck, isSolidDeck, pressure);
                            spec.TopHeight = topSection.RadiusOfGyration;
                            spec.BottomHeight = bottomSection.RadiusOfGyration;
                            analysis.Model.statesByKey[Attachment] = spec;
                        }
                        else if (Attachment is CalcElementBase && Attachment.GetName() != StringDecoder.GetString(994825215) && Attachment.GetName() != StringDecoder.GetString(994825198))
                        {
                            ConfigRecord config = EvaluateQuery(Attachment, new CalcerKey[] { CalcElementBase.LinkedItemsDescriptor });
                            // From the config, Waffle or Deck kinds count as ribbed and only Deck
                            // counts as a deck. The specific deck section types below then force
                            // these flags on, and the solid deck also sets isSolidDeck.
                            isRibbed = config.Kind == SlabType.Waffle || config.Kind == SlabType.Deck;
                            isDeck = config.Kind == SlabType.Deck;
                            cachedArea = EvaluateQuery(Attachment, new CalcerKey[] { EntityRecord.Spacing });
                            ConvertedValue shape = EvaluateQuery(Attachment, new CalcerKey[] { CalcElementBase.Shape });
                            double firstValue = EvaluateQuery(shape, new CalcerKey[] { ConvertedValue.PrimaryProperty });
                            double secondValue = EvaluateQuery(shape, new CalcerKey[] { ConvertedValue.SecondaryProperty });
                            if (Attachment is DeckUnfilledSection)
                            {
                                isRibbed = true;
                                isDeck = true;
                            }
                            else if (Attachment is DeckSolidSection)
                            {
                                isRibbed = true;
                                isDeck = true;
                                isSolidDeck = true;
                            }
                            // For sections that are not curved, both heights default to the spec
                            // depth, so only curved entities get radii of gyration computed here.
                            double topHeight = cachedArea;
                            double bottomHeight = cachedArea;
                            if (Attachment is CurvedEntity)
                            {
                                double ribDepth = EvaluateQuery(Attachment, new CalcerKey[] { CurvedEntity.SlabThickness });
                                double topWidth = EvaluateQuery(Attachment, new CalcerKey[] { CurvedEntity.StemWidthTop });
                                double bottomWidth = EvaluateQuery(Attachment, new CalcerKey[] { CurvedEntity.StemWidthBottom });
                                double spacingX = EvaluateQuery(Attachment, new CalcerKey[] { CurvedEntity.RibSpacing1 });
                                double spacingY = EvaluateQuery(Attachment, new CalcerKey[] { CurvedEntity.RibSpacing2 });
                                // For curved entities the one-way flag replaces the deck flag
                                // derived from the config. The section radius is computed
                                // separately for each rib spacing direction.
                                isDeck = EvaluateQuery(Attachment, new CalcerKey[] { CurvedEntity.OneWay });
                                SectionCalculator2.SectionResult sectionX = SectionCalculator2.ComputeTrapezoidSection(cachedArea, ribDepth, topWidth, bottomWidth, spacingX);
                                SectionCalculator2.SectionResult sectionY = SectionCalculator2.ComputeTrapezoidSection(cachedArea, ribDepth, topWidth, bottomWidth, spacingY);
                                topHeight = sectionX.RadiusOfGyration;
                                bottomHeight = sectionY.RadiusOfGyration;
                                // A one-way curved entity uses the rib depth itself as its bottom
                                // height, in place of the second radius of gyration.
                                if (isDeck)
                                {
                                    bottomHeight = ribDepth;
                                }
                            }
                            SegmentSpec spec = new SegmentSpec(cachedArea, firstValue, secondValue, config.Kind, isRibbed, isDeck, isSolidDeck, pressure);
                            spec.TopHeight = topHeight;
                            spec.BottomHeight = bottomHeight;
                            analysis.Model.statesByKey[Attachment] = spec;
                        }
                    }
                }
                // Whatever the branches above stored in cachedArea, the member ends up holding the
                // record's spacing value here. The deck sums computed above live only in the
                // cached spec.
                cachedArea = EvaluateQuery(Attachment, new CalcerKey[] { EntityRecord.Spacing });
            }
            // The neighbour, child and link lists are created fresh for every member, whether or
            // not an attachment exists, so later code can add to them without null checks.
            Neighbors2 = new List<(DynamicValue, double)>();
            Children = new List<(DynamicValue, double)>();
            Links = new List<(Anchor, bool)>();
            if (Attachment != null)
            {
                (bool, byte, byte, byte, byte)? color = EvaluateQuery(Attachment, new CalcerKey[] { CalcerKeys2.ColorKey });
                // The color query returns a nullable tuple of a flag followed by alpha, red, green
                // and blue bytes. An override is set only when a value exists and its flag is
                // true; otherwise ColorOverride stays null.
                if (!color.HasValue)
                {
                    ColorOverride = null;
                }
                else if (color.Value.Item1)
                {
                    ColorOverride = System.Windows.Media.Color.FromArgb(color.Value.Item2, color.Value.Item3, color.Value.Item4, color.Value.Item5);
                }
                else
                {
                    ColorOverride = null;
                }
            }
            // A constraint with explicit points needs at least two points. Its guide runs from the
            // first to the second point, and the member is marked for the shortened duplicate
            // check at the end.
            if (source is ConstraintKind && points != null)
            {
                hasPendingUpdate = true;
                PlanarPoints = new List<Point3D>(points);
                Guide = new Line(PlanarPoints[0], PlanarPoints[1]);
                Material = ArcMode.Horizontal;
            }
            if (source is IPlaceholder && points != null)
            {
                // Placeholders keep the passed points as given. Links are created from the
                // finish's bounds only when a finish exists and the attachment does not carry one
                // specific name.
                PlanarPoints = new List<Point3D>(points);
                Finish = EvaluateQuery(target, new CalcerKey[] { IPlaceholder.ItemsField });
                if (Finish != null && Attachment.GetName() != StringDecoder.GetString(994825215))
                {
                    double shrink = 0d;
                    if (Finish != null)
                    {
                        shrink = EvaluateQuery(Finish, new CalcerKey[] { ArgSet.WidthProperty });
                    }
                    Cost = EvaluateQuery(Finish, new CalcerKey[] { ArgSet.SortOrderProperty });
                    DirectionInfo direction = EvaluateQuery(Finish, new CalcerKey[] { ArgSet.ScaleProperty });
                    Bounds bounds = EvaluateQuery(Finish, new CalcerKey[] { ArgSet.SectionProperty });
                    bool flag = EvaluateQuery(Finish, new CalcerKey[] { ArgSet.IsActiveProperty });
                    if (bounds != null)
                    {
                        // Anchors whose unit is null are dropped before wrapping, so Links holds
                        // only anchors that resolved to a unit.
                        Links.AddRange(bounds.CreateResults(command, shrink, flag, this, direction.Orientation == Orientation2.Default, Offset, false).Where(anchor => anchor.GetUnit() != null).Select(WrapWithOffsetFlag));
                    }
                }
            }
            IFlaggedElement flagged = source as IFlaggedElement;
            if (flagged != null)
            {
                // Flagged elements use the full duplicate check on all planar points at the end,
                // not the shortened check on the first two points.
                hasPendingUpdate = false;
                Bulge = EvaluateQuery(target, new CalcerKey[] { EntityRelation.OffsetXProperty });
                Sweep = EvaluateQuery(target, new CalcerKey[] { EntityRelation.OffsetYProperty });
                // IsConnected is true only when the flagged source is a column entity.
                if (source is ColumnEntity)
                {
                    IsConnected = true;
                }
                else
                {
                    IsConnected = false;
                }
                if (points == null)
                {
                    PlanarPoints = new List<Point3D>();
                    // Without explicit points, each element node is converted to a position using
                    // the owner model's axis choice. Each position is also recorded in
                    // WeightedPoints together with the node it came from.
                    foreach (CornerPoint node in flagged.Elements)
                    {
                        PlanarPoints.Add(analysis.GetNodePosition(node, GetOwnerModel().Model.UseAltAxis, 0, null));
                        WeightedPoints.Add((PlanarPoints.Last(), node));
                    }
                }
                else
                {
                    PlanarPoints = new List<Point3D>(points);
                }
                int pointCount = PlanarPoints.Count();
                // The member is flagged when any point is empty or there are fewer than three
                // points. When flagged, the inclination and link steps below are skipped.
                IsValidated = PlanarPoints.Where(DelegateCache.Instance.IsEmptyPoint).Any() || pointCount < 3;
                if (!IsValidated)
                {
                    Vector3D firstDirection = new Vector3D(PlanarPoints[0], PlanarPoints[1]);
                    firstDirection.Normalize();
                    // The first point that is not collinear with the first two, meaning the
                    // absolute cosine of the angle between the directions is below 0.99999,
                    // defines the plane. If every point is collinear, Offset keeps its previous
                    // value.
                    for (int index = 2; index < PlanarPoints.Count; index++)
                    {
                        Vector3D candidate = new Vector3D(PlanarPoints[0], PlanarPoints[index]);
                        candidate.Normalize();
                        if (Math.Abs(Vector3D.Dot(firstDirection, candidate)) < 0.99999)
                        {
                            Plane plane = new Plane(PlanarPoints[0], PlanarPoints[1], PlanarPoints[index]);
                            // Offset is the angle between the plane normal and the vertical, in
                            // degrees. A horizontal slab has a vertical normal (90 degrees from
                            // XY), which gives 0; a vertical wall has a horizontal normal (0
                            // degrees), which gives 90.
                            Offset = Math.Abs(90d - Math.Abs(plane.AxisZ.AngleFromXY * 180d / Math.PI));
                            break;
                        }
                    }
                    Finish = EvaluateQuery(target, new CalcerKey[] { IFlaggedElement.ArgSetKey });
                    if (Finish != null && Attachment.GetName() != StringDecoder.GetString(994825215))
                    {
                        Shrink = 0d;
                        if (Finish != null)
                        {
                            Shrink = EvaluateQuery(Finish, new CalcerKey[] { ArgSet.WidthProperty });
                        }
                        Cost = EvaluateQuery(Finish, new CalcerKey[] { ArgSet.SortOrderProperty });
                        DirectionInfo direction = EvaluateQuery(Finish, new CalcerKey[] { ArgSet.ScaleProperty });
                        Bounds bounds = EvaluateQuery(Finish, new CalcerKey[] { ArgSet.SectionProperty });
                        bool flag = EvaluateQuery(Finish, new CalcerKey[] { ArgSet.IsActiveProperty });
                        if (bounds != null)
                        {
                            // Each link records whether the element is inclined, that is, whether
                            // its Offset is nonzero.
                            Links.AddRange(bounds.CreateResults(command, Shrink, flag, this, direction.Orientation == Orientation2.Default, Offset, false).Where(anchor => anchor.GetUnit() != null).Select(anchor => (anchor, Math.Abs(Offset) > 0d)));
                        }
                    }
                }
            }
            else
            {
                AreaRef area = source as AreaRef;
                if (area != null)
                {
                    // Area references always use the shortened duplicate check, which tests only
                    // the first two points.
                    hasPendingUpdate = true;
                    if (area is ArcEntity)
                    {
                        IsEnabled2 = EvaluateQuery(target, new CalcerKey[] { ArcEntity.EnabledKey });
                        Layout = EvaluateQuery(target, new CalcerKey[] { ArcEntity.ModeKey });
                        MinBound = EvaluateQuery(target, new CalcerKey[] { ArcEntity.MinBoundKey });
                    }
                    // The guide is the plan axis trimmed by one unit at each end. For example,
                    // start (0,0) and end (10,0) give a unit direction (1,0) and a guide from
                    // (1,0) to (9,0).
                    double directionX = area.GetEnd().GetX() - area.GetStart().GetX();
                    double directionY = area.GetEnd().GetY() - area.GetStart().GetY();
                    double span = Math.Sqrt(directionX * directionX + directionY * directionY);
                    directionX /= span;
                    directionY /= span;
                    Guide = new Line(new Point3D(area.GetStart().GetX() + directionX, area.GetStart().GetY() + directionY), new Point3D(area.GetEnd().GetX() - directionX, area.GetEnd().GetY() - directionY));
                    AxisInfo axis = EvaluateQuery(target, new CalcerKey[] { AreaRef.AxisKey });
                    Material = axis.Mode;
                    Width2 = EvaluateQuery(target, new CalcerKey[] { AreaRef.WidthKey });
                    area.GetStart().GetZ();
                    area.GetEnd().GetZ();
                    area.GetStart().GetLevel();
                    area.GetEnd().GetLevel();
                    // Vertical areas build a rectangle from the two axis corners raised by the
                    // width value read from AreaRef.WidthKey. Points from nodes are ordered base
                    // 0, base 1, top 0, top 1, while passed points are ordered base 0, base 1, top
                    // 1, top 0.
                    if (Material == ArcMode.Vertical)
                    {
                        double height = EvaluateQuery(target, new CalcerKey[] { AreaRef.WidthKey });
                        if (points == null)
                        {
                            PlanarPoints = new List<Point3D>();
                            for (int index = 0; index < 2; index++)
                            {
                                PlanarPoints.Add(analysis.GetNodePosition(area.Corners[index], GetOwnerModel().Model.UseAltAxis, 0, null));
                                WeightedPoints.Add((PlanarPoints.Last(), area.Corners[index]));
                            }
                            PlanarPoints.Add(new Point3D(PlanarPoints[0].X, PlanarPoints[0].Y, PlanarPoints[0].Z + height));
                            PlanarPoints.Add(new Point3D(PlanarPoints[1].X, PlanarPoints[1].Y, PlanarPoints[1].Z + height));
                        }
                        else
                        {
                            PlanarPoints = new List<Point3D>();
                            PlanarPoints.Add(points[0]);
                            PlanarPoints.Add(points[1]);
                            PlanarPoints.Add(new Point3D(points[1].X, points[1].Y, points[1].Z + height));
                            PlanarPoints.Add(new Point3D(points[0].X, points[0].Y, points[0].Z + height));
                        }
                    }
                    else
                    {
                        area.GetCorner1();
                        area.GetCorner3();
                        area.GetCorner2();
                        area.GetCorner4();
                        // Non-vertical areas take four node positions, or the passed points as
                        // given. The validity test below reads index 3, so fewer than four points
                        // end in the catch block.
                        if (points == null)
                        {
                            PlanarPoints = new List<Point3D>();
                            for (int index = 0; index < 4; index++)
                            {
                                PlanarPoints.Add(analysis.GetNodePosition(area.Corners[index], GetOwnerModel().Model.UseAltAxis, 0, null));
                                WeightedPoints.Add((PlanarPoints.Last(), area.Corners[index]));
                            }
                        }
                        else
                        {
                            PlanarPoints = new List<Point3D>(points);
                        }
                    }
                    // The member is flagged when any point is empty, when both vertical edges have
                    // no height (point 0 level with point 3 and point 1 level with point 2), or
                    // when the first two points coincide in plan.
                    IsValidated = PlanarPoints.Any(DelegateCache.Instance.IsEmptyPointAlt)
                        || (PlanarPoints[0].Z == PlanarPoints[3].Z && PlanarPoints[1].Z == PlanarPoints[2].Z)
                        || (PlanarPoints[0].X == PlanarPoints[1].X && PlanarPoints[0].Y == PlanarPoints[1].Y);
                    if (!IsValidated)
                    {
                        Hatch = EvaluateQuery(target, new CalcerKey[] { AreaRef.HatchKey });
                        if (area is OffsetKind)
                        {
                            ScaleFactor = EvaluateQuery(target, new CalcerKey[] { OffsetKind.ScaleKey });
                            Angle = EvaluateQuery(target, new CalcerKey[] { OffsetKind.AngleKey });
                        }
                        if (Hatch != null)
                        {
                            Cost = EvaluateQuery(Hatch, new CalcerKey[] { BandPlot.CostKey });
                        }
                        // The attachment's pressure is added to the cost only for attachments that
                        // are not root items.
                        if (!Attachment.IsRootItem())
                        {
                            Cost += EvaluateQuery(Attachment, new CalcerKey[] { EntityRecord.Pressure });
                        }
                        if (source is OffsetKind)
                        {
                            // The mirrored flag is read in compact UI mode and the locked flag
                            // otherwise; sources that are not OffsetKind are never reversed.
                            IsReversed = EvaluateQuery(target, new CalcerKey[] { App.Views.UIChanger.IsCompact() ? OffsetKind.IsMirrored : OffsetKind.IsLocked });
                        }
                        else
                        {
                            IsReversed = false;
                        }
                        if (App.Views.UIChanger.IsCompact())
                        {
                            Height2 = EvaluateQuery(target, new CalcerKey[] { OffsetKind.CompactValue });
                        }
                        // Scaling happens after both cost contributions. For example, a hatch cost
                        // of 10 plus a pressure of 2 with ScaleFactor 1.5 gives 18.
                        Cost *= ScaleFactor;
                        // By default the whole first edge in plan, from point 0 to point 1, is one
                        // uncut wall interval; an opening below may split or shorten it.
                        Intervals = new List<(double, double, double, double)>();
                        Intervals.Add((PlanarPoints[0].X, PlanarPoints[0].Y, PlanarPoints[1].X, PlanarPoints[1].Y));
                        if (area.Openings != null)
                        {
                            // Only the first opening is used, and any further openings are
                            // ignored.
                            BoundaryMarker opening = area.Openings.FirstOrDefault();
                            if (opening != null)
                            {
                                Joint = opening;
                                // The opening's start/bottom/width/height are BoundaryMarker's Price/Cost/Tax/Total rows, whose
                                // titles are the texts ShortcutEditorWindow shows for the keys X, Y, W and H.
                                double startX = PlanarPoints[0].X;
                                double startY = PlanarPoints[0].Y;
                                double bottomStart = PlanarPoints[0].Z + Joint.GetCost();
                                double endX = PlanarPoints[1].X;
                                double endY = PlanarPoints[1].Y;
                                double bottomEnd = PlanarPoints[0].Z + Joint.GetCost();
                                double topEnd = PlanarPoints[0].Z + Joint.GetCost() + Joint.GetTotal();
                                double topStart = PlanarPoints[0].Z + Joint.GetCost() + Joint.GetTotal();
                                double wallLength = Math.Sqrt(Math.Pow(endX - startX, 2d) + Math.Pow(endY - startY, 2d));
                                // Opening edges are expressed as fractions of the plan wall length
                                // and swapped if reversed. For example, on a wall from (0,0) to
                                // (10,0) with start 2 and width 3, the ratios are 0.2 and 0.5, so
                                // the opening runs from x=2 to x=5.
                                double startRatio = Joint.GetPrice() / wallLength;
                                double endRatio = (Joint.GetPrice() + Joint.GetTax()) / wallLength;
                                if (endRatio < startRatio)
                                {
                                    double swap = startRatio;
                                    startRatio = endRatio;
                                    endRatio = swap;
                                }
                                double openingStartX = startX + startRatio * (endX - startX);
                                double openingStartY = startY + startRatio * (endY - startY);
                                double openingEndX = startX + endRatio * (endX - startX);
                                double openingEndY = startY + endRatio * (endY - startY);
                                // An opening lying wholly before the wall start or wholly past its
                                // end leaves the full-edge interval untouched.
                                if (!(startRatio <= 0d && endRatio <= 0d) && !(startRatio >= 1d && endRatio >= 1d))
                                {
                                    Intervals = new List<(double, double, double, double)>();
                                    // This branch keeps the part after an opening that begins at
                                    // or before the start. The middle branch keeps both sides; for
                                    // the example above this gives (0,0)-(2,0) and (5,0)-(10,0).
                                    // The last branch keeps the part before an opening that runs
                                    // past the end. An opening covering the whole wall leaves
                                    // Intervals empty.
                                    if (startRatio <= 0d && endRatio <= 1d)
                                    {
                                        Intervals.Add((openingEndX, openingEndY, PlanarPoints[1].X, PlanarPoints[1].Y));
                                    }
                                    else if (startRatio > 0d && endRatio < 1d)
                                    {
                                        Intervals.Add((PlanarPoints[0].X, PlanarPoints[0].Y, openingStartX, openingStartY));
                                        Intervals.Add((openingEndX, openingEndY, PlanarPoints[1].X, PlanarPoints[1].Y));
                                    }
                                    else if (startRatio > 0d && endRatio >= 1d)
                                    {
                                        Intervals.Add((PlanarPoints[0].X, PlanarPoints[0].Y, openingStartX, openingStartY));
                                    }
                                }
                                // The opening rectangle runs between the opening bottom (base
                                // level plus GetCost) and its top (bottom plus GetTotal), ordered
                                // bottom start, bottom end, top end, top start.
                                Samples = new List<Point3D>();
                                Samples.Add(new Point3D(openingStartX, openingStartY, bottomStart));
                                Samples.Add(new Point3D(openingEndX, openingEndY, bottomEnd));
                                Samples.Add(new Point3D(openingEndX, openingEndY, topEnd));
                                Samples.Add(new Point3D(openingStartX, openingStartY, topStart));
                                // Corners repeats the opening rectangle but stretched 100000 units
                                // down and up, so it spans well beyond the wall's height.
                                Corners = new List<Point3D>();
                                Corners.Add(new Point3D(openingStartX, openingStartY, bottomStart - 100000d));
                                Corners.Add(new Point3D(openingEndX, openingEndY, bottomEnd - 100000d));
                                Corners.Add(new Point3D(openingEndX, openingEndY, topEnd + 100000d));
                                Corners.Add(new Point3D(openingStartX, openingStartY, topStart + 100000d));
                                // Outline stretches the opening along the wall from ten opening
                                // widths before its start to ten widths after it. With the opening
                                // from x=2 to x=5, this gives x=-28 to x=32.
                                double farStartX = openingStartX + -10d * (openingEndX - openingStartX);
                                double farStartY = openingStartY + -10d * (openingEndY - openingStartY);
                                double farEndX = openingStartX + 10d * (openingEndX - openingStartX);
                                double farEndY = openingStartY + 10d * (openingEndY - openingStartY);
                                Outline = new List<Point3D>();
                                Outline.Add(new Point3D(farStartX, farStartY, bottomStart));
                                Outline.Add(new Point3D(farEndX, farEndY, bottomEnd));
                                Outline.Add(new Point3D(farEndX, farEndY, topEnd));
                                Outline.Add(new Point3D(farStartX, farStartY, topStart));
                            }
                        }
                        // Drop is the plan length of the first edge, and Offset is fixed at 90
                        // because these areas are treated as vertical.
                        Drop = Math.Sqrt(Math.Pow(PlanarPoints[1].X - PlanarPoints[0].X, 2d) + Math.Pow(PlanarPoints[1].Y - PlanarPoints[0].Y, 2d));
                        Offset = 90d;
                        AreaRef primary = GetPrimaryKey() as AreaRef;
                        // A patch is built only once, when the primary key is an area and no patch
                        // exists yet.
                        if (primary != null && Patch == null)
                        {
                            double angle = Math.Atan2(primary.GetEnd().GetY() - primary.GetStart().GetY(), primary.GetEnd().GetX() - primary.GetStart().GetX());
                            // The half-width is applied perpendicular to the primary axis. For an
                            // axis along +X (angle 0), offsetX is 0 and offsetY is half the width,
                            // giving a rectangle centred on the axis.
                            double offsetX = -Math.Sin(angle) * GetWidth() / 2d;
                            double offsetY = Math.Cos(angle) * GetWidth() / 2d;
                            // The fifth point repeats the first so that the path is closed before
                            // it becomes a region.
                            LinearPath outline = new LinearPath((ICollection<Point3D>)new List<Point3D>
                            {
                                new Point3D(primary.GetStart().GetX() + offsetX, primary.GetStart().GetY() + offsetY),
                                new Point3D(primary.GetEnd().GetX() + offsetX, primary.GetEnd().GetY() + offsetY),
                                new Point3D(primary.GetEnd().GetX() - offsetX, primary.GetEnd().GetY() - offsetY),
                                new Point3D(primary.GetStart().GetX() - offsetX, primary.GetStart().GetY() - offsetY),
                                new Point3D(primary.GetStart().GetX() + offsetX, primary.GetStart().GetY() + offsetY)
                            });
                            Patch = new Region((ICurve)outline);
                        }
                    }
                }
            }
            // Runs only when every earlier step succeeded; any exception it throws is also handled
            // by the catch below.
            LoadEntities();
        }
        catch (Exception ex)
        {
            // On failure the member is flagged and the exception text is attached to the source.
            // Construction still continues to the duplicate check below.
            IsValidated = true;
            GetOwnerModel().Model.Diagnostics.AddItemMessage(source, ex.Message);
        }
        if (hasPendingUpdate)
        {
            // For constraints and area references, only the first two points are tested for
            // duplicates, with a tolerance argument of 1. In this case the message is both added
            // to the error list and attached to the source.
            if (HasInteriorPoint() || AnnotationToolCommand.HasDuplicatePoints(new Point3D[] { PlanarPoints[0], PlanarPoints[1] }, 1d))
            {
                GetOwnerModel().Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(995005781));
                GetOwnerModel().Model.Diagnostics.AddItemMessage(source, StringDecoder.GetString(995005781));
                return;
            }
        }
        else if (HasInteriorPoint() || AnnotationToolCommand.HasDuplicatePoints(PlanarPoints, 1d))
        {
            GetOwnerModel().Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(995005738));
            GetOwnerModel().Model.Diagnostics.AddItemMessage(source, StringDecoder.GetString(995005738));
        }
    }
}
