using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using App.Views;
using CSiAPIv1;
using devDept.Geometry;
using Microsoft.Win32;
using PrilaFens.DB_SettingsData;

namespace PrilaFens
{
    /// <summary>
    /// The members of the main window that its handlers (and other classes, through winMainThis)
    /// use and no other file holds: the window's state, the links to ETABS/SAFE/SAP2000, the recent
    /// file lists, opening, saving and new files, and the small matchers of the handlers. The XAML,
    /// the constructor and the named controls are in the window's other files.
    /// </summary>
    public partial class WinMain
    {
        #region state

        /// <summary>
        /// The licence's feature values, read by the commands before they export or write
        /// anything: [13] is the licence state (negative, 1 or 3 refuse), [6] and [4] switch
        /// outputs on, [15] is the highest story allowed, [1] and [7] are texts. Until the
        /// activation fills them, every value refuses.
        /// </summary>
        internal dynamic[] _points = { 0, string.Empty, 0, 0, 0, 0, 0, string.Empty, 0, 0, 0, 0, 0, -1, 0, 0 };

        internal static RegionBuilder2 mBuilding;

        internal EtabsData2 etabsData;

        internal static cHelper etabs_cHelper2020;
        internal static cOAPI etabs_oAPI2020;
        internal static cSapModel etabs_cSapModel2020;
        internal static cHelper safe_cHelper2020;
        internal static cOAPI safe_oAPI2020;
        internal static cSapModel safe_cSapModel2020;
        internal static cHelper sap_cHelper2020;
        internal static cOAPI sap_oAPI2020;
        internal static cSapModel sap_cSapModel2020;

        private static BuildingLevel currentLevel;

        /// <summary>The level the plan shows and new elements are placed on.</summary>
        internal static BuildingLevel CurrentLevel
        {
            get => currentLevel;
            set => currentLevel = value;
        }

        private static StoryInfo currentStoryMain;

        internal static StoryInfo CurrentStoryMain
        {
            get => currentStoryMain;
            set => currentStoryMain = value;
        }

        /// <summary>The stories a new element is placed on besides the current one.</summary>
        internal static StoryInfo[] SelectedStories;

        internal static DrawMode IsInDrawingMode;
        internal static bool IsInCommandMode;
        internal static HelpLinesKind HelpLinesMode;
        internal static bool IsInReshapeMode;
        internal static bool isAddRemoveMode;
        internal static bool isInAPICalc;
        internal static bool mustZoomFitPlane;
        internal static bool glueToGridLines;

        /// <summary>The model shown faded under the plan: a story, or a text naming which one.</summary>
        internal static object Ghost;

        private static bool isInSubDialogs;

        /// <summary>True while a dialog opened through DialogShow is open.</summary>
        internal static bool IsInSubDialogs
        {
            get => isInSubDialogs;
            set => isInSubDialogs = value;
        }

        internal static bool IsInSubDialogOfDwg;
        internal static bool IsInSubDialogOfGrid;
        internal static bool IsInSubDialogDaftarcheh;

        internal static ItemRegistry masterSelectObject;
        internal static List<SortableItem> prevSelectedLists = new List<SortableItem>();
        internal ObservableCollection<ItemGroup> listSelectionDataSet = new ObservableCollection<ItemGroup>();
        internal static List<TabItem> activeTabs = new List<TabItem>();
        internal static TabItem selectedTab;
        internal static PropertyItemCollection multiSelectionProperties;
        internal ScenarioCalcer tempData_Drift;
        internal Dictionary<string, List<(LoadCase, int, double, double, double, double, double, double)>> drifts;
        internal Dictionary<string, List<(LoadCase lcase, int sign, double disx, double disy, double disz, double rx, double ry, double rw)>> displaces;
        internal OptionsDialog win_Grid_Labeling;
        internal ProgramOptions data_ProgramOptions;
        internal static double realX;
        internal static double realY;
        internal static bool isNewOpen;

        /// <summary>The last point a drawing command took, and a copy kept while a help line is drawn.</summary>
        internal ProfileSpec? pointPrev;
        internal ProfileSpec? pointPrevTemp;

        /// <summary>The pointer's plan position, its text in the coordinate boxes, and its projection.</summary>
        internal static double coordX;
        internal static double coordY;
        internal static string coordXstr = string.Empty;
        internal static string coordYstr = string.Empty;
        internal Point2D pRealProjected = new Point2D(0, 0);

        internal FramePlanItem[] mEleFrames = new FramePlanItem[0];
        internal static RegionBuilder2 mBuildingAddedElements;
        internal ObservableCollection<object> list_checkModel = new ObservableCollection<object>();
        internal ObservableCollection<BuildingElement> listLayerStories = new ObservableCollection<BuildingElement>();
        internal static IEnumerable<object> canSelectObjects;
        internal static string currentShowWindDirection = string.Empty;
        internal object currentGhost;
        internal int lastCurrDraw2;
        private static long prevTimeStamp;
        private static bool isChangingPrevsFromComboBox;
        private static bool isAddingPrevs;
        private bool isBusy;
        private bool gridRefreshPause;
        private bool mustAutoSave;

        /// <summary>The snap distance of the Nearest snap.</summary>
        internal static double nearest_dist = 1;

        internal static Dictionary<Guid, (Key Key, ModifierKeys Modifiers, string Command)> shortKeys = new Dictionary<Guid, (Key Key, ModifierKeys Modifiers, string Command)>();

        internal static DBFile_Solid curr_Help;
        internal static List<DBFile> list_Helps = new List<DBFile>();
        internal static DBFile_Solid curr_Language;
        internal static List<DBFile> list_Languages = new List<DBFile>();
        internal static DBEditor editor;

        internal static DBEditor GetCurrentEditor()
        {
            return editor;
        }

        #endregion

        #region files

        /// <summary>The window's own title, after the current file's name.</summary>
        private string title = string.Empty;

        private FileInfo fileCurr;
        private bool isSaving;
        private bool mustCloseAftersave;
        internal string currentDataFile = string.Empty;

        /// <summary>History positions when the model was last saved, auto-saved and drawn.</summary>
        internal int currSaved;
        internal int currAutoSaved;
        internal int currOfDrawed;

        /// <summary>The format version written into saved files: the program's version.</summary>
        internal byte FormatVersionMajor = (byte)typeof(WinMain).Assembly.GetName().Version.Major;
        internal byte FormatVersionMinor = (byte)typeof(WinMain).Assembly.GetName().Version.Minor;
        internal byte FormatVersionPatch = (byte)typeof(WinMain).Assembly.GetName().Version.Build;

        private static DirectoryInfo directoryAutoSave;
        private System.Timers.Timer timerAutoSave;
        private int numStepAutoSave;
        private int numMaxStepAutoSave;

        /// <summary>The recent imports and exports shown in the backstage lists, kept in the registry.</summary>
        internal static ObservableCollection<string> listFilesImport = new ObservableCollection<string>();
        internal static ObservableCollection<string> listFilesExport = new ObservableCollection<string>();

        internal static void AddImports(string path)
        {
            AddRecent(listFilesImport, path, "Imports_list");
        }

        internal static void AddExports(string path)
        {
            AddRecent(listFilesExport, path, "Files_list");
        }

        /// <summary>
        /// Puts the path first in the list (once) and stores the list under valueName, the way the
        /// backstage's Clear and Close buttons store it.
        /// </summary>
        private static void AddRecent(ObservableCollection<string> files, string path, string valueName)
        {
            if (string.IsNullOrEmpty(path)) return;
            files.Remove(path);
            files.Insert(0, path);
            Registry.SetValue(UIChanger.GetFourthLabel(), valueName, files.ToArray());
        }

        /// <summary>
        /// Puts an opened model first in the recently-opened list (StaticStrs.RecentlyOpenFiles, one
        /// path a line), which a save without a current file writes to.
        /// </summary>
        internal static void AddOpens(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            string listFile = StaticStrs.RecentlyOpenFiles;
            IEnumerable<string> older = File.Exists(listFile)
                ? File.ReadAllLines(listFile).Select(line => line.Trim()).Where(line => line.Length > 0 && !string.Equals(line, path, StringComparison.OrdinalIgnoreCase)).ToArray()
                : Enumerable.Empty<string>();
            File.WriteAllLines(listFile, new[] { path }.Concat(older));
        }

        /// <summary>
        /// Asks for a model file, titled title; initialPath, when given, is proposed. Returns the
        /// chosen path, or an empty text when the user cancels. The callers sort the answer by its
        /// extension (the user-data file or an ETABS file).
        /// </summary>
        internal static string WinTitle(string title, string initialPath = null)
        {
            var dialog = new OpenFileDialog
            {
                Title = title,
                CheckFileExists = false,
                Multiselect = false,
                Filter = $"{StaticStrs.Soft_Name} (*.{StaticStrs.UserDataArbExtend})|*.{StaticStrs.UserDataArbExtend}|ETABS (*.{StaticStrs.ETABSArbExtend})|*.{StaticStrs.ETABSArbExtend}|*.*|*.*"
            };
            if (!string.IsNullOrEmpty(initialPath))
            {
                dialog.InitialDirectory = Path.GetDirectoryName(initialPath);
                dialog.FileName = Path.GetFileNameWithoutExtension(initialPath) + "." + StaticStrs.UserDataArbExtend;
            }
            return dialog.ShowDialog() == true ? dialog.FileName : string.Empty;
        }

        /// <summary>
        /// Writes the model to file (SaveContext) and makes it the current file. etabsFile, when
        /// given, is the ETABS model saved with it, copied beside the file under the ETABS extension.
        /// </summary>
        internal void Save(FileInfo file, string etabsFile = null)
        {
            _ = SaveFileAsync(file, etabsFile);
        }

        private async Task SaveFileAsync(FileInfo file, string etabsFile)
        {
            if (file == null || IsSaving) return;
            IsSaving = true;
            try
            {
                var context = new SaveContext { SourceFile = file, Owner = this, SaveAsCopy = false };
                await Task.Run(new Action(context.Save));
                currSaved = building.atfd().aubi();
                FileCurr = file;
                if (!string.IsNullOrEmpty(etabsFile) && File.Exists(etabsFile))
                {
                    File.Copy(etabsFile, Path.ChangeExtension(file.FullName, StaticStrs.ETABSArbExtend), true);
                }
                AddOpens(file.FullName);
            }
            catch (Exception exception)
            {
                Activation.ErrorDialog.ShowError(exception.ToString(), StringDecoder.GetString(994804124));
            }
            finally
            {
                IsSaving = false;
            }
        }

        /// <summary>The Save button: the same save as the menu (SaveProject).</summary>
        internal Task SaveOnClick(object sender, RoutedEventArgs e)
        {
            return SaveProject();
        }

        /// <summary>Asks for a new file name and saves the model there.</summary>
        internal async Task SaveWithDialog()
        {
            var dialog = new SaveFileDialog
            {
                Filter = $"{StaticStrs.Soft_Name} (*.{StaticStrs.UserDataArbExtend})|*.{StaticStrs.UserDataArbExtend}",
                DefaultExt = StaticStrs.UserDataArbExtend,
                AddExtension = true,
                CheckPathExists = true
            };
            if (dialog.ShowDialog(this) != true) return;
            await SaveFileAsync(new FileInfo(dialog.FileName), null);
        }

        /// <summary>
        /// Loads a model file into the window (LoadFileAsyncState: the loader runs off the UI thread
        /// behind the busy indicator, then the window takes the file as its current one).
        /// </summary>
        private Task LoadFileAsync(string path)
        {
            var machine = new LoadFileAsyncState { Owner = this, FilePath = path, State = -1, Builder = AsyncTaskMethodBuilder.Create() };
            machine.Builder.Start(ref machine);
            return machine.Builder.Task;
        }

        /// <summary>Opens the chosen model file, when it exists.</summary>
        private async void Window_OpenFileChoice1(object sender, string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
            await LoadFileAsync(path);
            AddOpens(path);
        }

        /// <summary>
        /// Starts a new model. keepModel false empties the model; true keeps what is loaded as the
        /// start of a new, not yet saved model (new from file). Either way nothing counts as unsaved.
        /// </summary>
        internal void NewFile(bool keepModel)
        {
            if (!keepModel)
            {
                building.InitializeCalcers();
            }
            FileCurr = null;
            currSaved = currAutoSaved = currOfDrawed = building.atfd().aubi();
        }

        /// <summary>New from file: loads a chosen model and keeps it as a new, unsaved one.</summary>
        private async void D111(object sender, RoutedEventArgs e)
        {
            string path = WinTitle(Title);
            if (path.Length == 0 || !File.Exists(path)) return;
            await LoadFileAsync(path);
            NewFile(true);
        }

        #endregion

        #region reports

        /// <summary>The program's window that has the focus, or null.</summary>
        internal static Window GetActiveWindow()
        {
            return Application.Current?.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive);
        }

        /// <summary>
        /// What Report queues when a command stops because the model is not sound: the model check
        /// runs and its list shows the problems.
        /// </summary>
        private void RecordLogs()
        {
            btn_DoCheck_Click(this, null);
        }

        /// <summary>
        /// What ReportAPI queues when a command needs a live link that is missing: the links to
        /// ETABS, SAFE and SAP2000 are tried again, and their buttons show the outcome.
        /// </summary>
        private void APIRun()
        {
            ConnectEtabsAPI();
            ConnectSafeAPI();
            ConnectSapAPI();
        }

        #endregion

        #region matchers

        /// <summary>
        /// A support between two anchors that a model element joins (model repair). Two joins of
        /// the same anchors, in either order, are one. IsClosed lines the two anchors up when the
        /// element between them is nearly vertical (same X) or nearly horizontal (same Y), moving
        /// both to their mean, and tells whether it moved anything.
        /// </summary>
        internal sealed class RepairJoin : GeometryBase
        {
            private readonly AnchorFinder first;

            private readonly AnchorFinder second;

            internal RepairJoin(AnchorFinder first, AnchorFinder second)
            {
                this.first = first;
                this.second = second;
            }

            internal override bool IsCompatible(GeometryBase other)
            {
                return Equals(other);
            }

            internal override bool IsClosed()
            {
                double dx = second.GetPivotX() - first.GetPivotX();
                double dy = second.GetPivotY() - first.GetPivotY();
                if (Math.Abs(dx) > Epsilon && Math.Abs(dx) < SnapDistance && Math.Abs(dx) < Math.Abs(dy))
                {
                    double x = (first.GetPivotX() + second.GetPivotX()) / 2;
                    first.SetPivotX(x);
                    second.SetPivotX(x);
                    return true;
                }
                if (Math.Abs(dy) > Epsilon && Math.Abs(dy) < SnapDistance && Math.Abs(dy) < Math.Abs(dx))
                {
                    double y = (first.GetPivotY() + second.GetPivotY()) / 2;
                    first.SetPivotY(y);
                    second.SetPivotY(y);
                    return true;
                }
                return false;
            }

            internal override void Reset()
            {
            }

            public override bool Equals(object obj)
            {
                return obj is RepairJoin other
                    && ((other.first == first && other.second == second) || (other.first == second && other.second == first));
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(first) ^ RuntimeHelpers.GetHashCode(second);
            }
        }

        /// <summary>The pier shear-design rows of one pier leg group (story, pier, location).</summary>
        private sealed class GroupMatcher
        {
            public object Owner;

            public IGrouping<(string, string, string), (string, string, string, string, int, LineMember, double, double, double, List<(string, string)>)> Group;

            internal bool MatchesGroup((string, string, string, string, string, string, double, double, double, double, double, double) b)
            {
                return b.Item1 == Group.Key.Item1 && b.Item2 == Group.Key.Item2 && b.Item4 == Group.Key.Item3;
            }
        }

        /// <summary>The recomputed beam section of one brace member (WinMain.5), matched as ColumnFrame does for columns.</summary>
        private sealed class BraceFrame
        {
            public RebarBeamSection Section;

            internal bool MatchesPair(KeyValuePair<NamedItem3, RebarBeamSection> b)
            {
                return b.Value.Equals((object)this.Section);
            }
        }

        /// <summary>The column design rows of one frame, by name.</summary>
        private sealed class ColumnSelector
        {
            public string Name;

            internal bool MatchesName((string, int, double, string, double, double, string, double, string, double, string, string) b)
            {
                return b.Item1 == Name;
            }
        }

        // The select/deselect handlers keep a structure when one of the building's storeys owns it
        // (as EntityReferenceMatcher in WinMain.28); each handler names its own matcher.
        private sealed class EntityHandleFilter
        {
            public BuildingElement Target;

            internal bool Matches(StoryInfo b) => b.GetOwnerNode() == (object)Target;
        }

        private sealed class ElementKeyFilter
        {
            public BuildingElement Target;

            internal bool Matches(StoryInfo b) => b.GetOwnerNode() == (object)Target;
        }

        private sealed class EntityKeyFilter
        {
            public BuildingElement Target;

            internal bool Matches(StoryInfo b) => b.GetOwnerNode() == (object)Target;
        }

        private sealed class AssignmentMatcher
        {
            public BuildingElement Target;

            internal bool MatchesTarget(StoryInfo b) => b.GetOwnerNode() == (object)Target;
        }

        private sealed class EntityTypeFilter
        {
            public BuildingElement TargetEntity;

            internal bool IsTargetEntity(StoryInfo b) => b.GetOwnerNode() == (object)TargetEntity;
        }

        private sealed class EntityMatcher
        {
            public BuildingElement TargetEntity;

            internal bool IsTargetEntity(StoryInfo b) => b.GetOwnerNode() == (object)TargetEntity;
        }

        private sealed class EntityIdFilter2
        {
            public BuildingElement Target;

            internal bool IsTargetEntity(StoryInfo b) => b.GetOwnerNode() == (object)Target;
        }

        private sealed class EntityFilter
        {
            public BuildingElement Target;

            internal bool IsEntity(StoryInfo b) => b.GetOwnerNode() == (object)Target;
        }

        private sealed class ColumnFilter
        {
            public BuildingElement Target;

            internal bool Matches(StoryInfo b) => b.GetOwnerNode() == (object)Target;
        }

        /// <summary>
        /// The joint-shear check's view of the beams framing into a joint (WinMain.Shear): the
        /// column's depth (MinSpan) and width (MaxSpan), the angle tolerance of the design code in
        /// radians, and the direction tests: beams along the checked direction (their angle's sine
        /// within the tolerance), beams across it (their cosine within it), and the faces a beam
        /// reaches past (projected length over depth at least +1 or at most -1).
        /// </summary>
        private sealed class DirectionFilter
        {
            public WinMain Owner;

            public double MinSpan;

            public double MaxSpan;

            public double AngleTolerance;

            internal bool IsHorizontalPrimary((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)) b) => Math.Abs(Math.Sin(b.Item6)) <= Math.Sin(AngleTolerance);

            internal bool IsHorizontalTolerant((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)) b) => Math.Abs(Math.Sin(b.Item6)) <= Math.Sin(AngleTolerance);

            internal bool IsVerticalTolerant((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)) b) => Math.Abs(Math.Cos(b.Item6)) <= Math.Sin(AngleTolerance);

            internal bool IsPositiveLongX(((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)), double, double) b) => b.Item3 >= 1;

            internal bool IsPositiveLongXAlt(((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)), double, double) b) => b.Item3 >= 1;

            internal bool IsNegativeLongX(((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)), double, double) b) => b.Item3 <= -1;

            internal bool IsNegativeLongXAlt(((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)), double, double) b) => b.Item3 <= -1;

            internal bool IsPositiveLongY(((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)), double, double) b) => b.Item3 >= 1;

            internal bool IsPositiveLongYAlt(((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)), double, double) b) => b.Item3 >= 1;

            internal bool IsNegativeLongY(((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)), double, double) b) => b.Item3 <= -1;

            internal bool IsNegativeLongYAlt(((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)), double, double) b) => b.Item3 <= -1;
        }

        /// <summary>
        /// The transverse beam of a beam on the near face: the beams pointing nearly opposite it
        /// (within the code's angle tolerance), ranked by the cosine of the angle between them, as
        /// AngleRangeFilter does for the far face.
        /// </summary>
        private sealed class CosineFilter
        {
            public DirectionFilter Owner;

            public (bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)) Reference;

            internal bool WithinAngle((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)) b) => Math.Cos(b.Item6 - Reference.Item6) < Math.Cos(Math.PI - Owner.AngleTolerance);

            internal double AngleDelta((bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)) b) => Math.Cos(b.Item6 - Reference.Item6);
        }

        // The ETABS text export (WinMain.10) replaces the rows named by the custom sizes, tools and
        // transformations: a row is named by the first part of its first report line, as
        // TypeNameFilter (WinMain.28) matches the custom sections.
        private static bool IsRowNamed(string[] names, ElementGroup b) => names.Contains(b.oca.First().parts.First().ToString());

        private sealed class ColumnFilter2
        {
            public string[] Names;

            internal bool Matches(ElementGroup b) => IsRowNamed(Names, b);

            internal bool MatchesAlt(ElementGroup b) => IsRowNamed(Names, b);
        }

        private sealed class AllowedNameFilter
        {
            public string[] AllowedNames;

            internal bool MatchesAllowedFirst(ElementGroup b) => IsRowNamed(AllowedNames, b);

            internal bool MatchesAllowedFirstAlt(ElementGroup b) => IsRowNamed(AllowedNames, b);
        }

        private sealed class FirstItemFilter
        {
            public string[] Names;

            internal bool NameInList(ElementGroup b) => IsRowNamed(Names, b);

            internal bool NameInListB(ElementGroup b) => IsRowNamed(Names, b);

            internal bool NameInListC(ElementGroup b) => IsRowNamed(Names, b);

            internal bool NameInListD(ElementGroup b) => IsRowNamed(Names, b);
        }

        // The drawing report (WinMain.2) looks up the layer (and text style) a block's entity names,
        // as TextFilter in WinMain.28 does for texts.
        private sealed class LineFilter
        {
            public devDept.Eyeshot.Entities.Line Line;

            internal bool MatchesLayer(devDept.Eyeshot.Layer b) => b.Name == Line.LayerName;
        }

        private sealed class ArcLayerFilter
        {
            public devDept.Eyeshot.Entities.EllipticalArc Arc;

            internal bool MatchesLayerName(devDept.Eyeshot.Layer b) => b.Name == Arc.LayerName;
        }

        private sealed class MultilineTextFilter
        {
            public devDept.Eyeshot.Entities.MultilineText Text;

            internal bool IsSameLayerAsText(devDept.Eyeshot.Layer b) => b.Name == Text.LayerName;

            internal bool IsSameStyleAsText(devDept.Eyeshot.TextStyle b) => b.Name == Text.StyleName;
        }

        /// <summary>
        /// One level of the drawing report: its elevation settings, the story band around it
        /// (MinZ below, TopZ at or above, MaxZ the upper limit) and the region-group key the hole
        /// and outline merging works at (Threshold); the KeyAbove tests take the groups above it.
        /// </summary>
        private sealed class ElevationFilter
        {
            public ElevationLevel Settings;

            public double MaxZ;

            public double MinZ;

            public double TopZ;

            public double Threshold;

            internal bool ValueAbove(double b) => b > Threshold;

            internal bool KeyAtThreshold(KeyValuePair<double, List<devDept.Eyeshot.Entities.Region>> b) => b.Key == Threshold;

            internal bool KeyAbove(KeyValuePair<double, List<devDept.Eyeshot.Entities.Region>> b) => b.Key > Threshold;

            internal bool KeyAboveB(KeyValuePair<double, List<devDept.Eyeshot.Entities.Region>> b) => KeyAbove(b);

            internal bool KeyAboveC(KeyValuePair<double, List<devDept.Eyeshot.Entities.Region>> b) => KeyAbove(b);

            internal bool KeyAboveD(KeyValuePair<double, List<devDept.Eyeshot.Entities.Region>> b) => KeyAbove(b);

            internal bool KeyAboveE(KeyValuePair<double, List<devDept.Eyeshot.Entities.Region>> b) => KeyAbove(b);

            internal bool KeyAboveF(KeyValuePair<double, List<devDept.Eyeshot.Entities.Region>> b) => KeyAbove(b);

            internal bool KeyAboveG(KeyValuePair<double, List<devDept.Eyeshot.Entities.Region>> b) => KeyAbove(b);

            internal bool KeyAboveH(KeyValuePair<double, List<devDept.Eyeshot.Entities.Region>> b) => KeyAbove(b);

            internal bool KeyAboveI(KeyValuePair<double, List<devDept.Eyeshot.Entities.Region>> b) => KeyAbove(b);
        }

        #endregion

        #region window upkeep

        /// <summary>Opens the model file at path (the file views and recent-file items call it).</summary>
        internal void OP(string path)
        {
            Window_OpenFileChoice1(null, path);
        }

        /// <summary>
        /// Leaves the File tab, the window's backstage, for the next tab (the file views, the
        /// licence buttons and the notebook windows call it after their click).
        /// </summary>
        internal void CloseBackStage()
        {
            if (ribbon1.SelectedIndex == 0 && ribbon1.Items.Count > 1)
            {
                ribbon1.SelectedIndex = 1;
            }
        }

        /// <summary>Redraws every view from the model (the plan, 3D, story 3D and elevation views).</summary>
        internal void OnModelChanged(object sender, EventArgs e)
        {
            RefreshPlanModel();
            RefreshThreeDModel();
            RefreshStoryThreeDModel();
            RefreshElevationModel();
        }

        /// <summary>Refreshes every view's commands after the current command has changed.</summary>
        private void ResetUI2()
        {
            RefreshPlanCommands();
            RefreshThreeDCommands();
            RefreshStoryThreeDCommands();
            RefreshElevationCommands();
        }

        /// <summary>
        /// Sets the window up again for a freshly loaded model: live analysis off, then every view
        /// drawn from the new model.
        /// </summary>
        internal void InitMe()
        {
            ResetLiveAnalyzeButton();
            RefreshPlanModelOnLoad();
            RefreshThreeDModelOnLoad();
            RefreshStoryModelOnLoad();
            RefreshElevationModelOnLoad();
        }

        private static ContourPath currentGridMLine;

        /// <summary>The grid line the elevation view shows (picked in the elevations list).</summary>
        internal static ContourPath CurrentGridMLine
        {
            get => currentGridMLine;
            set => currentGridMLine = value;
        }

        /// <summary>The grid lines the elevations list offers.</summary>
        internal IEnumerable<ContourPath> allGrides => listBox_Elevations.Items.OfType<ContourPath>();

        /// <summary>What the last ETABS read gave (ReadEtabsData).</summary>
        private ExportDataSet readEtabsData;

        /// <summary>The selection without the static items (SelectedObjectsNoStatic), set with the selection.</summary>
        public static readonly DependencyProperty SelectedObjectsNoStaticProperty = DependencyProperty.Register(nameof(SelectedObjectsNoStatic), typeof(IEnumerable<object>), typeof(WinMain));

        /// <summary>
        /// Reads the model of the given API link (ETABS or SAP2000) into the window: units, stories,
        /// points, frames, shells and sections, then its loads unless only the geometry is wanted.
        /// The first step that fails shows the read error and stops the rest.
        /// </summary>
        internal void Read_F2k_API(bool refreshOnly, cSapModel cSapModel, BuildPass csi)
        {
            if (!GetUnits_2020() || !ReadStories_2020(cSapModel) || !ReadPoint_2020(cSapModel) || !ReadFrame_2020(cSapModel)
                || !ReadShell_2020(cSapModel) || !ReadSectionsData2020(cSapModel, csi)
                || (!refreshOnly && !XReadLoads2020(cSapModel, csi)))
            {
                ErrRead();
            }
        }

        /// <summary>A table row's cells, one after another (the rows are flattened into one list).</summary>
        private static IEnumerable<string> AsStringEnumerable(List<string> row) => row;

        /// <summary>Asks for a model file and opens it (the User Data shortcut).</summary>
        internal void btn_OpenAllData_ItemClick(object sender, RoutedEventArgs e)
        {
            OP(WinTitle(Title));
        }

        /// <summary>Commits the pending edits, so that a save includes them.</summary>
        private void CM()
        {
            building.CM.CommitPendingChanges();
        }

        /// <summary>The folder the ETABS sample model is saved into beside the program's model.</summary>
        internal static readonly Lazy<DirectoryInfo> DirectorySampleName = new Lazy<DirectoryInfo>(() => Directory.CreateDirectory(StaticStrs.SampleDir));

        // The section tables sent to ETABS (WinMain.12): the reports that carry property groups,
        // their group keys, the groups with records, and the names the records replace (the
        // values under the same name header the table's name column is found by).
        private static bool HasLookupTable(SectionCalcReport report) => report.GetPropertyGroups() != null;

        private static IEnumerable<string> GetLookupKeys(SectionCalcReport report) => report.GetPropertyGroups().Keys;

        private static bool HasAnyEntries(KeyValuePair<string, List<Dictionary<string, string>>> group) => group.Value.Any();

        private static IEnumerable<string> SelectRecordNames(KeyValuePair<string, List<Dictionary<string, string>>> group)
        {
            string nameHeader = StringDecoder.GetString(994795855).ToLower();
            return group.Value.SelectMany(record => record.Where(cell => cell.Key != null && cell.Key.ToLower() == nameHeader).Select(cell => cell.Value));
        }

        /// <summary>
        /// The document paths the help and language export handlers use: the folder that holds
        /// the current help file (zipped whole, as ExportHelpArchive does), and the current
        /// language file (whose folder's parent the language packs unpack into).
        /// </summary>
        internal static class AppPath
        {
            internal static string DirDocuments => new FileInfo(curr_Help.path).Directory.FullName;

            internal static string DirDocument => curr_Language.path;
        }

        /// <summary>The layer story last picked in the layers box.</summary>
        internal BuildingElement currentLayerStory;

        /// <summary>The program's folder name under CommonApplicationData (the autosave fallback).</summary>
        internal string folderName => StaticStrs.Soft_Name;

        /// <summary>The start of the resource URIs of the views' cursors.</summary>
        internal static string uriGbResources = "/PrilaFenSv1;component/Resources/";

        /// <summary>
        /// The fields the properties panel hides: the context menu adds and removes ids, the panel
        /// asks for property names, the window writes them to the registry on closing.
        /// </summary>
        internal static HashSet<object> hiddenFields = new HashSet<object>();

        /// <summary>The ids of the elements kept on the quick access toolbar.</summary>
        internal List<string> quickAccessGuids = new List<string>();

        /// <summary>The registry subkey and value names the window's settings are written under.</summary>
        private const string _pg_xai = nameof(WinMain);
        private const string _prop_xai_enabledTabsbITs = nameof(_prop_xai_enabledTabsbITs);
        private const string _prop_xai_shortcuts = nameof(_prop_xai_shortcuts);
        private const string _prop_xai_hiddenFields = nameof(_prop_xai_hiddenFields);
        private const string _prop_xai_backColors = nameof(_prop_xai_backColors);
        private const string _prop_xai_backColors3 = nameof(_prop_xai_backColors3);

        /// <summary>
        /// The rebar values the rebar tables paste into the chosen rows (bar count, edge bars,
        /// corner bars, lower bar size and count, different corner bar); null until set.
        /// </summary>
        internal static object copyData_RebarsNumber;
        internal static object copyData_EdgeRebars;
        internal static object copyData_CornerRebars;
        internal static object copyData_LowerRebarDiameter;
        internal static object copyData_LowerRebarNumber;
        internal static object copyData_DifferentCornerBar;

        #endregion
    }
}
