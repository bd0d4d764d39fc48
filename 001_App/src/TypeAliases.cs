// Names that stand for one class already in the project (joins by helper "types"; don't alias these again).

// The load combinations of the calculation sheet are TermEquations: AnnotationToolCommand.4.cs builds
// them with TermEquation's reference form (owner, command, name, flag, source) and its linear form
// (..., result, range, target, comment, named target) and reads LeadingTerms.Terms on them.
global using PolylineSketch = TermEquation;
global using PointNode = TermEquation; // AnnotationToolCommand.16.cs (AttachAreaNodes): the same load-combination assignment, by its reference form
global using TermAssignment = TermEquation;
// The flag a reference equation and a comment wrap in a FlagValue.
global using FlagKind = FlagOption;
// The owner the blocks are made in is the command's Blocks list itself.
global using BlockList = ItemCollection<Assignment>;
// The rows of the frame menu, merged from Blocks (Assignment) and braceRows (Annotation2 : Assignment).
global using ModelItem = Assignment;
// The options a sketch element is made with: the second argument of IKindedElement, the history (CalcerContext).
global using SketchOwner = CalcerContext;
// The ETABS material record: RegionBuilder2.8.cs builds EtabsMaterial(etabsData, name, eMatType) and sets the
// fields MaterialData has (Density, YieldStrength, SetMaterialType, Toughness...); RegionBuilder2 keeps it as the
// NodePoint of its lookups, which FramePlanItem reads back as MaterialInfo; EtabsData2.Properties holds it as
// IEtabsMaterial / PropertyRecord (GetName()).
global using EtabsMaterial = MaterialData;
global using NodePoint = MaterialData;
global using MaterialInfo = MaterialData;
global using IEtabsMaterial = MaterialData;
global using PropertyRecord = MaterialData;
global using dje_z5XZBYUFTLPSSEP56SQSW7THANFSA_ejd = MaterialData;
// The grid model a ContourPath is drawn for (ArcModel, DimensionLayout pass 'this').
global using OutlineData = ColumnDrawingBase;
// The key a ribbon item and an analysis option are made with: (byte level, string id), like ResourceKey
// (AnalysisOptions(TextCodec, title, description, note, color) has CalcerDescriptor's shape).
global using TextCodec = ResourceKey;
// The data source whose two change events the bindings listen to weakly: a CalcerNode (onChange, onChange2).
global using NotifyingSource = CalcerNode;
global using INotifyingSource = CalcerNode;
// The node a member's weighted points carry and FrameAnalysis.GetNodePosition takes: the element point
// (SegmentProfile adds its dje_z5GRUK... keys, ProfileSketch its sketch points, to StructuralMember.WeightedPoints).
global using PointWeight = PlacementCalcer;
global using NodeReference = PlacementCalcer;
global using ItemRecord = CacheItem; // a name with (name, factor) pairs, like the cache items beside it (ElementTotals, ArgumentInfo.Groups)
// The unit an amount of a summary line is given in (BuildingSummarySection.AddAmount calls GetDisplayName()).
global using UnitType = BaseUnit;
// A cost line of the summary has the amount and unit keys of a UnitItem (BuildingSummarySection reads both alike).
global using CostLine = UnitItem;
global using dje_zPSC3PMM3NW8KG7JE2PNXY2M67CEZY2UZNZVM62TZ2V4GXUA_ejd = SeriesSource; // ChartSeries' first argument, made from an EntityKind (RectangularColumnPattern)
// The picked points AddNodeTool adds nodes at: element points of scene objects (GetOwner() is the SceneObject,
// GetLevel(), GetX/GetY at a story, GetStoryOffset() = its cached level index).
global using Physic = PlacementCalcer;
// The entities the import name tests run over: DimensionLayout or ArcModel (both LayoutBase) by name (ArgumentPairReader.13.cs).
global using ModelEntity = CalcerBase;
// The key a picker edits (ItemPickerWindow: UC_Abcs passes propertyItem.GetCalcer(); FilterContext takes it as Calcer = CalcerKey): DefaultValue, GetItemType() (= GetValueType()), GetAssignedContext() (= GetDependency(), a FilterContext).
global using EditableItem = CalcerKey;
// The data context of a drawing view: the imported drawing placed in the model (BlockSource: Counter, SetEntities/
// SetLayers/SetTextStyles/SetLinePatterns, Insert(view, 4 flags) = ApplyToView, BuildTransform = GetTransformation).
global using DrawingViewModel = BlockSource;
// The plate/descriptor list the section profiles read (.items of ElementDescriptor): ElementListCalcer.
global using dje_z35NF6ZQTM4FT8RWMVZZMR25KLETBKE9DEA_ejd = ElementListCalcer;
// The terms a combination adds (Annotation2.AddComponent): load cases and other combinations, i.e. Assignments.
global using AnnotationComponent = Assignment;
// The change event of the model's CM (Dialogs.DUPIL.changeProperties) and its arguments (the changed rows, rtq = Items).
global using StateArgs = ItemsChangedArgs;
global using IManageMemoryItems = Dialogs.DUPIL;
// EntityRelation hands these on to SceneObject(owner, enabled, element, history, ...): the owner node and the history
// (CalcerContext); the scene views give their BuildingScene a fresh one (new SceneSettings(false)).
global using SceneDocument = CalcerNode;
global using SceneSettings = CalcerContext;
// The selected model objects whose rows the property panel shows (WinMain.4: PropertyItemCollection(IMdEntity[]) takes DUPILs).
global using IMdEntity = Dialogs.DUPIL;
// The model object a weak value listens to (its two change events; CalcerHolder casts to it) and the mirror tool
// deletes (Delete(), IsPoint()): a CalcerNode.
global using DatabaseObject = CalcerNode;
// The finding a validation row's buttons act on (Action_Select, Action_Repair): a ValidationNotice.
global using ActionSet = ValidationNotice;
// The grid system an AddAxisSystemHolder edits (boh.cs passes a dje_z7M58Q..., i.e. LayoutBase).
global using AxisSystemViewModel = ColumnDrawingBase;
// The grid system a column-grid selection holds (PrilaFensGridColumnCommands passes a DimensionLayout; GetIndex()).
global using StructuralSystem = ColumnDrawingBase;
// The owner node the valuation items and the curve builder are made in.
global using CalcerModel = CalcerNode;
global using TermSet = TermEquation; // the equation whose terms a ReportRowBuilder walks (TermEquation passes 'this')
global using ModelPoint = PlacementCalcer; // the nodes of a level's node set / a member's key (AnalysisDrawing reads GetX/GetY(FrameAnalysis, bool) on them)
// The report's material rule (AnnotationToolCommand.18: new ReportExporter(reportRules, this, name, false) lands in
// reportRules, an ItemCollection<MaterialEntry>, and GetThirdEntity() returns materialRule): MaterialGroup.
global using ReportExporter = MaterialGroup;
// The item calcers' row (AnnotationToolCommand.17: new FilterReport(ItemCalcers, this, name), the ItemCalcer form).
global using FilterReport = ItemCalcer;
global using PrimaryItem = SourceItem; // AddStructSection makes it in PrimarySource (ItemCollection<SourceItem>)
// The material rules a scene object lists as its children (SceneObject.cs:83 stores the command's GetThirdEntity(), a MaterialGroup).
global using dje_zW6567EDPH6RV939THX3BW23PC2LQ_ejd = MaterialGroup;
// The shared property rows of a multi-selection (WinMain.multiSelectionProperties is a PropertyItemCollection over the
// selected DUPILs; the scenario windows keep theirs as MultiSelectionContext).
global using MultiSelectionContext = PropertyItemCollection;
global using ContourVertex = PlacementCalcer; // the vertices ContourGroup makes like SketchSource's joints (this, command, null, amount, weight, category, index, flags)
global using EntityTag = SeriesSource; // ChartSeries' first argument in DiameterShapeBuilder (EntityTag(EntityKind.None)); the scenario drawing view tags entities with one
global using LineLoadSpec = FillCoordinates; // (load case, pressure, steps, value, handler): FillCoordinates' form; regionLabels keeps it as its NamedItem
global using LoadEntity = LoadCaseElement; // the load case of RegionBuilder2's force entries (RegionBuilder2.12 adds deadElement / LoadCaseElement targets)
global using ShapeResult = Dialogs.BDSRRIS; // the series a shape builder yields (DiameterShapeBuilder: new ShapeResult[] { series }, a ChartSeries)
// Classes that exist in a namespace their users don't import.
global using PointSelectionItem = PrilaFens.PointSelectionItem;
// The picked point of the stair-polygon drawing (WinMain.7: new SnapPoint(width, height, StoryInfo, BuildingLevel, int, StoryInfo[]) is ProfileSpec's form).
global using SnapPoint = ProfileSpec;
// One value cell under three names (the same constructor and use: DimensionLayout, ArcModel, Dimension, ILClass).
global using NumericCell = ConstantCell;
global using DefaultCell = ConstantCell;
// The pier-design report the results window shows (ResultsWindow reads Forces/Moments, the by-name tables and Units.root like CombinationResultsWindow).
global using ResultSource = SectionCalcReport;
// The Spanish-named calc version (ManejadorNudo, ChangeTrackingCache): the node a value source is made on and its key,
// as ManejadorDireccionAsCalc3D (= ValueSourceBase) takes them.
global using ContenedorReporteAsCalc = CalcerNode;
global using ClaveCalculo = CalcerKey;
// The summary whose footer rows a DelegatingOperation computes (ColumnSummary passes itself; GetFooterItems(host)).
global using FooterSource = ColumnSummary;
// The wall section under the names its builders give it: WallSectionCalcer hands itself to
// SectionProfileBuilder2 and SectionBuilder, which read its keys (span, depth, offset, load ...).
global using SectionParameterSet = WallSectionCalcer;
global using SectionLayout = WallSectionCalcer;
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
global using RowValue = AngleKey;
global using PlanCoordinateKey = AngleKey;
// The property item of the registration hooks (Dialogs.DUPI) under the name a load-case sheet gives it.
global using ICalcerHandler = Dialogs.DUPI;
