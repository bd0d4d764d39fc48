/*
 * Declares the building editor's routed UI commands as static fields grouped into owner classes,
 * plus internal static strings and settings that any code in the assembly can read or write. Each
 * command object is created once, when its class's static fields are first initialized. WPF routes
 * a command by object identity: a CommandBinding registered for an instance only catches sources
 * that raise that same instance. So two fields with equal Text or Name are still separate
 * commands. The internal fields hold no logic here; they are process-wide state and stay null or
 * default until something assigns them.
 */
using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// Commands not tied to one element kind: switching the current story, adding a story layer,
    /// point input, left-button press and release, and adding to a selection. The two mouse
    /// commands are ordinary routed commands, so a handler sees them only when something executes
    /// them, not from WPF mouse events by themselves.
    /// </summary>
    public static class BuildingCommands
    {
        /// <summary>
        /// The fields are public and static but not readonly. Bindings and command sources capture
        /// the instance they were given, so replacing a field after XAML or code has bound it would
        /// leave them on the old command.
        /// </summary>
        public static RoutedUICommand ChangeCurrentStoryTip = new RoutedUICommand("ChangeCurrentStoryTip", "ChangeCurrentStoryTip", typeof(BuildingCommands));

        public static RoutedUICommand AddNewStoryLayer = new RoutedUICommand("AddNewStoryLayer", "AddNewStoryLayer", typeof(BuildingCommands));

        public static RoutedUICommand PointTwoD = new RoutedUICommand("PointTwoD", "PointTwoD", typeof(BuildingCommands));

        public static RoutedUICommand MouseLeftButtonDown = new RoutedUICommand("MouseLeftButtonDown", "MouseLeftButtonDown", typeof(BuildingCommands));

        public static RoutedUICommand MouseLeftButtonUp = new RoutedUICommand("MouseLeftButtonUp", "MouseLeftButtonUp", typeof(BuildingCommands));

        public static RoutedUICommand SelectAdd = new RoutedUICommand("SelectAdd", "SelectAdd", typeof(BuildingCommands));
    }
    public static class ComAddAxis
    {
        /// <summary>
        /// One value for the whole process, null until assigned. Every string field in this file is
        /// kept as text, so a reader must handle null and parse any number itself.
        /// </summary>
        internal static string AxisNameText;

        public static RoutedUICommand AddAxis = new RoutedUICommand("AddAxis", "AddAxis", typeof(ComAddAxis));
    }
    public static class ComAddAxisPoly
    {
        public static RoutedUICommand AddAxisPoly = new RoutedUICommand("AddAxisPoly", "AddAxisPoly", typeof(ComAddAxisPoly));
    }
    public static class ComAddOpening
    {
        public static RoutedUICommand AddOpening = new RoutedUICommand("AddOpening", "AddOpening", typeof(ComAddOpening));
    }
    public static class ComBuildBlock
    {
        public static RoutedUICommand BuildBlock = new RoutedUICommand("BuildBlock", "BuildBlock", typeof(ComBuildBlock));
    }
    public static class ComChamfer
    {
        public static RoutedUICommand Chamfer = new RoutedUICommand("Chamfer", "Chamfer", typeof(ComChamfer));

        /// <summary>
        /// Each SelectedElements field in this file is its own instance. A binding for the one in
        /// ComChamfer never catches the ones in ComCopy, ComCopyToStory, ComDivideN, ComMirror or
        /// ComMove.
        /// </summary>
        public static RoutedUICommand SelectedElements = new RoutedUICommand("SelectedElements", "SelectedElements", typeof(ComChamfer));
    }
    public static class ComCombineDesignStrips
    {
        /// <summary>
        /// Text and Name both end in a carriage return and line feed. A control that shows Text
        /// gets that line break, and any lookup by Name must include it.
        /// </summary>
        public static RoutedUICommand CombineDesignStrips = new RoutedUICommand("CombineDesignStrips\r\n", "CombineDesignStrips\r\n", typeof(ComCombineDesignStrips));
    }
    public static class ComConnect
    {
        public static RoutedUICommand Connect = new RoutedUICommand("Connect", "Connect", typeof(ComConnect));
    }
    public static class ComConvertToMat
    {
        public static RoutedUICommand ConvertToMat = new RoutedUICommand("ConvertToMat", "ConvertToMat", typeof(ComConvertToMat));
    }
    public static class ComCopy
    {
        public static RoutedUICommand Copy = new RoutedUICommand("Copy", "Copy", typeof(ComCopy));

        public static RoutedUICommand SelectedElements = new RoutedUICommand("SelectedElements", "SelectedElements", typeof(ComCopy));
    }
    public static class ComCopyPastAssign
    {
        public static RoutedUICommand CopyAssign = new RoutedUICommand("CopyAssign", "CopyAssign", typeof(ComCopyPastAssign));

        public static RoutedUICommand PastAssign = new RoutedUICommand("PastAssign", "PastAssign", typeof(ComCopyPastAssign));
    }
    public static class ComCopyToStory
    {
        public static RoutedUICommand CopyToStory = new RoutedUICommand("CopyToStory", "CopyToStory", typeof(ComCopyToStory));

        public static RoutedUICommand SelectedElements = new RoutedUICommand("SelectedElements", "SelectedElements", typeof(ComCopyToStory));
    }
    public static class ComDelete
    {
        public static RoutedUICommand Delete = new RoutedUICommand("Delete", "Delete", typeof(ComDelete));
    }
    public static class ComDesignStripSplit
    {
        public static RoutedUICommand DesignStripSplit = new RoutedUICommand("DesignStripSplit", "DesignStripSplit", typeof(ComDesignStripSplit));
    }
    public static class ComDivideN
    {
        public static RoutedUICommand DivideN = new RoutedUICommand("DivideN", "DivideN", typeof(ComDivideN));

        public static RoutedUICommand SelectedElements = new RoutedUICommand("SelectedElements", "SelectedElements", typeof(ComDivideN));
    }

    public static class ComDuplicate
    {
        public static RoutedUICommand Duplicate = new RoutedUICommand("Duplicate", "Duplicate", typeof(ComDuplicate));
    }
    public static class ComEDimension
    {
        /// <summary>
        /// Text and Name here are not the field name. Routing ignores both, but code that finds or
        /// logs commands by Name must use the string passed in.
        /// </summary>
        public static RoutedUICommand AddNewDimension = new RoutedUICommand("AddNewDimention", "AddNewDimention", typeof(ComEDimension));
    }

    public static class ComEleBasePlate
    {
        /// <summary>
        /// Shared by every user of the base plate commands. Whatever one command run stores stays
        /// visible to the next until it is overwritten.
        /// </summary>
        internal static string BasePlateNameText;

        public static RoutedUICommand AddNewBasePlate = new RoutedUICommand("AddNewBasePlate", "AddNewBasePlate", typeof(ComEleBasePlate));

        /// <summary>
        /// Like several Magic commands below, the Text and Name strings do not equal the field
        /// name. Search by the constructor string, not the field name, when matching on Name.
        /// </summary>
        public static RoutedUICommand AddNewBasePlateMagic = new RoutedUICommand("AddNewBasePlateMagix", "AddNewBasePlateMagix", typeof(ComEleBasePlate));
    }
    public static class ComEleBeam
    {
        internal static string BeamNameText;

        /// <summary>
        /// Kept apart from BeamNameText, so the beam and brace commands can each hold a value
        /// without overwriting the other.
        /// </summary>
        internal static string BeamBraceNameText;

        public static RoutedUICommand AddNewBeam = new RoutedUICommand("AddNewBeam", "AddNewBeam", typeof(ComEleBeam));

        public static RoutedUICommand AddNewBeamBrace = new RoutedUICommand("AddNewBeamBrace", "AddNewBeamBrace", typeof(ComEleBeam));

        public static RoutedUICommand AddNewBeamArc = new RoutedUICommand("AddNewBeamArc", "AddNewBeamArc", typeof(ComEleBeam));

        public static RoutedUICommand AddNewBeamMagic = new RoutedUICommand("AddNewBeamMagix", "AddNewBeamMagix", typeof(ComEleBeam));

        public static RoutedUICommand AddNewBeamMagicOnAngle = new RoutedUICommand("AddNewBeamMagicOnAngle", "AddNewBeamMagicOnAngle", typeof(ComEleBeam));

        /// <summary>
        /// Text and Name contain a space and differ from the field name, unlike the other commands
        /// in this class.
        /// </summary>
        public static RoutedUICommand AddNewBeamPlus = new RoutedUICommand("Beam Plus", "Beam Plus", typeof(ComEleBeam));
    }
    public static class ComEleColumn
    {
        public static RoutedUICommand AddNewColumn = new RoutedUICommand("AddNewColumn", "AddNewColumn", typeof(ComEleColumn));

        public static RoutedUICommand AddNewColumnMagic = new RoutedUICommand("AddNewColumnMadgix", "AddNewColumnMadgix", typeof(ComEleColumn));
    }
    public static class ComEleDesignStripPoly
    {
        internal static string StripPolyNameText;

        internal static string StripPolyTitleText;

        /// <summary>
        /// BoundaryOwner and SketchOrientation are declared elsewhere. As static fields these start
        /// at their type's default, null for a class or the zero member for an enum, until
        /// assigned.
        /// </summary>
        internal static BoundaryOwner StripPolyAnchor;

        internal static SketchOrientation StripPolyOutline;

        public static RoutedUICommand AddNewDesignStripPolyA = new RoutedUICommand("AddNewDesignStripPolyA", "AddNewDesignStripPolyA", typeof(ComEleDesignStripPoly));

        /// <summary>
        /// Carries the same Text and Name as AddNewDesignStripPolyA but is a separate instance.
        /// CommandBindings and sources tell the two apart, while code that matches on Name cannot.
        /// </summary>
        public static RoutedUICommand AddNewDesignStripPolyB = new RoutedUICommand("AddNewDesignStripPolyA", "AddNewDesignStripPolyA", typeof(ComEleDesignStripPoly));
    }
    public static class ComEleDesignStripPolyMagic
    {
        /// <summary>
        /// Same shape of shared fields as ComEleDesignStripPoly but separate storage, so values set
        /// there are not seen here and the reverse.
        /// </summary>
        internal static string StripPolyMagicNameText;

        internal static string StripPolyMagicTitleText;

        internal static BoundaryOwner StripPolyMagicAnchor;

        internal static SketchOrientation StripPolyMagicOutline;

        public static RoutedUICommand AddNewDesignStripPolyMagicA = new RoutedUICommand("AddNewDesignStripPolyMagicA", "AddNewDesignStripPolyMagicA", typeof(ComEleDesignStripPolyMagic));

        public static RoutedUICommand AddNewDesignStripPolyMagicB = new RoutedUICommand("AddNewDesignStripPolyMagicB", "AddNewDesignStripPolyMagicB", typeof(ComEleDesignStripPolyMagic));

        /// <summary>
        /// A third command in the same class, sharing the four fields above with the A and B
        /// variants.
        /// </summary>
        public static RoutedUICommand AddNewDesignStripPolyMagic_Auto = new RoutedUICommand("AddNewDesignStripPolyMagic_Auto", "AddNewDesignStripPolyMagic_Auto", typeof(ComEleDesignStripPolyMagic));
    }
    public static class ComEleFloor
    {
        internal static string FloorNameText;

        internal static string FloorTitleText;

        /// <summary>
        /// The level is stored as a string like the name and title. Code that needs it as a number
        /// must parse it and decide what to do with null or unparsable text.
        /// </summary>
        internal static string FloorLevelText;

        public static RoutedUICommand AddNewFloor = new RoutedUICommand("AddNewFloor", "AddNewFloor", typeof(ComEleFloor));

        public static RoutedUICommand AddNewFloorMagic = new RoutedUICommand("AddNewFloorMagix", "AddNewFloorMagix", typeof(ComEleFloor));

        public static RoutedUICommand AddNewElevator = new RoutedUICommand("AddNewElevator", "AddNewElevator", typeof(ComEleFloor));
    }
    public static class ComEleFoundMat
    {
        internal static string FoundMatNameText;

        internal static string FoundMatTitleText;

        internal static string FoundMatSizeText;

        /// <summary>
        /// Text and Name are short labels rather than the field names: FloorFoundMat here, then
        /// Rectangular and Trapezoidal. The last belongs to the field named Triangle.
        /// </summary>
        public static RoutedUICommand AddNewFoundMat = new RoutedUICommand("FloorFoundMat", "FloorFoundMat", typeof(ComEleFoundMat));

        public static RoutedUICommand AddNewFoundMatRect = new RoutedUICommand("Rectangular", "Rectangular", typeof(ComEleFoundMat));

        public static RoutedUICommand AddNewFoundMatTriangle = new RoutedUICommand("Trapezoidal", "Trapezoidal", typeof(ComEleFoundMat));

        public static RoutedUICommand AddNewFoundMatMagic = new RoutedUICommand("AddNewFoundMatMagix", "AddNewFoundMatMagix", typeof(ComEleFoundMat));

        /// <summary>
        /// A different instance from ComEleFloor.AddNewElevator despite equal Text and Name.
        /// Binding or enabling one does nothing for the other.
        /// </summary>
        public static RoutedUICommand AddNewElevator = new RoutedUICommand("AddNewElevator", "AddNewElevator", typeof(ComEleFoundMat));
    }
    public static class ComEleFoundStrip
    {
        internal static string FoundStripNameText;

        internal static string FoundStripTitleText;

        public static RoutedUICommand AddNewFoundStrip = new RoutedUICommand("AddNewFoundStrip", "AddNewFoundStrip", typeof(ComEleFoundStrip));

        public static RoutedUICommand AddNewFoundStripMagic = new RoutedUICommand("AddNewFoundStripMadgix", "AddNewFoundStripMadgix", typeof(ComEleFoundStrip));

        public static RoutedUICommand AddNewFoundStripPlus = new RoutedUICommand("AddNewFoundStripPlus", "AddNewFoundStripPlus", typeof(ComEleFoundStrip));
    }
    public static class ComEleNode
    {
        public static RoutedUICommand AddNewNode = new RoutedUICommand("AddNewNode", "AddNewNode", typeof(ComEleNode));

        public static RoutedUICommand AddNewNodeMagic = new RoutedUICommand("AddNewNodeMadgix", "AddNewNodeMadgix", typeof(ComEleNode));

        /// <summary>
        /// The only string field in this file with an initial value, so it is non-null from type
        /// initialization on. Every other text field here starts as null.
        /// </summary>
        internal static string NodeNameText = "tempPointMaterialTypeImages.Cur";
    }
    public static class ComElePile
    {
        internal static string PileNameText;

        internal static string PileTitleText;

        public static RoutedUICommand AddNewPile = new RoutedUICommand("AddNewPile", "AddNewPile", typeof(ComElePile));

        public static RoutedUICommand AddNewPileMagic = new RoutedUICommand("AddNewPileMagix", "AddNewPileMagix", typeof(ComElePile));
    }
    public static class ComEleRampPoly
    {
        internal static string RampPolyNameText;

        internal static string RampPolyTitleText;

        internal static string RampPolyLevelText;

        public static RoutedUICommand AddNewRampPoly = new RoutedUICommand("AddNewRampPoly", "AddNewRampPoly", typeof(ComEleRampPoly));
    }
    public static class ComEleShearReinf
    {
        internal static string ShearReinfNameText;

        public static RoutedUICommand AddNewShearReinf = new RoutedUICommand("AddNewShearReinf", "AddNewShearReinf", typeof(ComEleShearReinf));

        /// <summary>
        /// AddNewStairBars is owned by ComEleShearReinf, not ComEleStairPoly. The owner type only
        /// names where the command is declared; a handler still has to bind this exact instance.
        /// </summary>
        public static RoutedUICommand AddNewStairBars = new RoutedUICommand("AddNewStairBars", "AddNewStairBars", typeof(ComEleShearReinf));

        public static RoutedUICommand AddNewShearReinfMagic = new RoutedUICommand("AddNewShearReinfMadgix", "AddNewShearReinfMadgix", typeof(ComEleShearReinf));
    }


    public static class ComEleSoilWall
    {
        internal static string SoilWallNameText;

        internal static string SoilWallTitleText;

        internal static string SoilWallLevelText;

        public static RoutedUICommand AddNewSoilWall = new RoutedUICommand("AddNewSoilWall", "AddNewSoilWall", typeof(ComEleSoilWall));

        public static RoutedUICommand AddNewSoilWallMagic = new RoutedUICommand("AddNewSoilWallMagix", "AddNewSoilWallMagix", typeof(ComEleSoilWall));
    }
    public static class ComEleStairPoly
    {
        internal static string StairPolyNameText;

        internal static string StairPolyTitleText;

        internal static string StairPolyLevelText;

        internal static string StairPolyNoteText;

        /// <summary>
        /// ProfileSourceType and StairPolyOutline are declared elsewhere. These hold their type's
        /// default until assigned, like the other non-string fields in this file.
        /// </summary>
        internal static ProfileSourceType StairPolyProfileSource;

        internal static StairPolyOutline StairPolyShape;

        /// <summary>
        /// Riser, width and tread are kept as strings, so any geometry built from them depends on
        /// the reader parsing all three successfully.
        /// </summary>
        internal static string StairPolyRiserText;

        internal static string StairPolyWidthText;

        internal static string StairPolyTreadText;

        public static RoutedUICommand AddNewStairPoly = new RoutedUICommand("AddNewStairPoly", "AddNewStairPoly", typeof(ComEleStairPoly));

        public static RoutedUICommand AddNewStairPoly2 = new RoutedUICommand("AddNewStairPoly2", "AddNewStairPoly2", typeof(ComEleStairPoly));

        public static RoutedUICommand AddNewStairPoly3 = new RoutedUICommand("AddNewStairPoly3", "AddNewStairPoly3", typeof(ComEleStairPoly));
    }
    public static partial class ComEleWall
    {
        /// <summary>
        /// ComEleWall is partial, so further members can be declared in other files of the same
        /// assembly. These five strings persist for the life of the process and are shared by both
        /// wall commands below.
        /// </summary>
        internal static string WallNameText;

        internal static string WallTitleText;

        internal static string WallLevelText;

        internal static string WallThicknessText;

        internal static string WallHeightText;

        public static RoutedUICommand AddNewWallShear = new RoutedUICommand("AddNewWallShear", "AddNewWallShear", typeof(ComEleWall));

        public static RoutedUICommand AddNewWallArch = new RoutedUICommand("AddNewWallArch", "AddNewWallArch", typeof(ComEleWall));
    }
    public static class ComEleWall2
    {
        /// <summary>
        /// Same Text and Name as ComEleWall.AddNewWallShear and AddNewWallArch, but separate
        /// instances with a different owner type. Each pair must be bound and raised on its own.
        /// </summary>
        public static RoutedUICommand AddNewWallShear2 = new RoutedUICommand("AddNewWallShear", "AddNewWallShear", typeof(ComEleWall2));

        public static RoutedUICommand AddNewWallArch2 = new RoutedUICommand("AddNewWallArch", "AddNewWallArch", typeof(ComEleWall2));
    }
    public static class ComEleWallMagic
    {
        /// <summary>
        /// Has no shared text fields of its own, unlike ComEleWall.
        /// </summary>
        public static RoutedUICommand AddNewWall = new RoutedUICommand("AddNewWall", "AddNewWall", typeof(ComEleWallMagic));
    }
    public static class ComGridLine
    {
        public static RoutedUICommand AutoGridLines = new RoutedUICommand("AutoGridLines", "AutoGridLines", typeof(ComGridLine));
    }
    public static class ComJoin
    {
        public static RoutedUICommand Join = new RoutedUICommand("Join", "Join", typeof(ComJoin));
    }
    public static class ComLevelCylindrical
    {
        /// <summary>
        /// For the three level commands, Text and Name differ. The first string is Text, which
        /// menus and tooltips show, and the spaced one is Name.
        /// </summary>
        public static RoutedUICommand AddNewLevelCylindrical = new RoutedUICommand("AddNewLevelCylindrical", "Add New Cylindrical Level", typeof(ComLevelCylindrical));
    }
    public static class ComLevelSlop
    {
        public static RoutedUICommand AddNewLevelSlop = new RoutedUICommand("AddNewLevelSlop", "Add New Slop Level", typeof(ComLevelSlop));
    }
    public static class ComLevelSpherical
    {
        public static RoutedUICommand AddNewLevelSpherical = new RoutedUICommand("AddNewLevelSpherical", "Add New Spherical Level", typeof(ComLevelSpherical));
    }
    public static class ComLimits
    {
        public static RoutedUICommand Limits = new RoutedUICommand("Limits", "Limits", typeof(ComLimits));
    }
    public static class ComMaterial
    {
        public static RoutedUICommand BuildNewMaterialOther = new RoutedUICommand("BuildNewMaterialOther", "BuildNewMaterialOther", typeof(ComMaterial));

        public static RoutedUICommand BuildNewMaterialSteel = new RoutedUICommand("BuildNewMaterialSteel", "BuildNewMaterialSteel", typeof(ComMaterial));

        public static RoutedUICommand BuildNewMaterialConcrete = new RoutedUICommand("BuildNewMaterialConcrete", "BuildNewMaterialConcrete", typeof(ComMaterial));
    }
    public static class ComMirror
    {
        public static RoutedUICommand Mirror = new RoutedUICommand("Mirror", "Mirror", typeof(ComMirror));

        /// <summary>
        /// Distinct from the other SelectedElements instances. A view handling mirror selection
        /// must bind this one specifically.
        /// </summary>
        public static RoutedUICommand SelectedElements = new RoutedUICommand("SelectedElements", "SelectedElements", typeof(ComMirror));
    }
    public static class ComMove
    {
        public static RoutedUICommand Move = new RoutedUICommand("Move", "Move", typeof(ComMove));

        /// <summary>
        /// Distinct from the other SelectedElements instances. Executing ComCopy.SelectedElements,
        /// for example, never reaches a handler bound to this one.
        /// </summary>
        public static RoutedUICommand SelectedElements = new RoutedUICommand("SelectedElements", "SelectedElements", typeof(ComMove));
    }
}
