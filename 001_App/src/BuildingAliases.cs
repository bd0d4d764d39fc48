// Names the building model's files use for a class or enum that lives under another name: each
// decompiled file got its own name for the same obfuscated type. One alias here points them all
// at the real one, so the files keep their own lines.

// The kind of a structural element (ElementTag).
global using StructureKind = ElementKind;

// The hatched region of an element (ContourGroup, RegionHatch take it as their data).
global using ElementData = RegionHatch;

// The named target of an equation (ExpectedNamed wraps it).
global using NamedTarget = NamedKind;

// Owners of calculation nodes: the first argument handed on to the node's constructor.
global using Building = CalcerNode;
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

// A strip of a section drawing (beams, walls, plates in plan or cut).
global using IBeamSpec = Dialogs.IBeamSpec;

// A list of plates or strips of a section (ElementListCalcer: items of ElementDescriptor).
global using ElementGroup = ElementListCalcer;
global using ElementCollection = ElementListCalcer;
