// Names that stand for one class already in the project; don't alias these again.

// The load combinations of the calculation sheet are TermEquations: AnnotationToolCommand.LoadCases.cs builds
// them with TermEquation's reference form (owner, command, name, flag, source) and its linear form
// (..., result, range, target, comment, named target) and reads LeadingTerms.Terms on them.
// The flag a reference equation and a comment wrap in a FlagValue.
global using FlagKind = FlagOption;
// The owner the blocks are made in is the command's Blocks list itself.
// The rows of the frame menu, merged from Blocks (Assignment) and braceRows (Annotation2 : Assignment).
// The options a sketch element is made with: the second argument of IKindedElement, the history (CalcerContext).
global using SketchOwner = CalcerContext;
// The ETABS material record: RegionBuilder2.CellsAndMaterials.cs builds EtabsMaterial(etabsData, name, eMatType) and sets the
// fields MaterialData has (Density, YieldStrength, SetMaterialType, Toughness...); RegionBuilder2 keeps it as the
// NodePoint of its lookups, which FramePlanItem reads back as MaterialInfo; EtabsData2.Properties holds it as
// IEtabsMaterial / PropertyRecord (GetName()).
// The grid model a ContourPath is drawn for (ArcModel, DimensionLayout pass 'this').
// The key a ribbon item and an analysis option are made with: (byte level, string id), like ResourceKey
// (AnalysisOptions(TextCodec, title, description, note, color) has CalcerDescriptor's shape).
// The data source whose two change events the bindings listen to weakly: a CalcerNode (onChange, onChange2).
global using NotifyingSource = CalcerNode;
global using INotifyingSource = CalcerNode;
// The node a member's weighted points carry and FrameAnalysis.GetNodePosition takes: the element point
// (SegmentProfile adds its PlacementCalcer keys, ProfileSketch its sketch points, to StructuralMember.WeightedPoints).
// The unit an amount of a summary line is given in (BuildingSummarySection.AddAmount calls GetDisplayName()).
global using UnitType = BaseUnit;
// A cost line of the summary has the amount and unit keys of a UnitItem (BuildingSummarySection reads both alike).
// The picked points AddNodeTool adds nodes at: element points of scene objects (GetOwner() is the SceneObject,
// GetLevel(), GetX/GetY at a story, GetStoryOffset() = its cached level index).
// The entities the import name tests run over: DimensionLayout or ArcModel (both LayoutBase) by name (ArgumentPairReader.NameMatching.cs).
// The key a picker edits (ItemPickerWindow: UC_Abcs passes propertyItem.GetCalcer(); FilterContext takes it as Calcer = CalcerKey): DefaultValue, GetItemType() (= GetValueType()), GetAssignedContext() (= GetDependency(), a FilterContext).
// The data context of a drawing view: the imported drawing placed in the model (BlockSource: Counter, SetEntities/
// SetLayers/SetTextStyles/SetLinePatterns, Insert(view, 4 flags) = ApplyToView, BuildTransform = GetTransformation).
// The plate/descriptor list the section profiles read (.items of ElementDescriptor): ElementListCalcer.
// The terms a combination adds (Annotation2.AddComponent): load cases and other combinations, i.e. Assignments.
// The change event of the model's CM (Dialogs.IPropertyEntryList.changeProperties) and its arguments (the changed rows, rtq = Items).
// EntityRelation hands these on to SceneObject(owner, enabled, element, history, ...): the owner node and the history
// (CalcerContext); the scene views give their BuildingScene a fresh one (new SceneSettings(false)).
global using SceneDocument = CalcerNode;
global using SceneSettings = CalcerContext;
// The selected model objects whose rows the property panel shows (WinMain.SelectedObjects: PropertyItemCollection(IMdEntity[]) takes IPropertyEntryLists).
// The model object a weak value listens to (its two change events; CalcerHolder casts to it) and the mirror tool
// deletes (Delete(), IsPoint()): a CalcerNode.
global using DatabaseObject = CalcerNode;
// The finding a validation row's buttons act on (Action_Select, Action_Repair): a ValidationNotice.
global using ActionSet = ValidationNotice;
// The grid system an AddAxisSystemHolder edits (ComakeAxis passes DimensionOffsetTool ColumnDrawingBase).
// The grid system a column-grid selection holds (PrilaFensGridColumnCommands passes a DimensionLayout; GetIndex()).
// The owner node the valuation items and the curve builder are made in.
global using CalcerModel = CalcerNode;
// The report's material rule (AnnotationToolCommand.Accessors: new ReportExporter(reportRules, this, name, false) lands in
// reportRules, an ItemCollection<MaterialEntry>, and GetThirdEntity() returns materialRule): MaterialGroup.
// The item calcers' row (AnnotationToolCommand.SectionLists: new FilterReport(ItemCalcers, this, name), the ItemCalcer form).
// The material rules a scene object lists as its children (SceneObject.cs:83 stores the command's GetThirdEntity(), a MaterialGroup).
// The shared property rows of a multi-selection (WinMain.multiSelectionProperties is a PropertyItemCollection over the
// selected IPropertyEntryLists; the scenario windows keep theirs as MultiSelectionContext).
global using EntityTag = SeriesSource; // ChartSeries' first argument in DiameterShapeBuilder (EntityTag(EntityKind.None)); the scenario drawing view tags entities with one
// Classes that exist in a namespace their users don't import.
// The picked point of the stair-polygon drawing (WinMain.FileCommands: new SnapPoint(width, height, StoryInfo, BuildingLevel, int, StoryInfo[]) is ProfileSpec's form).
// One value cell under three names (the same constructor and use: DimensionLayout, ArcModel, Dimension, ILClass).
// The pier-design report the results window shows (ResultsWindow reads Forces/Moments, the by-name tables and Units.root like CombinationResultsWindow).
// The Spanish-named calc version (ManejadorNudo, ChangeTrackingCache): the node a value source is made on and its key,
// as ManejadorDireccionAsCalc3D (= ValueSourceBase) takes them.
global using ContenedorReporteAsCalc = CalcerNode;
// The summary whose footer rows a DelegatingOperation computes (ColumnSummary passes itself; GetFooterItems(host)).
// The wall section under the names its builders give it: WallSectionCalcer hands itself to
// SectionProfileBuilder2 and SectionBuilder, which read its keys (span, depth, offset, load ...).
// The owner a section's builder is made in (the child node of the key it fills).
global using BuilderOwner = CalcerNode;
// The history an entity base is made with (EntityBase(owner, NodeRegistry, hosts)), under the names
// its subclasses give the fresh one they pass (`new CalcerOptions()`, `new EntityOptions()`, `new CacheSchema()`).
global using CalcerOptions = CalcerContext;
global using EntityOptions = CalcerContext;
global using CacheSchema = CalcerContext;
// The owner an entity base is made in (the command's allies list, or none), under another name.
global using EntityContext = CalcerNode;
// The ray of a radial grid (ArcModel, AngleKey) under the names its users give it: DesignItemList pairs
// it with the ring (ZCoordinateKey); the result table keeps it as the second row, which ArcModel reads
// with AngleKey.AngleLiteral.
// The property item of the registration hooks (Dialogs.IPropertyItem) under the name a load-case sheet gives it.
// The valuation a sensitivity measure set hands to its result is the curve SeismicCoefficient (= SensitivityMeasureItem) takes in that place.
global using ValuationData = CurveData;
// The rotate-copy tool deletes its unlocked originals that are no annotations as "drawing entities"; its twin, the mirror tool, deletes the same originals as DatabaseObject (= CalcerNode), and CalcerNode.Delete refuses a protected (locked) node.
global using DrawingEntity = CalcerNode;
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
global using AnnotationComponent = Assignment;
global using StateArgs = ItemsChangedArgs;
global using IManageMemoryItems = Dialogs.IPropertyEntryList;
global using IMdEntity = Dialogs.IPropertyEntryList;
global using AxisSystemViewModel = ColumnDrawingBase;
global using StructuralSystem = ColumnDrawingBase;
global using TermSet = TermEquation; // the equation whose terms a ReportRowBuilder walks (TermEquation passes 'this')
global using ModelPoint = PlacementCalcer; // the nodes of a level's node set / a member's key (AnalysisDrawing reads GetX/GetY(FrameAnalysis, bool) on them)
global using ReportExporter = MaterialGroup;
global using FilterReport = ItemCalcer;
global using PrimaryItem = SourceItem; // AddStructSection makes it in PrimarySource (ItemCollection<SourceItem>)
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
global using ICalcerHandler = Dialogs.IPropertyItem;
// ShapeElement's result evaluators: the three calcers that take (node, key, ShapeElement) and that nothing else makes,
// read the same shape, spacing, stiffness, limit and height as RatioEvaluator and ProductEvaluator (inertia ratio for
// the moments, area ratio for the forces, net area ratio for the deformations).
global using MomentEvaluator = BeamTorsionReinforcement;
global using ForceEvaluator = MarginRatioCalcer;
global using DeformationEvaluator = NetAreaRatioCalc;
global using CalcerRegistry = CalcerNode; // BeamTorsionReinforcement's node, passed on to ValueSourceBase(CalcerNode, ...)
global using CalcElementKey = CalcerKey; // BeamTorsionReinforcement's key, passed on to ValueSourceBase(..., CalcerKey, ...)
global using InheritedValueCalcer = PlateSectionOutlineEvaluator; // PlateSection's outline segments: the one calcer that takes a PlateSection and reads its keys (CentroidPoint, Depth, IsVisible)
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
// SensitivityMeasureSet.CalculateResults builds its result with exactly the eleven values SeismicCoefficient takes, in its order and types (name, curve, factor, shift 0.2-0.35 = acceleration, scale, ChoiceValue, ItemSlot, BucketItem of system code 17, bool, double, Coordinate2); nothing else builds SeismicCoefficient.
global using SensitivityMeasureItem = SeismicCoefficient;
// The picker of an NT column offers the range blocks of the command's menu: TermEquation is the block kind that holds a range (each of its forms sets Assignment.RangeKey), and its reference form is the menu's reference block.
global using RangeReference = TermEquation;
// ValueSource builds one of three KeyNames kinds by its value kind (ContainerNode2, ListKeys, SlotKeys) with (slot, model, name): RoundingSettings is the third KeyNames kind, with exactly that constructor, and nothing else builds it.
global using ListKeys = RoundingSettings;
// SettingKey builds PointListBinding on NamedItem3.PointList with (slot, key), as the other sections build ListEvaluator on the same key from their children.
global using PointListBinding = ListEvaluator;
