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
        internal static ObservableCollection<SortableItem> prevSelectedLists = new ObservableCollection<SortableItem>();
        /// <summary>The saved named selection sets: the model's one list of them.</summary>
        internal ObservableCollection<ItemGroup> listSelectionDataSet => building.NamedGroups;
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
        /// <summary>The background picked for the plan: the one the plan view draws (Ghost).</summary>
        internal object currentGhost { get => Ghost; set => Ghost = value; }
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

        /// <summary>The window's start: the backstage lists show the recent imports and exports stored by earlier runs.</summary>
        private void ReadRecentFiles()
        {
            RecentFiles.Read(listFilesImport, UIChanger.GetFourthLabel(), "Imports_list");
            RecentFiles.Read(listFilesExport, UIChanger.GetFourthLabel(), "Files_list");
            listBox_Imports.ItemsSource = listFilesImport;
            listBox_Exports.ItemsSource = listFilesExport;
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
                currSaved = building.GetPropertyContext().GetHistoryIndex();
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
                building.Clear();
                building.InitializeCalcers();
                // A model kept from a file was set up by its load (LoadFileAsync's InitMe).
                InitMe();
                // Its first stop point, as the constructor and a load make: the first edit's undo and the rollback after an
                // error go back to it. Made once InitMe has drawn the model, its Changed draws nothing again.
                building.GetHistory().Commit();
            }
            FileCurr = null;
            currSaved = currAutoSaved = currOfDrawed = building.GetPropertyContext().GetHistoryIndex();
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

        /// <summary>The recomputed beam section of one brace member (WinMain.ApplyFrameChanges), matched as ColumnFrame does for columns.</summary>
        private sealed class BraceFrame
        {
            public RebarBeamSection Section;

            internal bool MatchesPair(KeyValuePair<NamedItem3, RebarBeamSection> b)
            {
                return b.Value.Equals(this.Section);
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
        // (as EntityReferenceMatcher in WinMain.Matchers); each handler names its own matcher.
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

        // The ETABS text export (WinMain.EtabsTextExport) replaces the rows named by the custom sizes, tools and
        // transformations: a row is named by the first part of its first report line, as
        // TypeNameFilter (WinMain.Matchers) matches the custom sections.
        private static bool IsRowNamed(string[] names, ElementGroup b) => names.Contains(b.reportLines.First().parts.First().ToString());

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

        // The drawing report (WinMain.DrawingReport) looks up the layer (and text style) a block's entity names,
        // as TextFilter in WinMain.Matchers does for texts.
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

            // The bands around a report level, on the keys the report groups by (the level rounded
            // up to 0.1): capped values between the story below (MinZ) and the level's limit
            // (MaxZ), and columns that start above the limit up to the story at or above (TopZ).
            internal bool IsInLowerBand(DynamicValue b)
            {
                double z = Math.Ceiling(b.GetPointList()[0].Z * 10.0) / 10.0;
                return z > MinZ && z < MaxZ;
            }

            internal bool IsInUpperBand(FramePlanItem b)
            {
                double z = Math.Ceiling(b.GetStartPoint().Z * 10.0) / 10.0;
                return z > MaxZ && z <= TopZ;
            }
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

        /// <summary>
        /// Redraws every view from the model (the plan, 3D, story 3D and elevation views). On the history's Changed,
        /// the window's builder is built again first, as the model now is: only after a change (Changed is raised
        /// before one as well), not while a sub-dialog keeps the model from being recalculated, and only at a position
        /// of the history not yet drawn (currOfDrawed), taken first, so that nothing the build raises builds it again.
        /// Each such edit step counts toward mode 1 of the auto-save.
        /// </summary>
        internal void OnModelChanged(object sender, EventArgs e)
        {
            if (sender is CalcerContext history)
            {
                if (e == CalcerContext.BeforeChange || IsInSubDialogs || history.GetCurrentIndex() == currOfDrawed)
                {
                    return;
                }
                currOfDrawed = history.GetCurrentIndex();
                MBuilding.Update();
                // Mode 1 of the auto-save: a snapshot once the edit steps reach the stored step count.
                if (numMaxStepAutoSave > 0 && ++numStepAutoSave >= numMaxStepAutoSave)
                {
                    tryToRunEtab(null);
                }
            }
            RefreshPlanModel();
            RefreshThreeDModel();
            RefreshStoryThreeDModel();
            RefreshElevationModel();
        }

        /// <summary>
        /// Sets the builder that the views and the placements read in place of MBuilding while a drawing tool draws or
        /// the drawing or grid sub-dialog is open (MBuildingAddedElements): then the window's builder itself, which is
        /// built again after each change and so holds the elements added; otherwise one over the model with nothing built
        /// in it, since the 3D views draw it over the building.
        /// </summary>
        private static void SetAddedElements()
        {
            mBuildingAddedElements = IsInDrawingMode == DrawMode.Draw || IsInSubDialogOfDwg || IsInSubDialogOfGrid ? MBuilding : new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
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
        /// Sets the window up for the model it holds, each time the model is made or replaced (start, New, New from
        /// file, Open): the builder the views draw from (MBuilding, made and built as the take-off handlers make theirs,
        /// so that Building is this model), the history position it is drawn at and the builder the views read while
        /// drawing, the model's tool host attached to the window with its history (undo, redo)
        /// and to the four views (again each time the tabs show one), the views redrawn on the host's and the history's
        /// changes (a replaced model's host first lets them go), the command panel and the 3D view on the model; then live
        /// analysis off, and every view drawn from the model.
        /// </summary>
        internal void InitMe()
        {
            Control[] views = { daModel_PlanD2, daModel_ThreeD, daModel_StoryThreeD, daModel_Elevation };
            AnnotationToolCommand previous = Building;
            if (previous != null)
            {
                previous.CommandSet.changeProperties -= OnCommandsChanged;
                previous.GetHistory().Changed -= OnModelChanged;
                if (previous != building)
                {
                    foreach (Control control in views.Prepend(this))
                    {
                        previous.CommandSet.Detach(control);
                    }
                }
            }
            MBuilding = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
            MBuilding.Build(true, true, true, null, null, true, true, false, false);
            currOfDrawed = building.GetHistory().GetCurrentIndex();
            SetAddedElements();
            building.CommandSet.Attach(this, true);
            foreach (Control view in views)
            {
                building.CommandSet.Attach(view, false);
                view.Loaded -= AttachView;
                view.Loaded += AttachView;
            }
            building.CommandSet.changeProperties += OnCommandsChanged;
            building.GetHistory().Changed += OnModelChanged;
            propertiesCommand.DataContext = building.CommandSet;
            daModel_ThreeD.DataContext = building;
            ResetLiveAnalyzeButton();
            ShowModelLists();
            RefreshPlanModelOnLoad();
            RefreshThreeDModelOnLoad();
            RefreshStoryModelOnLoad();
            RefreshElevationModelOnLoad();
        }

        /// <summary>
        /// A view shown again (picked in the views' tabs) is attached to the model's tool host again, as InitMe attaches
        /// it: the host lets a view go when the tabs unload it.
        /// </summary>
        private void AttachView(object sender, RoutedEventArgs e)
        {
            building.CommandSet.Attach((Control)sender, false);
        }

        private static ContourPath currentGridMLine;

        /// <summary>The grid line the elevation view shows (picked in the elevations list): the view draws it.</summary>
        internal static ContourPath CurrentGridMLine
        {
            get => currentGridMLine;
            set
            {
                currentGridMLine = value;
                winMainThis.daModel_Elevation.DataContext = value;
            }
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

        // The section tables sent to ETABS (WinMain.EtabsSectionTables): the reports that carry property groups,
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

        #region the wall design's matchers (WinMain.WallDesign)

        /// <summary>
        /// A wall type of the wall design: its outlines (the report's entries, as ProcessGroup
        /// sets them) and the span each outline gives the pier it joins.
        /// </summary>
        private sealed class ConnectionGroup
        {
            public SectionCalcReport Filter;

            internal bool MatchesFilter(DynamicValue outline)
            {
                return Filter.Entries != null && Filter.Entries.Contains(outline);
            }

            /// <summary>
            /// One span an outline gives: its first plan point, the plan direction from its first
            /// to its second point (degrees, folded into [0, 180)), the wall type's title, and the
            /// outline's highest and lowest level.
            /// </summary>
            internal IEnumerable<(double angleX, double angleY, double angleZ, string subEntityType, double top, double bottom)> GetSpans(DynamicValue outline)
            {
                List<Point3D> points = outline.GetPointList().ToList();
                if (points.Count < 2)
                {
                    yield break;
                }
                double direction = Math.Atan2(points[1].Y - points[0].Y, points[1].X - points[0].X) * 180d / Math.PI;
                while (direction >= 180d) direction -= 180d;
                while (direction < 0d) direction += 180d;
                yield return (points[0].X, points[0].Y, direction, Filter.Title, points.Max(p => p.Z), points.Min(p => p.Z));
            }
        }

        /// <summary>The spans of one wall type, and whether a pier already built shares them.</summary>
        private sealed class GroupedMembers
        {
            public (double angleX, double angleY, double angleZ, string subEntityType, double top, double bottom)[] Points;

            /// <summary>
            /// A pier overlaps when one of its spans starts at the same plan point (within 1) in
            /// the same direction as one of these, with the two level ranges touching: the same
            /// wall line on adjoining stories.
            /// </summary>
            internal bool Overlaps(ModelData pier)
            {
                return pier.Records.Any(other => Points.Any(span =>
                    Math.Abs(span.angleX - other.angleX) <= 1d && Math.Abs(span.angleY - other.angleY) <= 1d
                    && Math.Abs(span.angleZ - other.angleZ) <= 1d
                    && span.bottom <= other.top + 1d && other.bottom <= span.top + 1d));
            }
        }

        /// <summary>A pier and the outlines of its wall types.</summary>
        private sealed class PierAssignment
        {
            public ModelData Data;

            internal bool Matches(DynamicValue outline)
            {
                return Data.GetElements().Any(report => report.Entries != null && report.Entries.Contains(outline));
            }
        }

        /// <summary>
        /// A pier and the wall sections cut through it: a section belongs to the pier when one of
        /// the pier's records has the section's story and pier label (as NamePairMatcher.MatchesNames
        /// compares them); it runs along the pier when it is parallel to the root's direction
        /// (root.Height, degrees) and across when square to it.
        /// </summary>
        private sealed class ItemHolder
        {
            public ModelData Owner;

            private bool IsOnPier((string, string, string, string, int, FrameLine, double, double, double, List<(string, string)>) section)
            {
                return Owner.GetElements().Any(report => report.Note != null && report.Title != null
                    && section.Item1.ToLower() == report.Note.ToLower() && section.Item2.ToLower() == report.Title.ToLower());
            }

            private double Sine((string, string, string, string, int, FrameLine, double, double, double, List<(string, string)>) section)
            {
                Point2D start = section.Item6.GetStart();
                Point2D end = section.Item6.GetEnd();
                double angle = Math.Atan2(end.Y - start.Y, end.X - start.X) - Owner.root.Height * Math.PI / 180d;
                return Math.Abs(Math.Sin(angle));
            }

            internal bool MatchesAlong((string, string, string, string, int, FrameLine, double, double, double, List<(string, string)>) section)
            {
                return IsOnPier(section) && Sine(section) < 0.1;
            }

            internal bool MatchesAcross((string, string, string, string, int, FrameLine, double, double, double, List<(string, string)>) section)
            {
                return IsOnPier(section) && Sine(section) > 0.995;
            }
        }

        /// <summary>Projects a section's ends on a direction, in plan distances (as the along axis beside it).</summary>
        private sealed class ProjectionMapper
        {
            public Segment2D Segment;

            internal IEnumerable<double> ProjectEnds((string, string, string, string, int, FrameLine, double, double, double, List<(string, string)>) section)
            {
                return new double[]
                {
                    Segment.Project(section.Item6.GetStart()) * Segment.Length,
                    Segment.Project(section.Item6.GetEnd()) * Segment.Length
                };
            }
        }

        /// <summary>
        /// One wall section of the wall design (story, pier label, ...): its design members, its
        /// record in the pier, and the force rows read for the same leg (its first five values).
        /// </summary>
        private sealed class ItemMatchFilter
        {
            public DesignRequest Owner;

            public (string, string, string, string, int, FrameLine, double, double, double, List<(string, string)>) Key;

            /// <summary>A design member of the section's pier (its pier label) on the section's story.</summary>
            internal bool MatchesMember(DynamicValue member)
            {
                return member.InitialState != null && member.InitialState.GetName().ToLower() == Key.Item2.ToLower()
                    && member.GetOwnerModel().GetSpecLabel().ToLower() == Key.Item1.ToLower();
            }

            /// <summary>The pier's record of the section's story and pier label (NamePairMatcher.MatchesNames).</summary>
            internal bool MatchesRecord(SectionCalcReport report)
            {
                return report.Note != null && report.Title != null && Key.Item1.ToLower() == report.Note.ToLower() && Key.Item2.ToLower() == report.Title.ToLower();
            }

            internal bool MatchesItem(((string, string, string, string, int), string, List<double>) forces)
            {
                return forces.Item1 == (Key.Item1, Key.Item2, Key.Item3, Key.Item4, Key.Item5);
            }
        }

        /// <summary>
        /// The plan box of a wall section (its ends widened by 1), the design members inside it and
        /// the pier that holds one of them.
        /// </summary>
        private sealed class BoundsFilter
        {
            public double MinX;
            public double MaxX;
            public double MinY;
            public double MaxY;
            public DynamicValue[] Members;
            public ModelData Data;

            /// <summary>The member's first two points (its wall ends) both lie in the box, as the pier read takes them.</summary>
            internal bool IsWithinBounds(DynamicValue member)
            {
                List<Point3D> points = member.GetPointList();
                return points.Count > 1 && points.Take(2).All(p => p.X >= MinX && p.X <= MaxX && p.Y >= MinY && p.Y <= MaxY);
            }

            internal bool IntersectsSelection(ModelData pier)
            {
                return pier.GetLayers() != null && pier.GetLayers().Any(Members.Contains);
            }

            /// <summary>The smaller of the pier's two factors for one load, as the per-load branch takes it.</summary>
            internal double MinScale(string load)
            {
                return Math.Min(Data.notesByName[load], Data.labelsByName[load]);
            }
        }

        /// <summary>
        /// One record of the wall design's capacity pass (ProcessGroup): its outlines are the
        /// pier's members on the record's story (Note) with the record's pier label (Title).
        /// </summary>
        private sealed class FloorMatcher
        {
            public SectionCalcReport Report;

            internal bool MatchesLayerAndType(DynamicValue outline)
            {
                return Report.Note != null && Report.Title != null && outline.InitialState != null
                    && outline.InitialState.GetName().ToLower() == Report.Title.ToLower()
                    && outline.GetOwnerModel().GetSpecLabel() == Report.Note;
            }
        }

        /// <summary>
        /// The pier design rows of one record and one combination: story and pier as
        /// NamePairMatcher.MatchesPrefixed compares them, and the row's combination label.
        /// </summary>
        private sealed class SettingsMatcher
        {
            public FloorMatcher Context;
            public Column TargetEntity;

            internal bool MatchesSettings((string, string, string, string, string, double, double, double, double, double, double) row)
            {
                return row.Item1 == Context.Report.Note && Context.Report.Title != null && row.Item2.ToLower() == Context.Report.Title.ToLower() && row.Item3 == TargetEntity.Name;
            }
        }

        /// <summary>A force row's area names, each paired with the row's name (WinMain.DelegateCache's ExpandItems).</summary>
        private sealed class LayerNameBuilder
        {
            public (string, string[]) Groups;

            internal (string, string) BuildLayerPair(string area)
            {
                return (area, Groups.Item1);
            }
        }

        /// <summary>
        /// The objects selected in ETABS before a read (name and the API's object type: 1 point,
        /// 2 frame, 5 area), to select again by name once the new data holds them.
        /// </summary>
        private sealed class CodeFilter
        {
            public (string name, int objectType)[] Selections;

            internal bool MatchesCode((string, string, int, FrameLine, string, double, string, string) frame)
            {
                return Selections.Contains((frame.Item1, 2));
            }

            internal bool MatchesCode5((string, List<Point3D>, string, double, string, string) area)
            {
                return Selections.Contains((area.Item1, 5));
            }

            internal bool MatchesCode1(string point)
            {
                return Selections.Contains((point, 1));
            }
        }

        /// <summary>The steel sections the export was asked for, by the label each report exports under; null asks for every one (export all).</summary>
        private sealed class ActiveFilter
        {
            public string[] Sections;

            internal bool IsActiveAllowed(SectionCalcReport report) => Sections == null || Sections.Contains(report.GetElementLabel());

            internal bool IsActiveAllowedB(SectionCalcReport report) => IsActiveAllowed(report);

            internal bool IsActiveAllowedC(SectionCalcReport report) => IsActiveAllowed(report);
        }

        /// <summary>
        /// One ETABS frame of the section export (label, ..., its current section name in the
        /// fifth value): the defined sections that are its current one, a column section for the
        /// column pass and a beam section for the beam pass.
        /// </summary>
        private sealed class FrameSectionMatch
        {
            public (string, string, int, FrameLine, string, double, string, string) aazy;

            internal bool IsCurrentColumnSection(FrameSectionData section) => section is ColumnSection && section.GetName() == aazy.Item5;

            internal bool IsCurrentBeamSection(FrameSectionData section) => section is RebarBeamSection && section.GetName() == aazy.Item5;
        }

        /// <summary>One model line of the export and the steel reports of its section.</summary>
        private sealed class EntityPairFilter
        {
            public (FramePlanItem, NodeMerger) EntityPair;

            internal bool MatchesRecord(SectionCalcReport cell) => ReferenceEquals(cell.GetElement(), EntityPair.Item1.GetSection());
        }

        /// <summary>
        /// A bar size of the size list (name, area, diameter) weighed by how far its diameter is
        /// from the corner bars of an added section; the closest names the section's corner bars.
        /// </summary>
        private sealed class ColumnLookup
        {
            public ColumnSection Origin;

            internal ((string, double, double), double) WithOffset((string, double, double) size) => (size, Math.Abs(size.Item3 - Origin.GetCornerRebarDiameter()));
        }

        /// <summary>
        /// A column section being defined in ETABS: the bar sizes weighed against its main bars
        /// (WithMainBarOffset) and against its ties (WithTieOffset; the tie diameter is kept in ClearSpacing, read from
        /// the same size list).
        /// </summary>
        private sealed class ColumnBuildContext
        {
            public ColumnSection Section;

            internal ((string, double, double), double) WithMainBarOffset((string, double, double) size) => (size, Math.Abs(size.Item3 - Section.GetRebarDiameter()));

            internal ((string, double, double), double) WithTieOffset((string, double, double) size) => (size, Math.Abs(size.Item3 - Section.ClearSpacing));
        }

        /// <summary>
        /// One row of the column design summary (frame, combination, location, P, major and minor
        /// moment) and the design-force rows of the same frame and combination (frame, combination,
        /// station, P, V2, V3, T, M2, M3).
        /// </summary>
        private sealed class ReferencePointFilter
        {
            public WinMain Owner;
            public (string, string, string, double, double, double) Reference;

            internal bool MatchesReference((string, string, double, double, double, double, double, double, double) row)
            {
                return row.Item1 == Reference.Item1 && row.Item2 == Reference.Item2;
            }

            /// <summary>
            /// How far a force row is from the summary row in (P, M3, M2), with the row's
            /// combination, M3, M2, P and station.
            /// </summary>
            internal (double, (string, double, double, double, double)) MeasureDistance((string, string, double, double, double, double, double, double, double) row)
            {
                double dp = row.Item4 - Reference.Item4;
                double dMajor = row.Item9 - Reference.Item5;
                double dMinor = row.Item8 - Reference.Item6;
                return (Math.Sqrt(dp * dp + dMajor * dMajor + dMinor * dMinor), (row.Item2, row.Item9, row.Item8, row.Item4, row.Item3));
            }

            internal bool MatchesReferenceName((string, string, int, FrameLine, string, double, string, string) frame)
            {
                return frame.Item1 == Reference.Item1;
            }
        }

        /// <summary>A frame of the model and its section among the defined ones (by the section name it carries).</summary>
        private sealed class MemberSelector
        {
            public (string, string, int, FrameLine, string, double, string, string) Assignment;

            internal bool MatchesKind(FrameSectionData section) => section.GetName() == Assignment.Item5;
        }

        /// <summary>
        /// The frame row (label, ..., section name) that the column scale pass is at, and the
        /// rows of the same frame in the other tables (by the frame label, the first value of each).
        /// </summary>
        internal sealed class RowCursor
        {
            public (string, string, int, FrameLine, string, double, string, string)[] Rows;
            public int RowIndex;

            private string Label => Rows[RowIndex].Item1;

            internal bool MatchesEntityPair((FramePlanItem, NodeMerger) entry)
            {
                return entry.Item2 != null && winMainThis.EtabsData.SceneNames.TryGetValue(entry.Item2, out string name) && name == Label;
            }

            internal bool MatchesRowA((string, int, double, string, double, double, string, double, string, double, string, string) row) => row.Item1 == Label;

            internal bool MatchesRowB((string, int, double, string, double, double, string, double, string, double, string, string) row) => row.Item1 == Label;

            internal bool MatchesRowC((string, string, int, FrameLine, string, double, string, string) row) => row.Item1 == Label;
        }

        /// <summary>
        /// The force rows of one frame and, among them, those at one station (the
        /// last design station of the frame, 0 when it is not read).
        /// </summary>
        internal sealed class NameAreaFilter
        {
            public string FrameName;
            public double Station;

            internal bool NameEquals((string, string, double, double, double, double, double, double, double) row) => row.Item1 == FrameName;

            internal bool ValueEquals((string, string, double, double, double, double, double, double, double) row) => row.Item3 == Station;
        }

        /// <summary>
        /// One story of the drawing report: the drawing blocks placed on it (those whose stories
        /// hold its story, as the plan view inserts them), each at the story's elevation.
        /// </summary>
        private sealed class BuildingItemFilter
        {
            public WinMain Owner;
            public FrameAnalysis Story;

            internal bool IsOnStory(BlockSource block) => block.IsItemSelected(Story.GetSpec());

            internal (double, BlockSource) ToElevationPair(BlockSource block) => (Story.GetElevation(), block);
        }

        #endregion
        #region window members of the handlers

        /// <summary>
        /// The model's own elements, which a selection keeps whatever the selection buttons say:
        /// scene objects other than the kinds those buttons govern (stories, blocks, levels, grid
        /// systems and rows, drawing items, dimensions), which the selection setter adds above it.
        /// </summary>
        internal static bool IsOkToSelectType(object b)
        {
            return b is SceneObject && !(b is StoryInfo || b is BlockSource || b is BuildingLevel || b is GridSystem || b is GridRow || b is PlacementCalcer || b is LinkedBaseRule || b is Dimension);
        }

        /// <summary>The trial model the "New Build0" button builds and "New Save0" writes.</summary>
        internal static TestModel masterTest;

        /// <summary>
        /// The groups of storeys marked as similar: a selection on one storey of a group is
        /// extended to the matching items of the group's other storeys (SimilarStorySelect).
        /// </summary>
        internal static List<List<BuildingElement>> TippedStories = new List<List<BuildingElement>>();

        /// <summary>
        /// Saves the plan view: as a drawing file through DwgWrite (as the result windows export
        /// theirs), or as a PDF page holding its picture (rendered at 2000 x 2000 and scaled to 400
        /// wide, as the quantity take-off inserts the model).
        /// </summary>
        private void btn_DrawingDwg(bool isPdf)
        {
            var sfd = new SaveFileDialog
            {
                Filter = isPdf ? "PDF (*.pdf)|*.pdf" : "DWG (*.dwg)|*.dwg",
                AddExtension = true,
                CheckPathExists = true
            };
            if (sfd.ShowDialog() != true)
            {
                return;
            }
            if (isPdf)
            {
                System.Drawing.Bitmap picture = daModel_PlanD2.model1.RenderToBitmap(new System.Drawing.Size(2000, 2000), false, true);
                var document = new Aspose.Words.Document();
                var builder = new Aspose.Words.DocumentBuilder(document);
                builder.InsertImage(picture, picture.Width * 400 / picture.Width, picture.Height * 400 / picture.Width);
                document.Save(sfd.FileName, Aspose.Words.SaveFormat.Pdf);
            }
            else
            {
                DwgWrite(daModel_PlanD2.model1, sfd.FileName, false);
            }
            AddExports(new FileInfo(sfd.FileName).FullName);
        }

        /// <summary>
        /// Refreshes the list of similar-storey groups after an edit: each group keeps only the
        /// storeys the building still holds, and a group left with fewer than two is dropped.
        /// </summary>
        private void RefreshSimilarsList()
        {
            List<BuildingElement> present = building.Containers.ToList();
            TippedStories = TippedStories.Select(group => group.Where(present.Contains).ToList()).Where(group => group.Count > 1).ToList();
            comboBox_SimilarStories.ItemsSource = TippedStories;
        }

        /// <summary>
        /// Shows in the window's lists what their code reads and writes (InitMe: at start and whenever the model is made
        /// or replaced): the model's stories and levels, its building cases with the current one selected, the grid lines
        /// of its first story (the story the elevation view draws a grid line in), the picked story's layers; the recent
        /// selections, the saved sets to add or take away,
        /// the named sets, and the selection's conditions (made once with their defaults, as a picked set makes them);
        /// the model check's problems; the sizes the design boxes offer, as the apply reads them (numbers: the sections'
        /// dimensions and bar counts, the model's bar sizes times ten); the backgrounds the plan draws under its story.
        /// </summary>
        private void ShowModelLists()
        {
            listBox_StoriesMain.ItemsSource = building.UIListStories;
            listBox_Levels.ItemsSource = new SortedObservableList<BuildingLevel>(building.DeflectionRules, true, string.Empty, null, false, false, ViewMode.List, null);
            listBoxBuildingCases1.ItemsSource = new SortedObservableList<CheckTarget>(building.ElementChecks, true, string.Empty, null, false, false, ViewMode.List, null);
            listBoxBuildingCases1.SelectedItem = building.GetSelectedEntry();
            FrameAnalysis first = MBuilding.GetItems().First();
            listBox_Elevations.ItemsSource = building.OrderedSteps.SelectMany(step =>
            {
                step.GetSegments(first, out IEnumerable<ContourPath> grids, out _);
                return grids;
            }).ToList();
            comboBox_Layers.ItemsSource = listLayerStories;
            comboBoxPrevSelections.ItemsSource = prevSelectedLists;
            savedSelectionsAdd.ItemsSource = building.DisplayParam;
            savedSelectionsRemove.ItemsSource = building.DisplayParam;
            comb_selectionSet.ItemsSource = building.NamedGroups;
            masterSelectObject ??= new ItemRegistry(OnChangeShowOptions, OnSelectionAddRemove);
            ResetSelections();
            listBox_Errors.ItemsSource = list_checkModel;
            double[] Sizes(IEnumerable<double> values) => values.Distinct().OrderBy(value => value).ToArray();
            IEnumerable<FrameSectionData> sections = MBuilding.FrameSections.Values.Concat<FrameSectionData>(MBuilding.BraceSections.Values);
            foreach (ComboBox dimension in new[] { comb_B2, comb_B3, comb_D })
                dimension.ItemsSource = Sizes(sections.SelectMany(section => new[] { section.T2, section.T3 }));
            foreach (ComboBox count in new[] { comb_N2, comb_N3, comb_NC })
                count.ItemsSource = Sizes(MBuilding.FrameSections.Values.SelectMany(section => new double[] { section.GetR2BarCount(), section.GetR3BarCount(), section.GetCircularBarCount() }));
            foreach (ComboBox bar in new[] { comb_BarEdge, comb_BarCorner, comb_BarCircle })
                bar.ItemsSource = Sizes(MBuilding.Rebars.Values.Select(rebar => rebar.Item1 * 10));
            comboBoxGhosts.ItemsSource = new System.Windows.Data.CompositeCollection
            {
                new System.Windows.Data.CollectionContainer { Collection = new[] { string.Empty, "DownNearest", "TopNearest", "DWall" } },
                new System.Windows.Data.CollectionContainer { Collection = building.UIListStories },
                new System.Windows.Data.CollectionContainer { Collection = building.SlabDeck() },
            };
        }

        /// <summary>
        /// Fills the location lists: the provinces (the locations' notes) once, the months once,
        /// and keeps the province of the selected location selected.
        /// </summary>
        private void RefreshLocationData()
        {
            if (listBoxOstan.ItemsSource == null)
            {
                listBoxOstan.ItemsSource = CadItem.GetAll().Select(x => x.GetNote()).Distinct().ToList();
            }
            if (listBoxNumMah.ItemsSource == null)
            {
                listBoxNumMah.ItemsSource = Enumerable.Range(1, 12).ToList();
            }
            if (listBoxLocation.SelectedItem is CadItem location && !ReferenceEquals(listBoxOstan.SelectedItem, location.GetNote()))
            {
                listBoxOstan.SelectedItem = location.GetNote();
            }
        }

        #endregion
        #region the pier design read's matchers (winMain.readAndModStirrupDesigns)

        /// <summary>
        /// The state of one pier design read: the window, the design combinations kept from the
        /// section cut table, and the prefix the leg groups and cuts are named with.
        /// </summary>
        private sealed class ReadContext
        {
            public WinMain Owner;
            public string[] CombinationNames;
            public string LegPrefix;

            /// <summary>A group an earlier read made for a leg (GetLegName starts every leg name with the prefix).</summary>
            internal bool IsLegGroup(string groupName) => !string.IsNullOrEmpty(LegPrefix) && groupName != null && groupName.StartsWith(LegPrefix);
        }

        /// <summary>The material the settings table names, by its name.</summary>
        private sealed class LayerStyleKeyFilter
        {
            public string Key;

            internal bool MatchesKey(KeyValuePair<string, MaterialData> material) => material.Key == Key;
        }

        /// <summary>A design label without its last part, as a combination name.</summary>
        private sealed class LabelSplitter
        {
            public string Key;

            internal bool MatchesKey(KeyValuePair<string, Column> combination) => combination.Key == Key;
        }

        /// <summary>
        /// One row of the pier section table (story, pier, ...): the wall members of its story and
        /// pier label, compared as NamePairMatcher.MatchesNames compares them.
        /// </summary>
        private sealed class SegmentRecord
        {
            public (string, string, string, string, string, double, double, string, double, double, double, double, double, double) Record;

            internal bool MatchesSegment(StructuralMember member)
            {
                return member.InitialState != null && member.InitialState.GetName().ToLower() == Record.Item2.ToLower()
                    && member.GetOwnerModel().GetSpecLabel().ToLower() == Record.Item1.ToLower();
            }
        }

        /// <summary>
        /// One wall group (the group table's rows of one group name, Label): the wall sections
        /// defined by it name it among their groups.
        /// </summary>
        private sealed class GroupNameFilter2
        {
            public ReadContext Help;
            public IGrouping<string, (string, string, string, string)> Group;
            public string Label;

            internal bool HasMatchingGroup((string, string, string, string, string, List<string>) section)
            {
                return section.Item4 == Label || section.Item6 != null && section.Item6.Contains(Label);
            }
        }

        /// <summary>
        /// One leg of a wall group on one story (Code): its area objects (the area rows of the
        /// group's members on the story, as (point, area) pairs), the points of those areas with
        /// their coordinates, and the pier sections of the story and group.
        /// </summary>
        private sealed class LegGroup
        {
            public GroupNameFilter2 Parent;
            public string Code;
            public (string, List<string>)[] Sections;
            public (string, string)[] Pairs;

            internal bool MatchesRecord((string, string, string, string, string, string, string, string, string, double, double, double, double, double, double) area)
            {
                return area.Item1 == Code && Parent.Group.Any(member => member.Item3 == area.Item3);
            }

            internal bool HasPair((string, string, string, string, string, double, double, double) point)
            {
                return Pairs.Any(pair => pair.Item1 == point.Item2);
            }

            /// <summary>A point of the leg: the areas it belongs to, its name, X, Y, Z and its plan position.</summary>
            internal (string[], string, double, double, double, Point2D) BuildRecord((string, string, string, string, string, double, double, double) point)
            {
                string[] areas = Pairs.Where(pair => pair.Item1 == point.Item2).Select(pair => pair.Item2).Distinct().ToArray();
                return (areas, point.Item2, point.Item6, point.Item7, point.Item8, new Point2D(point.Item6, point.Item7));
            }

            internal bool MatchesLayer((string, string, string, string, string, double, double, string, double, double, double, double, double, double) section)
            {
                return section.Item1 == Code && section.Item2 == Parent.Label;
            }
        }

        /// <summary>
        /// One leg and the force rows of its section cut: each row gives the shear along the leg,
        /// its two horizontal forces taken on the leg's direction (Angle, radians).
        /// </summary>
        private sealed class LegKeyRecord
        {
            public (string, string, string, string, int, FrameLine, double, double, double, List<(string, string)>) Leg;

            internal double SelectValue((string, string, string, double, double, double, double, double, double) row)
            {
                return row.Item4 * Math.Cos(Leg.Item7) + row.Item5 * Math.Sin(Leg.Item7);
            }
        }

        #endregion
        #region the design checks' matchers (WinMain.Matchers)

        /// <summary>Reads a model file into the building (the file loader run off the UI thread).</summary>
        private sealed class BuildingLoader
        {
            public string FilePath;
            public WinMain Owner;

            /// <summary>The building written by the save (Serializer.SerializeToFile) is read back whole.</summary>
            internal void ReadBuilding()
            {
                WinMain.building = Serializer.ReadFromFile<AnnotationToolCommand>(FilePath, out byte type, out byte major, out byte minor, out byte patch);
            }
        }

        /// <summary>
        /// The ETABS design rows of one column (its scene object's ETABS name, as JointShearContext
        /// finds a frame's rows).
        /// </summary>
        private sealed class EntityFilterContext
        {
            public AnalysisRequest Owner;
            public ((FramePlanItem, NodeMerger), bool, (double, double, double)) PierInfo;

            internal bool MatchesPier((string, int, double, string, double, double, string, double, string, double, string, string) row)
            {
                return Owner.Owner.EtabsData.SceneNames.TryGetValue(PierInfo.Item1.Item2, out string name) && row.Item1 == name;
            }
        }

        /// <summary>The ETABS beam design rows of one beam (by its scene object's ETABS name).</summary>
        private sealed class ArcContext
        {
            public AnalysisRequest abcd;
            public ((FramePlanItem, NodeMerger), bool, (double, double, double)) abcc;

            internal bool MatchesBeam((string, double, string, double, string, double, string, double, string, double, string, double, string, string) row)
            {
                return abcd.Owner.EtabsData.SceneNames.TryGetValue(abcc.Item1.Item2, out string name) && row.Item1 == name;
            }
        }

        /// <summary>The ETABS beam design rows of one beam, for the pending check (as ArcContext).</summary>
        private sealed class AttributeMatchFilter
        {
            public AnalysisRequest Context;
            public ((FramePlanItem, NodeMerger), bool, (double, double, double)) Source;

            internal bool MatchesAttribute((string, double, string, double, string, double, string, double, string, double, string, double, string, string) row)
            {
                return Context.Owner.EtabsData.SceneNames.TryGetValue(Source.Item1.Item2, out string name) && row.Item1 == name;
            }
        }

        /// <summary>The groups being named (prefix plus the count reached, as GroupRecord matches them).</summary>
        private sealed class GroupNameFilter
        {
            public List<(string, string, List<string>, List<(string, string, string, string)>, string)> Owner;
        }

        #endregion

        #region the help and language files (LoadQuickAccessToolbar)

        // The files kept in the program's folder under CommonApplicationData (the folder the
        // autosave falls back to): Helps\<editor>\ and Languages\<editor>\, one folder per editor.
        // The help file's folder also holds its media (AudioRecorder and the cleanup take paths
        // relative to it), and the folder a language file is in is what its export zips with the
        // folder itself and LoadLanguageFiles unpacks into the parent, so every pack lands in a
        // folder of its own beside this editor's. No file or folder name survives in the source:
        // these are chosen here.
        private const string EditorFileName = "Editor";
        private const string HelpsFolderName = "Helps";
        private const string HelpFileName = "Help";
        private const string LanguagesFolderName = "Languages";
        private const string LanguageFileName = "Language";

        private string FilesDataFolder => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString2(994823733) + folderName;

        /// <summary>
        /// Reads the editor of this machine's help and language files (WinMain.editor), or makes
        /// and keeps a new one. Called before SetFilesData: a new DBFile_Solid takes
        /// GetCurrentEditor() as its creator, and the windows let only the file's own editor edit it.
        /// </summary>
        private void da()
        {
            string path = Path.Combine(FilesDataFolder, EditorFileName);
            editor = ReadDataFile<DBEditor>(path, out string entryName);
            if (editor != null)
            {
                // Path and entry name are not serialised; DataItemEditorWindow saves to them.
                editor.path = path;
                editor.innerFileName = entryName;
                return;
            }
            editor = new DBEditor(path, EditorFileName, Guid.NewGuid().ToString(), Environment.UserName, string.Empty, null, 1);
            // Kept at once: the id decides which files this editor may change on the next run.
            if (!File.Exists(path))
            {
                editor.Save();
            }
        }

        /// <summary>
        /// Reads the help and language files: this editor's own (curr_Help, curr_Language; a new,
        /// empty one until it is first saved) and, with them, every file of the same name in the
        /// other folders beside it (list_Helps, list_Languages: the packs unpacked there).
        /// </summary>
        private void SetFilesData()
        {
            curr_Help = ReadOwnFile(Path.Combine(FilesDataFolder, HelpsFolderName), HelpFileName, StringDecoder.GetString(994809459));
            list_Helps = ReadFilesBeside(curr_Help);
            curr_Language = ReadOwnFile(Path.Combine(FilesDataFolder, LanguagesFolderName), LanguageFileName, LanguageFileName);
            list_Languages = ReadFilesBeside(curr_Language);
        }

        /// <summary>
        /// The file of this editor under the root folder; the help file's entry name is the one
        /// KeyWordsDialog saves the help file under.
        /// </summary>
        private static DBFile_Solid ReadOwnFile(string root, string fileName, string entryName)
        {
            string path = Path.Combine(root, editor.ID, fileName);
            DBFile_Solid file = ReadDataFile<DBFile_Solid>(path, out string readEntryName);
            if (file == null)
            {
                // The password stays empty: the program hides the one its files are kept with.
                return new DBFile_Solid(path, entryName, editor.Title, string.Empty, editor);
            }
            file.path = path;
            file.innerFileName = readEntryName;
            return file;
        }

        /// <summary>The given file and the files of its name in the sibling folders, each once.</summary>
        private static List<DBFile> ReadFilesBeside(DBFile_Solid own)
        {
            List<DBFile> files = new List<DBFile> { own };
            FileInfo ownFile = new FileInfo(own.path);
            DirectoryInfo root = ownFile.Directory.Parent;
            if (root == null || !root.Exists)
            {
                return files;
            }
            foreach (DirectoryInfo folder in root.GetDirectories())
            {
                string path = Path.Combine(folder.FullName, ownFile.Name);
                if (string.Equals(Path.GetFullPath(path), ownFile.FullName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                DBFile file = ReadDataFile<DBFile>(path, out string entryName);
                if (file != null)
                {
                    file.path = path;
                    file.innerFileName = entryName;
                    files.Add(file);
                }
            }
            return files;
        }

        /// <summary>
        /// A record kept with ZipSerializer, or null when the file is not there or cannot be read
        /// (LoadFromZip has then shown the error); the window opens without it.
        /// </summary>
        private static T ReadDataFile<T>(string path, out string entryName) where T : class
        {
            entryName = string.Empty;
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                return ZipSerializer.LoadFromZip<T>(path, out entryName);
            }
            catch (Exception)
            {
                entryName = string.Empty;
                return null;
            }
        }

        #endregion
    }
}
