// Names the building model's files use for a class or enum that lives under another name: each
// decompiled file got its own name for the same obfuscated type. One alias here points them all
// at the real one, so the files keep their own lines.

// The kind of a structural element (ElementTag).
global using StructureKind = ElementKind;

// The point data of an element (ContourGroup, RegionHatch take it as their data).
global using ElementData = PointSceneObject;

// The named target of an equation (ExpectedNamed wraps it).
global using NamedTarget = NamedKind;

// The model (the command object) where the calculations are given it as their building.
global using Building = AnnotationToolCommand;

// Owners of calculation nodes: the first argument handed on to the node's constructor.
global using DM_Module = CalcerNode;
global using NTStory = CalcerNode;
global using ShapeOwner = CalcerNode;
global using ShapeContext = CalcerNode;
global using ProfileCatalog = CalcerNode;
global using SlabDesign = CalcerNode;

// The property item type of the registration hooks (CalcerBase: Dictionary<object, DUPI>).
global using IColumnView = Dialogs.DUPI;
global using ColumnInfo = Dialogs.DUPI;
global using GridItem = Dialogs.DUPI;
global using IModelPart = Dialogs.DUPI;
global using IDesignMember = Dialogs.DUPI;
global using ColumnEntry = Dialogs.DUPI;
global using IColumnEntry = Dialogs.DUPI;

// A list of plates or strips of a section (ElementListCalcer: items of ElementDescriptor).
global using ElementGroup = ElementListCalcer;
global using ElementCollection = ElementListCalcer;

// A point of an element on a level (the panels' end points are given as either name).
global using StoryPoint = PlacementCalcer;

// The chord of a frame object (4th item of the frame list EtabsData2.Sections).
global using FrameLine = SChord;
global using PlacedPart = SChord;
global using LineMember = SChord;
global using dje_z8B5L3FXVA2QF4GV969BV7WFXHT9CACKAXX_ejd = SChord;

// Bar layers of a section: lists of bar rows (ElementListCalcer: items of ElementDescriptor).
global using RebarGroup = ElementListCalcer;
global using RebarLayer = ElementListCalcer;

// Points of an element on a level made with the point's fourteen-argument form.
global using SectionSegment = PlacementCalcer;
global using RebarDetail = PlacementCalcer;
global using Openings = PlacementCalcer;

// The model (the command object) where the windows and tables name it as the building model.
global using BuildingModel = AnnotationToolCommand;

// A node of the model whose change events a window listens to.
global using ModelElement = CalcerNode;

// The shape profiles of the model's profile lists (rectangle, circle, polygon, sweep ...).
global using Profile = CalcerBase;

// Field and list element types of the model named after what is put in them.
global using InputMap = CircleProfile;
global using CaseItem = CalculatedColumn;
global using RecordSet = CalculatedColumn;
global using MaterialEntry = MaterialGroup;
global using MemberSegment = SChord;

// The materials a design or label takes (the concrete of a column, a material of the list).
global using ColumnMaterial = CalculatedColumn;
global using MaterialClass = ConvertedValue;

// A concrete of the material list (the first commit's CalculatedColumn: fc under CalculatedColumnInfo),
// also where the sections name it by its obfuscated name.
global using ConcreteMaterial = CalculatedColumn;
global using dje_zY9T66XC32W74RY5JDPNM5MEVBP8ZU959Z6NVCHEF_ejd = CalculatedColumn;

// A row of a column sequence table.
global using dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd = LongVerticalRebars;

// A point of the model the copy and move tools pick (an element's point on a level).
global using CoordinateItem = PlacementCalcer;

// The history an element records its edits in.
global using ElementContext = CalcerContext;

// A material of the model's material list where a section takes it (waffle and ribbed slabs).
global using SectionElement = ConvertedValue;

// The grid-system and layout base (ColumnDrawingBase, first commit) under the names DimensionLayout's
// partials and ArcModel give their base.
global using LayoutBase = ColumnDrawingBase;
global using GridModelBase = ColumnDrawingBase;
// The child a ColumnDrawingBase lays out (ElementDescriptor, NoOpHook, GetCachedLevel, ComputeLayout).
global using LayoutElement = PlacementCalcer;
// The point an element keeps per end or vertex is the same placement (same 14-argument constructor).
global using dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd = PlacementCalcer;
// The scene objects' child points, placed per analysis (AnnotationToolCommand.18/.23).
global using PlacedObject = PlacementCalcer;

// The group a region profile belongs to (a contour ...), as RegionProfile keeps it.
global using dje_zYB453G25Z343X4VFQPMVUEYGS8DS53NSCRRMAH9B_ejd = ElementGroupCalcer;

// Items of the model's lists that a property or list picks and shows by name; their callers
// use nothing of them but what every calculated object of the model has.
global using ColumnSet = CalcerBase;
global using MemberSection = CalcerBase;
global using ColumnElementBase = CalcerBase;
global using dje_z4EJ523UF67BJZ2LY2AGEY5UJYSZY3NJPYX_ejd = CalcerBase;
global using ColumnItem = CalcerBase;
global using AreaItem = CalcerBase;
global using StoryRecord = CalcerBase;
global using NodeSpec = CalcerBase;
global using SectionDefinition = CalcerBase;
global using SectionItem = CalcerBase;
global using ModelProject = CalcerBase;

// A frame section of the model's material and section list (the grid level command takes one).
global using FrameSection = ConvertedValue;

// A row of the bar table the column sequence code makes with the table's context.
global using BarItem = LongVerticalRebars;

// The section of a frame element as the design steps read it: the model's section (NamedItem3);
// WinMain's matchers take KeyValuePair<NamedItem3, ColumnSection> pairs under this name.
global using SectionProperty = NamedItem3;

// The foundation sections a mat is made with (the model's foundation section list; a mat's
// hatch resolves its section as a Contour).
global using FoundationSection = Contour;

// A block of the calculation sheet built from an imported component: TermEquation (its reference
// form (blocks, command, name, mode, parent) and its linear and scalar forms; LeadingTerms,
// TrailingTerms read on it).
global using TermSection = TermEquation;

// A bar of a column section's bar pattern (its diameter agiw(), its grade agin), as the section
// interaction window reads it.
global using SectionPoint = Rebar;

// The history a point element is made with (PointSceneObject hands it on as SceneObject's).
global using ObjectGroup = CalcerContext;

// The history a hatched region is made with (HatchEntity hands it on as SceneObject's).
global using EditContext = CalcerContext;

// The load case a record of RegionBuilder2's force lists (HatchEntries etc.) belongs to.
global using SectionRecord = Assignment;
global using SectionsDirection = Assignment;

// The model's save slot where AnnotationToolCommand.GetIndexMap() hands it out.
global using IndexMap = SaveSlot;

// The concrete of a section, where the main window reads it back from the section (and casts the
// model's concretes to it to make a section).
global using Material = CalculatedColumn;
// The concrete of a section as FramePlanItem reads it to look up the analysis material.
global using MaterialCode = CalculatedColumn;

// The model (the command object) where a view listens to its refresh events.
global using BuildingClass = AnnotationToolCommand;

// The end conditions the model seeds its path-segment list with (name, start or end, flag):
// MeasuredPathSegment, the list's segment with that constructor.
global using SupportCondition = MeasuredPathSegment;
