// The aliases of TypeAliases.cs whose types are in files still pending (001_App/LeftOut.props), apart from it so that
// TypeAliases.cs builds with the part of 001_App that compiles; the comments in TypeAliases.cs tell what each group is.

global using PolylineSketch = TermEquation;
global using PointNode = TermEquation; // AnnotationToolCommand.CombinationTerms.cs (AttachAreaNodes): the same load-combination assignment, by its reference form
global using TermAssignment = TermEquation;
global using BlockList = ItemCollection<Assignment>;
global using ModelItem = Assignment;
global using EtabsMaterial = MaterialData;
global using NodePoint = MaterialData;
global using MaterialInfo = MaterialData;
global using IEtabsMaterial = MaterialData;
global using PropertyRecord = MaterialData;
global using dje_z5XZBYUFTLPSSEP56SQSW7THANFSA_ejd = MaterialData;
global using OutlineData = ColumnDrawingBase;
global using TextCodec = ResourceKey;
global using PointWeight = PlacementCalcer;
global using NodeReference = PlacementCalcer;
global using ItemRecord = CacheItem; // a name with (name, factor) pairs, like the cache items beside it (ElementTotals, ArgumentInfo.Groups)
global using CostLine = UnitItem;
global using Physic = PlacementCalcer;
global using ModelEntity = CalcerBase;
global using EditableItem = CalcerKey;
global using DrawingViewModel = BlockSource;
global using dje_z35NF6ZQTM4FT8RWMVZZMR25KLETBKE9DEA_ejd = ElementListCalcer;
global using AnnotationComponent = Assignment;
global using StateArgs = ItemsChangedArgs;
global using IManageMemoryItems = Dialogs.DUPIL;
global using IMdEntity = Dialogs.DUPIL;
global using AxisSystemViewModel = ColumnDrawingBase;
global using StructuralSystem = ColumnDrawingBase;
global using TermSet = TermEquation; // the equation whose terms a ReportRowBuilder walks (TermEquation passes 'this')
global using ModelPoint = PlacementCalcer; // the nodes of a level's node set / a member's key (AnalysisDrawing reads GetX/GetY(FrameAnalysis, bool) on them)
global using ReportExporter = MaterialGroup;
global using FilterReport = ItemCalcer;
global using PrimaryItem = SourceItem; // AddStructSection makes it in PrimarySource (ItemCollection<SourceItem>)
global using dje_zW6567EDPH6RV939THX3BW23PC2LQ_ejd = MaterialGroup;
global using MultiSelectionContext = PropertyItemCollection;
global using ContourVertex = PlacementCalcer; // the vertices ContourGroup makes like SketchSource's joints (this, command, null, amount, weight, category, index, flags)
global using LineLoadSpec = FillCoordinates; // (load case, pressure, steps, value, handler): FillCoordinates' form; regionLabels keeps it as its NamedItem
global using LoadEntity = LoadCaseElement; // the load case of RegionBuilder2's force entries (RegionBuilder2.LoadEntries adds deadElement / LoadCaseElement targets)
global using ShapeResult = Dialogs.BDSRRIS; // the series a shape builder yields (DiameterShapeBuilder: new ShapeResult[] { series }, a ChartSeries)
global using PointSelectionItem = PrilaFens.PointSelectionItem;
global using SnapPoint = ProfileSpec;
global using NumericCell = ConstantCell;
global using DefaultCell = ConstantCell;
global using ResultSource = SectionCalcReport;
global using ClaveCalculo = CalcerKey;
global using FooterSource = ColumnSummary;
global using SectionParameterSet = WallSectionCalcer;
global using SectionLayout = WallSectionCalcer;
global using RowValue = AngleKey;
global using PlanCoordinateKey = AngleKey;
global using ICalcerHandler = Dialogs.DUPI;
global using dje_zZCWK22TESQXQAJLKW97NVGUXX77AFTFL8TRG2XH5AHLDASK4RYQ42_ejd = ItemCalcer;
// ShapeElement's result evaluators: the three calcers that take (node, key, ShapeElement) and that nothing else makes,
// read the same shape, spacing, stiffness, limit and height as RatioEvaluator and ProductEvaluator (inertia ratio for
// the moments, area ratio for the forces, net area ratio for the deformations).
global using MomentEvaluator = BeamTorsionReinforcement;
global using ForceEvaluator = MarginRatioCalcer;
global using DeformationEvaluator = NetAreaRatioCalc;
global using CalcerRegistry = CalcerNode; // BeamTorsionReinforcement's node, passed on to ValueSourceBase(CalcerNode, ...)
global using CalcElementKey = CalcerKey; // BeamTorsionReinforcement's key, passed on to ValueSourceBase(..., CalcerKey, ...)
global using dje_zEQVGRZF7RTVYQ7FZAB8XKA6J2PA7X95VHQB2AY3Y_ejd = SegmentOffsetRule; // StairPolyScenario casts a handle's rule (a SolidCalcerBase, of which SegmentOffsetRule is the one kind) to it and sets its bool switches
global using InheritedValueCalcer = PlateSectionOutlineEvaluator; // PlateSection's outline segments: the one calcer that takes a PlateSection and reads its keys (CentroidPoint, Depth, IsVisible)
global using dje_z5TQGB5AB3APYE3BXMQ7L78QE6TD5YDC3JW_ejd = SectionPropertiesCalcer; // built by NamedItem3 with (slot, key, this) as SectionPropertiesCalcer takes (owner, key, NamedItem3); SectionCalculator calls its contour integration (ajkv = ComputeContourMoments, same parameters)
// The report rows ShellFrameCommand's unit and description keys put out: the unit rows of ColumnDesign and Brace come
// from a calcer that puts out no rows (EmptyResultOperation, EmptyCompositePath), and the imported section writes its
// rows under the caption only (EtabsVersionReader).
global using UnitBinding = EmptyCompositePath;
global using DescriptionBinding = EmptyCompositePath;
global using RebarLayout = Dialogs.BDSRRIS; // the rebar series a wall drawing lists under NamedItem3.LayoutsKey (DefaultScaleState): kind, bar, section and the values read by position, as ChartSeries holds them
global using PositionedItem = PlacementCalcer; // the grid-column command moves each child of a scene object by GetX/GetY(story.Spec, reshaped) and SetPosition(story.Spec, x, y), which PlacementCalcer has (the children GroupCalcerBase.DependsOn walks as PlacementCalcer)
// The node a point snap of the plan and 3D views resolves to (DaTowerShellNode, P3null): the level nodes (ModelPoint)
// that AnalysisDrawing.DrawMemberAnalysis adds to the snap index with their points; the tooltips show their displacements.
global using DaTowerShellNode = PlacementCalcer;
global using P3null = PlacementCalcer;
// The parts SimilarStorySelect matches across similar storeys (AttachedElement): GetOwner() gives the scene object they sit on and IsSameGeometry compares two of them, the two members PlacementCalcer has (the children a scene object places).
global using AttachedElement = PlacementCalcer;
global using dje_zUGX3KRS64QJ7W8H85X2DTENUPBE5MWJCJ3_ejd = TextBinder; // NamedItem3 builds it on CalcerBase.aqow with itself, as SceneObject builds TextBinder on the same key
// SensitivityMeasureSet.CalculateResults builds its result with exactly the eleven values SeismicCoefficient takes, in its order and types (name, curve, factor, shift 0.2-0.35 = acceleration, scale, ChoiceValue, ItemSlot, BucketItem of system code 17, bool, double, Coordinate2); nothing else builds SeismicCoefficient.
global using SensitivityMeasureItem = SeismicCoefficient;
// The picker of an NT column offers the range blocks of the command's menu: TermEquation is the block kind that holds a range (each of its forms sets Assignment.RangeKey), and its reference form is the menu's reference block.
global using RangeReference = TermEquation;
// ValueSource builds one of three KeyNames kinds by its value kind (ContainerNode2, ListKeys, SlotKeys) with (slot, model, name): RoundingSettings is the third KeyNames kind, with exactly that constructor, and nothing else builds it.
global using ListKeys = RoundingSettings;
// SettingKey builds PointListBinding on NamedItem3.PointList with (slot, key), as the other sections build ListEvaluator on the same key from their children.
global using PointListBinding = ListEvaluator;
