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
                building.Clear();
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

        /// <summary>The column design rows of one frame, by name.</summary>
        private sealed class ColumnSelector
        {
            public string Name;

            internal bool MatchesName((string, int, double, string, double, double, string, double, string, double, string, string) b)
            {
                return b.Item1 == Name;
            }
        }

        #endregion
    }
}
