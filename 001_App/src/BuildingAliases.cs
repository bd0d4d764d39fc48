// Names the building model's files use for a class or enum that lives under another name: each
// decompiled file got its own name for the same obfuscated type. One alias here points them all
// at the real one, so the files keep their own lines.

// The kind of a structural element (ElementTag).
global using StructureKind = ElementKind;

// The point data of an element (ContourGroup, RegionHatch take it as their data).

// The named target of an equation (ExpectedNamed wraps it).
global using NamedTarget = NamedKind;

// The model (the command object) where the calculations are given it as their building.

// Owners of calculation nodes: the first argument handed on to the node's constructor.
global using DM_Module = CalcerNode;
global using NTStory = CalcerNode;
global using ShapeOwner = CalcerNode;
global using ShapeContext = CalcerNode;
global using ProfileCatalog = CalcerNode;
global using SlabDesign = CalcerNode;

// The property item type of the registration hooks (CalcerBase: Dictionary<object, IPropertyItem>).

// A list of plates or strips of a section (ElementListCalcer: items of ElementDescriptor).

// A point of an element on a level (the panels' end points are given as either name).

// The chord of a frame object (4th item of the frame list EtabsData2.Sections).
global using FrameLine = SChord;
global using PlacedPart = SChord;
global using LineMember = SChord;

// Bar layers of a section: lists of bar rows (ElementListCalcer: items of ElementDescriptor).

// Points of an element on a level made with the point's fourteen-argument form.

// The model (the command object) where the windows and tables name it as the building model.

// A node of the model whose change events a window listens to.
global using ModelElement = CalcerNode;

// The shape profiles of the model's profile lists (rectangle, circle, polygon, sweep ...).

// Field and list element types of the model named after what is put in them.
global using MemberSegment = SChord;

// The materials a design or label takes (the concrete of a column, a material of the list).

// A concrete of the material list (CalculatedColumn: fc under CalculatedColumnInfo).

// A row of a column sequence table.

// A point of the model the copy and move tools pick (an element's point on a level).

// The history an element records its edits in.
global using ElementContext = CalcerContext;

// A material of the model's material list where a section takes it (waffle and ribbed slabs).

// The grid-system and layout base (ColumnDrawingBase) under the names DimensionLayout's
// partials and ArcModel give their base.
// The child a ColumnDrawingBase lays out (ElementDescriptor, NoOpHook, GetCachedLevel, ComputeLayout).
// The point an element keeps per end or vertex is the same placement (same 14-argument constructor).
// The scene objects' child points, placed per analysis (AnnotationToolCommand.Accessors/.DelegateCache).

// The group a region profile belongs to (a contour ...), as RegionProfile keeps it.

// Items of the model's lists that a property or list picks and shows by name; their callers
// use nothing of them but what every calculated object of the model has.

// A frame section of the model's material and section list (the grid level command takes one).

// A row of the bar table the column sequence code makes with the table's context.

// The section of a frame element as the design steps read it: the model's section (NamedItem3);
// WinMain's matchers take KeyValuePair<NamedItem3, ColumnSection> pairs under this name.

// The foundation sections a mat is made with (the model's foundation section list; a mat's
// hatch resolves its section as a Contour).

// A block of the calculation sheet built from an imported component: TermEquation (its reference
// form (blocks, command, name, mode, parent) and its linear and scalar forms; LeadingTerms,
// TrailingTerms read on it).

// A bar of a column section's bar pattern (its diameter GetDiameter(), its grade Operator), as the section
// interaction window reads it.

// The history a point element is made with (PointSceneObject hands it on as SceneObject's).
global using ObjectGroup = CalcerContext;

// The history a hatched region is made with (HatchEntity hands it on as SceneObject's).
global using EditContext = CalcerContext;

// The load case a record of RegionBuilder2's force lists (HatchEntries etc.) belongs to.

// The model's save slot where AnnotationToolCommand.GetIndexMap() hands it out.
global using IndexMap = SaveSlot;

// The concrete of a section, where the main window reads it back from the section (and casts the
// model's concretes to it to make a section).
// The concrete of a section as FramePlanItem reads it to look up the analysis material.

// The model (the command object) where a view listens to its refresh events.

// The end conditions the model seeds its path-segment list with (name, start or end, flag):
// MeasuredPathSegment, the list's segment with that constructor.
global using ElementData = PointSceneObject;
global using Building = AnnotationToolCommand;
global using IColumnView = Dialogs.IPropertyItem;
global using ColumnInfo = Dialogs.IPropertyItem;
global using GridItem = Dialogs.IPropertyItem;
global using IModelPart = Dialogs.IPropertyItem;
global using IDesignMember = Dialogs.IPropertyItem;
global using ColumnEntry = Dialogs.IPropertyItem;
global using IColumnEntry = Dialogs.IPropertyItem;
global using ElementGroup = ElementListCalcer;
global using ElementCollection = ElementListCalcer;
global using StoryPoint = PlacementCalcer;
global using RebarGroup = ElementListCalcer;
global using RebarLayer = ElementListCalcer;
global using SectionSegment = PlacementCalcer;
global using RebarDetail = PlacementCalcer;
global using Openings = PlacementCalcer;
global using BuildingModel = AnnotationToolCommand;
global using Profile = CalcerBase;
// The building's region node (AnnotationToolCommand.DefaultContent makes it as CircleProfile; SensitivityMeasureSet, MapGrid, RegionBuilder2.LoadEntries read its ChoiceKey).
global using InputMap = ChoiceField;
global using CircleProfile = ChoiceField;
global using CaseItem = CalculatedColumn;
global using RecordSet = CalculatedColumn;
global using MaterialEntry = MaterialGroup;
global using ColumnMaterial = CalculatedColumn;
global using MaterialClass = ElementGroupCalcer;
global using ConcreteMaterial = CalculatedColumn;
global using CoordinateItem = PlacementCalcer;
global using SectionElement = ConvertedValue;
global using LayoutBase = ColumnDrawingBase;
global using GridModelBase = ColumnDrawingBase;
global using LayoutElement = PlacementCalcer;
global using PlacedObject = PlacementCalcer;
global using ColumnSet = CalcerBase;
global using MemberSection = CalcerBase;
global using ColumnElementBase = CalcerBase;
global using ColumnItem = CalcerBase;
global using AreaItem = CalcerBase;
global using StoryRecord = CalcerBase;
global using NodeSpec = PlacementCalcer;
global using SectionDefinition = ConvertedValue; // ShapeElement passes it where CurvedEntity passes SectionElement (ConvertedValue) and filters the calc list by it
global using SectionItem = CalcerBase;
global using ModelProject = CalcerBase;
global using FrameSection = ConvertedValue;
global using BarItem = LongVerticalRebars;
global using SectionProperty = NamedItem3;
global using FoundationSection = Contour;
global using TermSection = TermEquation;
global using SectionPoint = Rebar;
global using SectionRecord = Assignment;
global using SectionsDirection = Assignment;
global using Material = CalculatedColumn;
global using MaterialCode = CalculatedColumn;
global using BuildingClass = AnnotationToolCommand;
global using SupportCondition = MeasuredPathSegment;
// The building case (CheckTarget.cs): made as ElementCheck in ElementChecks, handed to the region builders as their DrawingSource.
global using ElementCheck = CheckTarget;
global using DrawingSource = CheckTarget;
// The building's openings list (AnnotationToolCommand.DefaultContent.cs: openings, of OpeningBase) is its panel list (PanelItem.cs).
global using OpeningBase = PanelItem;
// The values a template's filtered material column keeps (DefaultCalcerTemplate: its design default is GetRecordSet(), a
// CalculatedColumn, and its choices are the calc list's entries that are HiddenValue); the property panel builds no control for them.
global using HiddenValue = CalculatedColumn;
// The load case of a combination row of RegionBuilder2.FindCriticalSection: its groups are BuildOffsetContours' rows, whose load case is SectionItem.
global using LoadPatternRef = CalcerBase;
// A drop panel's section (AnnotationToolCommand.SectionLists.cs: OffsetTemplates.FirstOrDefault<OffsetTemplate>()) is a floor section.
global using OffsetTemplate = RequestHandlerBase;
// The item each design-code holder keeps (AnnotationToolCommand.cs: CalcerHolder<LayerItemA..F> after DimensionLayers1..6,
// as the material holders follow the material list): an item of the list it follows, a DimensionLayer.
global using LayerItemA = DimensionLayer;
global using LayerItemB = DimensionLayer;
global using LayerItemC = DimensionLayer;
global using LayerItemD = DimensionLayer;
global using LayerItemE = DimensionLayer;
global using LayerItemF = DimensionLayer;

// The export's attribute source (CodeFilters.Attributes, read and written as AttributeSet): what it stores there is the
// builder's GetSource2(), a CheckTarget, i.e. a CheckTarget.
global using AttributeSource = CheckTarget;
global using AttributeSet = CheckTarget;
