// The aliases of BuildingAliases.cs whose types are in files still pending (001_App/LeftOut.props), apart from it so that
// BuildingAliases.cs builds with the part of 001_App that compiles; the comments in BuildingAliases.cs tell what each group is.

global using ElementData = PointSceneObject;
global using Building = AnnotationToolCommand;
global using IColumnView = Dialogs.DUPI;
global using ColumnInfo = Dialogs.DUPI;
global using GridItem = Dialogs.DUPI;
global using IModelPart = Dialogs.DUPI;
global using IDesignMember = Dialogs.DUPI;
global using ColumnEntry = Dialogs.DUPI;
global using IColumnEntry = Dialogs.DUPI;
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
// The building's region node (ATC.19 makes it as CircleProfile; SensitivityMeasureSet, MapGrid, RegionBuilder2.LoadEntries read its ChoiceKey).
global using InputMap = ChoiceField;
global using CircleProfile = ChoiceField;
global using CaseItem = CalculatedColumn;
global using RecordSet = CalculatedColumn;
global using MaterialEntry = MaterialGroup;
global using ColumnMaterial = CalculatedColumn;
global using MaterialClass = ElementGroupCalcer;
global using ConcreteMaterial = CalculatedColumn;
global using dje_zY9T66XC32W74RY5JDPNM5MEVBP8ZU959Z6NVCHEF_ejd = CalculatedColumn;
global using dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd = LongVerticalRebars;
global using CoordinateItem = PlacementCalcer;
global using SectionElement = ConvertedValue;
global using LayoutBase = ColumnDrawingBase;
global using GridModelBase = ColumnDrawingBase;
global using LayoutElement = PlacementCalcer;
global using dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd = PlacementCalcer;
global using PlacedObject = PlacementCalcer;
global using dje_zYB453G25Z343X4VFQPMVUEYGS8DS53NSCRRMAH9B_ejd = ElementGroupCalcer;
global using ColumnSet = CalcerBase;
global using MemberSection = CalcerBase;
global using ColumnElementBase = CalcerBase;
global using dje_z4EJ523UF67BJZ2LY2AGEY5UJYSZY3NJPYX_ejd = CalcerBase;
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
global using dje_zFULGEL2Y9F4AD9AT6VE4RTC7MATA_ejd = CheckTarget;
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
// builder's GetSource2(), a dje_zFULGEL2Y9F4AD9AT6VE4RTC7MATA_ejd, i.e. a CheckTarget.
global using AttributeSource = CheckTarget;
global using AttributeSet = CheckTarget;
