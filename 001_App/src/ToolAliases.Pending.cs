// The aliases of ToolAliases.cs whose types are in files still pending (001_App/LeftOut.props), apart from it so that
// ToolAliases.cs builds with the part of 001_App that compiles; the comments in ToolAliases.cs tell what each group is.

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
