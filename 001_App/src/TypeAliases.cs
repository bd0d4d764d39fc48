// Names that stand for one class already in the project; don't alias these again.

// The load combinations of the calculation sheet are TermEquations: AnnotationToolCommand.4.cs builds
// them with TermEquation's reference form (owner, command, name, flag, source) and its linear form
// (..., result, range, target, comment, named target) and reads LeadingTerms.Terms on them.
// The flag a reference equation and a comment wrap in a FlagValue.
global using FlagKind = FlagOption;
// The owner the blocks are made in is the command's Blocks list itself.
// The rows of the frame menu, merged from Blocks (Assignment) and braceRows (Annotation2 : Assignment).
// The options a sketch element is made with: the second argument of IKindedElement, the history (CalcerContext).
global using SketchOwner = CalcerContext;
// The ETABS material record: RegionBuilder2.8.cs builds EtabsMaterial(etabsData, name, eMatType) and sets the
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
// The entities the import name tests run over: DimensionLayout or ArcModel (both LayoutBase) by name (ArgumentPairReader.13.cs).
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
// The selected model objects whose rows the property panel shows (WinMain.4: PropertyItemCollection(IMdEntity[]) takes IPropertyEntryLists).
// The model object a weak value listens to (its two change events; CalcerHolder casts to it) and the mirror tool
// deletes (Delete(), IsPoint()): a CalcerNode.
global using DatabaseObject = CalcerNode;
// The finding a validation row's buttons act on (Action_Select, Action_Repair): a ValidationNotice.
global using ActionSet = ValidationNotice;
// The grid system an AddAxisSystemHolder edits (ComakeAxis passes a ColumnDrawingBase).
// The grid system a column-grid selection holds (PrilaFensGridColumnCommands passes a DimensionLayout; GetIndex()).
// The owner node the valuation items and the curve builder are made in.
global using CalcerModel = CalcerNode;
// The report's material rule (AnnotationToolCommand.18: new ReportExporter(reportRules, this, name, false) lands in
// reportRules, an ItemCollection<MaterialEntry>, and GetThirdEntity() returns materialRule): MaterialGroup.
// The item calcers' row (AnnotationToolCommand.17: new FilterReport(ItemCalcers, this, name), the ItemCalcer form).
// The material rules a scene object lists as its children (SceneObject.cs:83 stores the command's GetThirdEntity(), a MaterialGroup).
// The shared property rows of a multi-selection (WinMain.multiSelectionProperties is a PropertyItemCollection over the
// selected IPropertyEntryLists; the scenario windows keep theirs as MultiSelectionContext).
global using EntityTag = SeriesSource; // ChartSeries' first argument in DiameterShapeBuilder (EntityTag(EntityKind.None)); the scenario drawing view tags entities with one
// Classes that exist in a namespace their users don't import.
// The picked point of the stair-polygon drawing (WinMain.7: new SnapPoint(width, height, StoryInfo, BuildingLevel, int, StoryInfo[]) is ProfileSpec's form).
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
