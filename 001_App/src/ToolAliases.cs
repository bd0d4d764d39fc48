// Names of the tools' code that are one thing under two names (group TOOLS). Each alias points a
// name the callers use at the class that holds what they call.

// The edit session a tool records its steps in is the model's history (GetStepCount, RollbackTo,
// StopPoints ...), which CalcerContext keeps; ToolBase's second argument is the same session.
global using EditSession = CalcerContext;
global using ToolSettings = CalcerContext;

// The geometry helper the drawing code calls is the one in Auto_ETABS_5.

// The fourth item of a section record (ColumnDesignItem.SectionOptimizer's SectionRow, the rows of EtabsData2.Sections,
// WinMain.Matchers's filters) is the frame's chord, SChord.
global using MarkerData = SChord;

// The owner a model object is made in (a list of the drawing, cast to its owner type) is a node.
global using EntityContainer = CalcerNode;
global using EntityCollection = CalcerNode;

// A load case or combination (Annotation2 derives from it; BuildMenu's Assignments are read as
// one) is an Assignment; the anchor of an annotation is built with PlacementCalcer's fourteen
// arguments and read by its members (GetCachedLevel, ComputeOffsetX ...).

// The CAD view: files outside App.Views name it without its namespace.

// A spatial point is owned by the placement that made it (PlacementCalcer passes itself).

// A composite calculation rolls back through the model history (checkpoints).
global using ChangeTracker = CalcerContext;

// The grid systems' base (DimensionLayout derives from it under all these names; the model's
// CoordinateSystems hold them) is LayoutBase; the descriptors a grid system lists are its keys;
// the owner a grid crossing is made in is a node; a tool's panel items are property items.
global using DrawingLayer = CalcerNode;

// The objects listed at a picked point (element points) are the element point class.

// The style of a level marker is its cell kind (Default, Primary ...), as BuildingLevel takes it.
global using MarkerStyle = CalcCellKind;

// A frame's end releases (six PointSample columns) are the Dialogs record; a sampled point is
// tagged with the element point it came from.

// The corner points of a hatch or polygon element and a point object's position are element points
// (made with its fourteen arguments, or x, y and level).

// The joints of a design-strip sketch are element points (made with the same fourteen arguments).

// The grip points a move drags are the element points of the selected objects (GetPoints()).

// The fourth item of WinMain.DelegateCache.DesignExport's eight-item placement records is the same frame chord: WinMain.ColumnDesign filters
// those records with WinMain.Matchers' IsCoincidentPair, which types that item as SChord.
// (DeleteCommandHandler's Placement, a model object with an owner and a connection, is another thing that no
// class here holds; its errors stay.)
global using Placement = SChord;
global using GeometryHelper = Auto_ETABS_5.GeometryHelper;
global using AnnotationBase = Assignment;
global using AnnotationAnchor = PlacementCalcer;
global using AnalysisContext = App.Views.AnalysisContext;
global using PointOwner = PlacementCalcer;
global using AnnotationEntity = ColumnDrawingBase;
global using LayoutItem = ColumnDrawingBase;
global using GridSystem = ColumnDrawingBase;
global using DescriptorNode = CalcerKey;
global using IToolItem = Dialogs.IPropertyItem;
global using SelectableObject = PlacementCalcer;
global using SelectableEsentity = PlacementCalcer;
global using ModelObject = CalcerNode;
global using PermanentLoadEntity = PlacementCalcer;
global using ArcRecord = Dialogs.ArcRecord;
global using PointTag = PlacementCalcer;
global using CornerPoint = PlacementCalcer;
global using NodeGeometry = PlacementCalcer;
global using SketchPoint = PlacementCalcer;
global using GripPoint = PlacementCalcer;
// The node of a weighted point that RegionBuilder2's anchor test holds (the pair type of StructuralMember.WeightedPoints).
global using AnchorInfo = PlacementCalcer;
