/*
 * Handles the main window's response to changes in the building's command set, along with its
 * file, options and export commands. A command-set change works out the drawing mode, the command
 * mode and the previous snap point from the commands still present. It then either redraws the
 * four model views or only marks them as drawing. Save, Save As and Open first have the attached
 * ETABSApi instance write its model, then find the data file from the window title and accept only
 * the UserDataArbExtend extension, offering a retry on any error. Autosave settings come from the
 * registry: ResetAutoSaveTimer sets the counters or timer that RunSave and the timer handler use,
 * and DeleteOldAutoSaveFiles trims the autosave folder by total size under the shared isSaving
 * flag. Other handlers export view images, drawings, a help-document zip and the language table,
 * and import that table back from CSV.
 */
using Aspose.Cad;
using Aspose.Cad.FileFormats.Cad;
using Aspose.Cad.FileFormats.Cad.CadObjects;
using Aspose.Cad.FileFormats.Cad.CadObjects.HatchLoops;
using Aspose.Cad.FileFormats.Dwg;
using Aspose.Cad.ImageOptions;
using App.Views;
using BuildingDB;
using BuildingDB.Commands;
using BuildingDB.Commands.Scenarios;
using static BuildingDB.Commands.Scenarios.ComOneStep;
using devDept.Eyeshot;
using devDept.Eyeshot.Control.Wpf;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Header;
using devDept.Eyeshot.Labels;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using devDept.Graphics;
using Dialogs;
using Fluent;
using Microsoft.Win32;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Operation.Overlay;
using g3;
using OxyPlot;
using OxyPlot.Wpf;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using MathNet.Numerics.LinearAlgebra;
using UI;
using PrilaFens.TD;
using Dimension = global::Dimension;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Static reference to a main window instance; btn_UserData_Click acts only when this
        /// instance is the active, visible window, and it forwards the call through it.
        /// </summary>
        internal static WinMain _winXtraMainWindowThis;

        /// <summary>
        /// Recomputes the window's drawing and command state from every item in
        /// Building.CommandSet, then redraws the four model views or only marks them as drawing.
        /// Each command is tested against all four interfaces in turn, so when several commands
        /// match, the last matching one in the set decides the drawing mode and pointPrev.
        /// </summary>
        private void OnCommandsChanged(object sender, ItemsChangedArgs e)
        {
            // The snap point, both axis locks and the plan view's hidden-line mode are reset
            // first, so only commands still in the set can restore state below.
            pointPrev = null;
            toggle_LockX.IsChecked = false;
            toggle_LockY.IsChecked = false;
            // drawModeSet records whether any command fixed the drawing mode. enteredCommandMode
            // is true only when a command moves the window from outside command mode into it, and
            // it later chooses between a full redraw and only setting IsDrawing.
            bool drawModeSet = false;
            bool enteredCommandMode = false;
            daModel_PlanD2.ResetHideLinesMode();
            foreach (var command in Building.CommandSet.GetItems())
            {
                if (command is IMarkedItem comExisted)
                {
                    var inputMehod = comExisted.GetItemKey();
                    if (inputMehod is DrawMode input)
                    {
                        WinMain.IsInDrawingMode = input;
                        drawModeSet = true;
                        // Any DrawMode other than NoCommand puts the window in command mode;
                        // NoCommand sets the drawing mode but leaves IsInCommandMode as it was.
                        if (input != DrawMode.NoCommand)
                        {
                            if (!WinMain.IsInCommandMode)
                                enteredCommandMode = true;
                            WinMain.IsInCommandMode = true;
                        }
                    }
                }
                // A selectable command drops drawing and command mode and clears the selection. It
                // is checked after the IMarkedItem test on the same command, so it overrides any
                // mode set just above.
                if (command is ISelectable)
                {
                    IsInDrawingMode = DrawMode.NoCommand;
                    drawModeSet = true;
                    IsInCommandMode = false;
                    SelectedObjects = null;
                    OnModelChanged(null, null);
                }
                // A profile source supplies the previous snap point. When its second kind is null,
                // the point is rebuilt with the same width, height, first kind and count, but with
                // the building's default root and the selected stories.
                if (command is IProfileSource exist)
                {
                    var iP = exist.GetProfile();
                    if (iP.GetSecondKind() == null)
                    {
                        iP = new SnapPoint(iP.GetWidth(), iP.GetHeight(), iP.GetFirstKind(), Building.GetDefaultRoot(), iP.GetCount(), SelectedStories);
                    }
                    pointPrev = iP;
                }
                // Only the last image of the list counts, rebuilt the same way when its second
                // kind is null; an empty list leaves iP null, so pointPrev is null again.
                if (command is IImagesItem exist1)
                {
                    SnapPoint? iP = exist1.GetImages().LastOrDefault();
                    if (iP.HasValue)
                    {
                        if (iP.Value.GetSecondKind() == null)
                        {
                            iP = new SnapPoint(iP.Value.GetWidth(), iP.Value.GetHeight(), iP.Value.GetFirstKind(), Building.GetDefaultRoot(), iP.Value.GetCount(), SelectedStories);
                        }
                    }
                    pointPrev = iP;
                }
            }
            // When no command chose a mode, the window falls back to NoCommand.
            if (!drawModeSet)
            {
                IsInDrawingMode = DrawMode.NoCommand;
            }
            SetAddedElements();

            ResetUI2();
            listBox_StoryLayers_SelectionChanged(null, null);
            IsInReshapeMode = false;

            RefreshSimilarsList();

            building.GetHistory().GetCurrentValue();
            // lastCurrDraw2 keeps the history position at which this refresh ran.
            lastCurrDraw2 = building.GetHistory().GetCurrentValue();

            // On the change that first enters command mode the views are not rebuilt; only their
            // IsDrawing flag follows the drawing mode. Otherwise every view is redrawn and told of
            // the change, but the story 3D and elevation views are notified only once they report
            // isInited.
            if (!enteredCommandMode)
            {
                daModel_PlanD2.model1.DrawAll(true);
                daModel_ThreeD.model1.DrawAll(true);
                daModel_StoryThreeD.model1.DrawAll(true);
                daModel_Elevation.model1.DrawAll(true);

                daModel_PlanD2.OnCommandsChanged(null, null);
                daModel_ThreeD.OnCommandsChanged(null, null);
                if (winMainThis.daModel_StoryThreeD.isInited)
                {
                    daModel_StoryThreeD.OnCommandsChanged(null, null);
                }
                if (winMainThis.daModel_Elevation.isInited)
                {
                    daModel_Elevation.OnCommandsChanged(null, null);
                }
            }
            else
            {
                daModel_PlanD2.model1.IsDrawing = IsInDrawingMode != DrawMode.NoCommand;
                daModel_ThreeD.model1.IsDrawing = IsInDrawingMode != DrawMode.NoCommand;
                daModel_StoryThreeD.model1.IsDrawing = IsInDrawingMode != DrawMode.NoCommand;
                daModel_Elevation.model1.IsDrawing = IsInDrawingMode != DrawMode.NoCommand;
            }
            // All four views are refreshed in both branches.
            daModel_PlanD2.model1.Refresh();
            daModel_ThreeD.model1.Refresh();
            daModel_StoryThreeD.model1.Refresh();
            daModel_Elevation.model1.Refresh();
        }

        private void btn_Open_ViewType(object sender, RoutedEventArgs e)
        {
            SetProjectionMode();
        }

        /// <summary>
        /// Switches both 3D views between perspective and orthographic projection from
        /// btn_PersOrtho. IsChecked is a nullable bool, so the negation is lifted: unchecked gives
        /// !false, which is true, and selects perspective; checked gives orthographic; null gives
        /// !null, which is null and not equal to true, so it also selects orthographic.
        /// </summary>
        private void SetProjectionMode()
        {
            if (!btn_PersOrtho.IsChecked == true)
            {
                daModel_ThreeD.model1.Camera.ProjectionMode = projectionType.Perspective;
                // After each projection change, the near and far planes are adjusted and the view
                // is refit, in that order and for each view.
                daModel_ThreeD.model1.AdjustNearAndFarPlanes();
                daModel_ThreeD.model1.ZoomFitFill();
                daModel_StoryThreeD.model1.Camera.ProjectionMode = projectionType.Perspective;
                daModel_StoryThreeD.model1.AdjustNearAndFarPlanes();
                daModel_StoryThreeD.model1.ZoomFitFill();
            }
            else
            {
                daModel_ThreeD.model1.Camera.ProjectionMode = projectionType.Orthographic;
                daModel_ThreeD.model1.AdjustNearAndFarPlanes();
                daModel_ThreeD.model1.ZoomFitFill();
                daModel_StoryThreeD.model1.Camera.ProjectionMode = projectionType.Orthographic;
                daModel_StoryThreeD.model1.AdjustNearAndFarPlanes();
                daModel_StoryThreeD.model1.ZoomFitFill();
            }
        }

        private void btn_ViewLevel(object sender, RoutedEventArgs e)
        {
            Level21();
        }

        /// <summary>
        /// Redraws the member analysis of the current story and level in every model view, each
        /// with a fresh ViewDisplayState. The story 3D and elevation views are drawn only when
        /// inited. The plan view gets different boolean flags and -4000 where the others pass 0,
        /// and only the elevation receives currentGridMLine.
        /// </summary>
        private void Level21()
        {
            AnalysisDrawing.DrawMemberAnalysis(new ViewDisplayState(), true, winMainThis.daModel_ThreeD.model1, mBuilding.FindItem(currentStoryMain), currentLevel, ApplyReshapers, false, true, 0, null);
            if (winMainThis.daModel_StoryThreeD.isInited)
            {
                AnalysisDrawing.DrawMemberAnalysis(new ViewDisplayState(), true, winMainThis.daModel_StoryThreeD.model1, mBuilding.FindItem(currentStoryMain), currentLevel, ApplyReshapers, false, true, 0, null);
            }
            AnalysisDrawing.DrawMemberAnalysis(new ViewDisplayState(), true, winMainThis.daModel_PlanD2.model1, mBuilding.FindItem(currentStoryMain), currentLevel, ApplyReshapers, true, false, -4000, null);
            if (winMainThis.daModel_Elevation.isInited)
            {
                AnalysisDrawing.DrawMemberAnalysis(new ViewDisplayState(), true, winMainThis.daModel_Elevation.model1, mBuilding.FindItem(currentStoryMain), currentLevel, ApplyReshapers, false, true, 0, currentGridMLine);
            }
        }

        /// <summary>
        /// Runs the one-step scenario with a key string from StringDecoder and this window.
        /// btn_ChangeViewOptions2 and the A1 to B2 handlers all end here with the same key.
        /// </summary>
        internal void btn_ChangeViewOptions(object sender, RoutedEventArgs e)
        {
            BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994787939), this);
        }

        internal void btn_ChangeViewOptions2(object sender, RoutedEventArgs e)
        {
            // Runs only for the live-analysis button itself or while ShowLiveAnalyze is set; any
            // other sender is ignored while live analysis is off.
            if (sender == btn_LiveAnalyze || ShowLiveAnalyze)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994787939), this);
            }
        }

        internal void btn_ApplyPeriod(object sender, RoutedEventArgs e)
        {
            // The two extents are applied only when raw values exist and both first items are
            // positive; a zero or negative value takes the warning branch. Both branches uncheck
            // btn_LivePeriod3.
            if (MBuilding.rawValues != null && MBuilding.extentA.Item1 > 0 && MBuilding.extentB.Item1 > 0)
            {
                // The first items become literals for the stroke-width and thickness axis kinds.
                // After the message is closed, a history entry is added and committed, so the
                // change is recorded in the building's history.
                building.GetCalcEngine().SetCalcerLiteral(AxisKind.StrokeWidthProperty, false, MBuilding.extentA.Item1);
                building.GetCalcEngine().SetCalcerLiteral(AxisKind.ThicknessProperty, false, MBuilding.extentB.Item1);
                btn_LivePeriod3.IsChecked = false;
                MessageBox.Show(StringDecoder.GetString(994801534), StringDecoder.GetString(994787956), MessageBoxButton.OK, MessageBoxImage.Information);
                building.GetHistory().AddCommand(StringDecoder.GetString(994787845));
                building.GetHistory().Commit();
            }
            else
            {
                btn_LivePeriod3.IsChecked = false;
                MessageBox.Show(StringDecoder.GetString(994787860), StringDecoder.GetString(994805244), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// The four option handlers ignore their own sender and forward with null arguments.
        /// </summary>
        private void btn_ChangeViewOptionsA1(object sender, RoutedEventArgs e)
        {
            btn_ChangeViewOptions(null, null);
        }

        private void btn_ChangeViewOptionsA2(object sender, RoutedEventArgs e)
        {
            btn_ChangeViewOptions(null, null);
        }

        private void btn_ChangeViewOptionsB1(object sender, RoutedEventArgs e)
        {
            btn_ChangeViewOptions(null, null);
        }

        private void btn_ChangeViewOptionsB2(object sender, RoutedEventArgs e)
        {
            btn_ChangeViewOptions(null, null);
        }

        private async void btn_UserData_Click(object sender, RoutedEventArgs e)
        {
            if (GetActiveWindow() == _winXtraMainWindowThis && _winXtraMainWindowThis.Visibility == Visibility.Visible)
                _winXtraMainWindowThis.btn_OpenAllData_ItemClick(null, null);
        }

        private async void btn_CleanHelps_Click(object sender, RoutedEventArgs e)
        {
            ShowDocumentOptions.Generated_CleanAllHelps(true, true);
        }

        private async void btn_ImportHelps_Click(object sender, RoutedEventArgs e)
        {
            // Only shows a message box; the Yes/No answer is not read.
            System.Windows.MessageBox.Show("正在開發中！", "系統提示", MessageBoxButton.YesNo, MessageBoxImage.Information);
        }

        private async void btn_ExportHelps_Click(object sender, RoutedEventArgs e)
        {
            // Without the documents directory there is nothing to zip, so the handler warns and
            // stops.
            if (!Directory.Exists(AppPath.DirDocuments))
            {
                MessageBox.Show("輸出文件不存在，無法輸出！！", "Alert", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The relative name ".ExportHelps" resolves against the process's current directory,
            // so the zip is written there under a name built from the current time to the minute.
            var directoryName1 = new FileInfo(".ExportHelps").DirectoryName;
            var pathzip = Path.Combine(directoryName1, DateTime.Now.ToString("路径教學文件(，yyyy年MM月dd日 HH點mm分), "));
            // ZipFile.CreateFromDirectory throws when the target file exists, so an earlier zip
            // with the same minute-stamped name is deleted first and replaced.
            if (File.Exists(pathzip + ".zip")) { File.Delete(pathzip + ".zip"); }
            ZipFile.CreateFromDirectory(AppPath.DirDocuments, pathzip + ".zip");
            // Process.Start is given the containing directory, not the zip itself.
            Process.Start(directoryName1);
        }

        private async void btn_ImportLanguages_Click(object sender, RoutedEventArgs e)
        {
            var fd = new OpenFileDialog()
            {
            };
            // Only CSV files are offered; cancelling the dialog ends the import before anything is
            // read.
            fd.Filter += ".csv如乾坤工程歷史(*.csv)|*.csv";
            fd.FilterIndex++;

            var result = fd.ShowDialog();
            if (result == false) return;
            var str = File.ReadAllText(fd.FileName);
            // Splitting on both '\r' and '\n' leaves an empty entry inside each CRLF pair.
            // Trimming and dropping empty strings removes these entries and blank lines, so strs
            // holds only text lines.
            var strs = str.Split('\n', '\r').Select(x => x.Trim()).Where(l => l != "").ToArray();
            var dictLang = new Dictionary<string, Tuple<KeyValuePair<string, string>, KeyValuePair<string, string>, string>>();

            int countHead;
            // Each line before the header, the first one with the five comma-separated fields the
            // export writes, is reported and skipped. The data loop starts after the header.
            for (countHead = 0; countHead < strs.Length; countHead++)
            {
                var key = strs[countHead];
                if (key.Split(',').Length == 5)
                {
                    break;
                }
                System.Windows.MessageBox.Show("有XXX筆資料並不成功転入." + key.Split(',').Last());
            }


            // Each field has any of the listed bracket, quote, percent and arithmetic characters
            // stripped from both ends; for example, the line "k1","v1",k2,[v2],n gives k1, v1, k2,
            // v2 and n. A line without exactly five fields stops the import there, and the lines
            // read before it are still inserted.
            for (var i = countHead + 1; i < strs.Length; i++)
            {
                var key = strs[i];
                var arr = key.Split(',').Select(x => x.Trim("()[]{}<>%/*-+\"".ToCharArray())).ToArray();
                if (arr.Length != 5)
                {
                    System.Windows.MessageBox.Show(key + " 缺少了引用,");
                    break;
                }
                var result1 = new KeyValuePair<string, string>(arr[0], arr[1]);
                var result2 = new KeyValuePair<string, string>(arr[2], arr[3]);
                var result3 = arr[4];
                // The dictionary is keyed by the whole raw line, and the tuple is built from that
                // same line, so repeated lines collapse into one entry.
                if (dictLang.ContainsKey(key))
                {
                    var res = dictLang[key];
                    if (!res.Equals(Tuple.Create(result1, result2, result3)))
                    {
                        System.Windows.MessageBox.Show(key);
                        dictLang[key] = Tuple.Create(result1, result2, result3);
                    }
                    continue;
                }
                dictLang[key] = Tuple.Create(result1, result2, result3);
            }
            var sqlite = Languages.NewLenguage;
            int currInsert = 0;
            var langValues = dictLang.Values.ToArray();
            // Rows are inserted one at a time in the order of dictLang.Values. Each InsertRowAsync
            // result is passed to the next call as currInsert, so the calls must stay in sequence.
            for (int i = 0; i < langValues.Length; i++)
            {
                currInsert = await sqlite.InsertRowAsync(langValues[i].Item1.Key, langValues[i].Item1.Value, langValues[i].Item2.Key, langValues[i].Item2.Value, langValues[i].Item3, currInsert);
            }
            // The translation grids are rebuilt only after all inserts have completed.
            TranslateWindows.ReinitTranslatesGrids();
        }

        private async void btn_ExportLanguages_Click(object sender, RoutedEventArgs e)
        {
            // The CSV goes to the parent of the directory containing AppPath.DirDocument: for
            // C:\a\b\doc, the directory is C:\a\b and the parent is C:\a.
            var directoryName = new FileInfo(AppPath.DirDocument).DirectoryName;
            var directoryName1 = new DirectoryInfo(directoryName).Parent.FullName;
            var pathzip = Path.Combine(directoryName1, DateTime.Now.ToString("翻譯語言(，yyyy年MM月dd日 HH點mm分)"));
            if (File.Exists(pathzip)) { File.Delete(pathzip); }
            // The first line has five comma-separated fields, the shape btn_ImportLanguages_Click
            // looks for to find its header. Each row after it writes columns 1 to 4 and Notes,
            // again five fields, so a value containing a comma gives that row more fields and a
            // later import stops at it.
            var msg = string.Join("\r\n", "txt,txt,txt,txt,yu").JoinM("\r\n");
            foreach (var item in Languages.Table.GetDataReader("select * from Language"))
            {
                msg += $"\r\n{item[1]},{item[2]},{item[3]},{item[4]},{item["Notes"]}".JoinM("\r\n");
            }
            // File.WriteAllText replaces any CSV with the same minute-stamped name.
            File.WriteAllText(pathzip + ".csv", msg);
            Process.Start(directoryName1);
        }

        private async void btn_ShortKeys_Click(object sender, RoutedEventArgs e)
        {
            ShowShortcutsWindow();
        }

        private async void btn_Options_Click(object sender, RoutedEventArgs e)
        {
            // Started as its async method starts it: the stored options are shown, and stored again on OK.
            var loader = new RegistrySettingsLoader { Window = this, State = -1, Builder = System.Runtime.CompilerServices.AsyncVoidMethodBuilder.Create() };
            loader.Builder.Start(ref loader);
        }

        private void btn_New_Click(object sender, RoutedEventArgs e)
        {
            // New is ignored while a save is running.
            if (IsSaving)
            {
                return;
            }
            ConfirmAndNewFile(sender, e);
        }

        private void ConfirmAndNewFile(object sender, RoutedEventArgs e)
        {
            // The model counts as unsaved when currSaved is behind the history's current value.
            // Yes saves and then creates the new file, No creates it without saving, and Cancel
            // keeps the current model.
            if (currSaved < building.GetHistory().GetCurrentValue())
            {
                switch (System.Windows.MessageBox.Show(StringDecoder.GetString(994795747), StringDecoder.GetString(994804196), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning))
                {
                    case MessageBoxResult.Cancel:
                        return;

                    case MessageBoxResult.Yes:
                        this.btn_Save_Click(sender, e);
                        break;
                }
            }
            NewFile(false);
        }

        private void btn_NewFromFile_Click(object sender, RoutedEventArgs e)
        {
            if (IsSaving)
            {
                return;
            }
            // Ignored while saving; otherwise forwards to D111 with the same arguments.
            D111(sender, e);
        }

        /// <summary>
        /// Static autosave folder. RunSave prunes only when this is set, and DeleteOldAutoSaveFiles
        /// reads its backing field directly.
        /// </summary>
        internal static DirectoryInfo DirectoryAutoSave
        {
            get
            {
                return directoryAutoSave;
            }
            set
            {
                directoryAutoSave = value;
            }
        }

        /// <summary>
        /// Rereads the autosave settings and sets up the matching mode: 0 turns autosaving off, 1
        /// counts saves with numMaxStepAutoSave as the period, and 2 runs a repeating timer. The
        /// counters are zeroed and any running timer is stopped before the switch, so leaving mode
        /// 2 leaves the timer stopped.
        /// </summary>
        internal void ResetAutoSaveTimer()
        {
            mustAutoSave = false;
            // Registry.GetValue returns the default when the value name is missing and null when the
            // key itself is absent (the first start), which falls back to the same default, as the
            // options read them. The stored values must be DWORDs for the cast to succeed.
            var stepAutoSave = (int)(Registry.GetValue(UIChanger.GetFourthLabel(), StringDecoder.GetString(994796175), 10) ?? 10);
            var unitAutoSave = (int)(Registry.GetValue(UIChanger.GetFourthLabel(), StringDecoder.GetString(994796203), 0) ?? 0);
            numStepAutoSave = 0;
            numMaxStepAutoSave = 0;
            if (timerAutoSave != null) timerAutoSave.Stop();

            switch (unitAutoSave)
            {
                case 0:
                    //不備份
                    break;

                case 1:
                    numMaxStepAutoSave = stepAutoSave;
                    break;

                case 2:
                    // The timer is created, and its handler attached, only once, so repeated
                    // resets do not stack Elapsed handlers.
                    if (timerAutoSave == null)
                    {
                        timerAutoSave = new System.Timers.Timer();
                        timerAutoSave.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                        timerAutoSave.AutoReset = true;
                    }
                    timerAutoSave.Stop();
                    // The setting is in minutes: a value of 10 gives 10 × 60000 = 600000 ms, and
                    // AutoReset repeats the tick at every interval.
                    timerAutoSave.Interval = stepAutoSave * 60000;
                    timerAutoSave.Enabled = true;
                    break;
            }
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Mode 2's snapshot is due; the timer ticks on a pool thread, the snapshot runs on the window's.
            Dispatcher.BeginInvoke(new Action(() => tryToRunEtab(null)));
        }

        /// <summary>
        /// Prunes old autosave files unless a save is in progress.
        /// </summary>
        private void OnTimedEvent0(object source, ElapsedEventArgs e)
        {
            if (!IsSaving)
            {
                DeleteOldAutoSaveFiles();
            }
        }

        /// <summary>
        /// Keeps the autosave folder under a size limit read from the registry, in megabytes of 1e6
        /// bytes, with a default of 1000. isSaving stays true for the whole run, and both catch
        /// blocks swallow every exception, so the flag is reset even after a failure.
        /// </summary>
        private void DeleteOldAutoSaveFiles()
        {
            isSaving = true;
            try
            {
                var dirAutoSaves = directoryAutoSave.FullName;
                var maxFileSize = (int)Registry.GetValue(UIChanger.GetFourthLabel(), StringDecoder.GetString(994796190), 1000);
                var dirInfo = new System.IO.DirectoryInfo(dirAutoSaves);
                if (dirInfo.Exists)
                {
                    // Matching files from all subfolders are sorted oldest first by creation time,
                    // so the deletion below starts with the oldest.
                    var q = (
                        from file in dirInfo.GetFiles(StringDecoder.GetString(994805984) + UIChanger.GetSecondLabel(), SearchOption.AllDirectories)
                        orderby file.CreationTime
                        select file
                        ).ToArray();
                    var size = q.Select(p => p.Length).Sum() / 1e6;
                    try
                    {
                        if (size > maxFileSize)
                        {
                            var i = 0;
                            double new_size;
                            // Counts how many of the oldest files cover the excess, never
                            // including the newest. With a 1000 limit, a 1200 total and oldest
                            // files of 150, 100 and 300, the excess is 200; new_size goes 0, 150,
                            // 250 and stops at i = 2 because 250 ≥ 200, so two files are deleted.
                            for (new_size = 0; new_size < size - maxFileSize && i < q.Count() - 1; new_size += (q[i].Length / 1e6), i += 1) ;
                            for (int j = 0; j < i; j += 1)
                            {
                                q[j].Delete();
                            }
                        }
                        // Afterwards, any matching subfolder with no matching file left is deleted
                        // together with its contents.
                        foreach (var dir in dirInfo.GetDirectories(StringDecoder.GetString(994805984), SearchOption.AllDirectories).ToArray())
                        {
                            if (dir.Exists && (dir.GetFiles(StringDecoder.GetString(994805984), SearchOption.AllDirectories).Length == 0))
                                dir.Delete(true);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            isSaving = false;
        }

        /// <summary>
        /// Saves the model: to fileMain when one is given, otherwise to a path from the
        /// recent-files list. Only the call without fileMain can trigger step-based autosave
        /// pruning.
        /// </summary>
        private async void RunSave(FileInfo fileMain = null)
        {
            FileInfo newfilename;
            if (fileMain == null)
            {
                var unitAutoSave = (int)Registry.GetValue(UIChanger.GetFourthLabel(), StringDecoder.GetString(994796203), 0);

                string openedPath = StaticStrs.RecentlyOpenFiles;
                int num;
                if (File.Exists(openedPath))
                {
                    num = 0;
                    var q = (
                        from file in File.ReadLines(openedPath)
                        select file
                        ).ToArray();
                    // num is still 0 when the first line naming an existing file is reached, so
                    // that file is saved and the loop stops; lines naming missing files are
                    // skipped.
                    foreach (string lineData in q)
                    {
                        newfilename = new System.IO.FileInfo(lineData.Trim());
                        if (!File.Exists(newfilename.FullName))
                        {
                            continue;
                        }
                        if (num == 0)
                        {
                            Save(newfilename);
                            break;
                        }
                        num += 1;
                    }
                }
                else
                {
                    // Without a recent-files list the user is asked first. Only Yes saves, to a
                    // fixed path on C:\; No returns before the pruning check.
                    var messageBoxResult = System.Windows.MessageBox.Show(StaticStrs.FindSaveErr, "InfoMationCenter", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (messageBoxResult != MessageBoxResult.Yes) return;
                    newfilename = new FileInfo($@"C:\arg-{unchecked((long)ulong.MaxValue + 2020):D19}.arg");
                    Save(newfilename);
                }

                // In mode 1, with a folder set, pruning runs when numStepAutoSave is a multiple of
                // numMaxStepAutoSave. The counter is reset, and the loop then polls once a second
                // until isSaving clears, so this pruning waits for any run already in progress.
                if (unitAutoSave == 1 && DirectoryAutoSave != null)
                {
                    if ((int)numStepAutoSave % (int)numMaxStepAutoSave == 0)
                    {
                        numStepAutoSave = 0;
                        while (isSaving)
                        {
                            await Task.Delay(1000);
                        }
                        DeleteOldAutoSaveFiles();
                    }
                }
            }
            else
            {
                Save(fileMain);
            }
        }

        /// <summary>
        /// Saves through ETABSApi: the attached model is first written to
        /// StaticStrs.ETABSOpenedTempMDBFile, then the data file named by the window title is saved
        /// together with that model path. The handler is ignored while a save is running.
        /// </summary>
        private async void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            if (IsSaving) return;
            FileInfo newfilename;
            var title = Title + " " + StaticStrs.Soft_Name + " " + StaticStrs.BuildingType;
            if (Building.ETABSApi.AttachToInstance())
            {
                var fileMain = new FileInfo(StaticStrs.ETABSOpenedTempMDBFile);
                var res = Building.ETABSApi.SaveFile(fileMain.FullName);
                string ex = string.Empty;
                // A failed SaveFile result or a missing output file sets the model error, and no
                // data file is saved.
                if (res.value == false || File.Exists(fileMain.FullName) == false)
                {
                    ex = StaticStrs.ETABSMDBError;
                }
                else
                {
                    var filesort = WinTitle(title);
                    // An empty path from WinTitle saves nothing and sets no error.
                    if (filesort.Length == 0)
                    {
                    }
                    else
                    {
                        // Only a UserDataArbExtend path is saved. The ETABSArbExtend extension and
                        // any other extension set an error, while a path with no extension saves
                        // nothing and shows nothing.
                        if (string.Equals(Path.GetExtension(filesort), "." + StaticStrs.UserDataArbExtend))
                        {
                            newfilename = new FileInfo(filesort);
                            Save(newfilename, fileMain.FullName);
                        }
                        else
                        {
                            if (string.Equals(Path.GetExtension(filesort), "." + StaticStrs.ETABSArbExtend))
                            {
                                ex = StaticStrs.FindEtabErr;
                            }
                            else
                            {
                                //濾除掉莫名副檔名
                                if (Path.GetExtension(filesort) != "")
                                {
                                    ex = StaticStrs.FindEtabErr + StaticStrs.SampleDir + StaticStrs.SampleName;
                                }
                            }
                        }
                    }
                }
                // Every '+' in the message becomes a space before it is shown.
                var positiveAssertionCount = ex.AsEnumerable().Count(x => x == '+');
                for (int j = 0; j < positiveAssertionCount; j += 1)
                {
                    ex = ex.Replace('+', ' ');
                }

                // Any error offers a retry: Yes reruns the whole handler, including the model
                // save, and each further failure asks again.
                if (!string.IsNullOrWhiteSpace(ex))
                {
                    var messageBoxResult = System.Windows.MessageBox.Show(StaticStrs.FindSaveErr + ex, "InfoMationCenter", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    switch (messageBoxResult)
                    {
                        case MessageBoxResult.Yes:
                            btn_Save_Click(sender, e);
                            break;

                        default:
                            break;
                    }
                }
            }
            else
            {
                // If no instance can be attached, the same retry prompt is shown with the model
                // error.
                var messageBoxResult = System.Windows.MessageBox.Show(StaticStrs.FindSaveErr + StaticStrs.ETABSMDBError, "InfoMationCenter", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                switch (messageBoxResult)
                {
                    case MessageBoxResult.Yes:
                        btn_Save_Click(sender, e);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Completes after a 1 ms delay and does nothing else.
        /// </summary>
        private async Task RunSaveTaskAsync(object sender, RoutedEventArgs e)
        {
            await Task.Delay(1);
        }

        private void btn_SaveAs_Click2(object sender, RoutedEventArgs e)
        {
            if(IsSaving)
            {
                return;
            }
            // Saves an image of the full 3D view; btn_SaveAs_Click3 takes the story 3D view
            // instead.
            SaveViewImage(true);
        }

        private void btn_SaveAs_Click3(object sender, RoutedEventArgs e)
        {
            if (IsSaving)
            {
                return;
            }
            SaveViewImage(false);
        }

        private void btn_SaveAs_Click31(object sender, RoutedEventArgs e)
        {
            if (IsSaving)
            {
                return;
            }

            var saveFileDialog = new SaveFileDialog
            {
                Filter = StringDecoder.GetString(994816913),
                AddExtension = true,
                CheckPathExists = true
            };
            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                // The 3D view goes to DwgWrite with the hidden-line flag off; the HiddenLine
                // handler below differs only in passing true. The written path is then added to
                // the exports.
                DwgWrite(daModel_ThreeD.model1, saveFileDialog.FileName, false);
                AddExports(new FileInfo(saveFileDialog.FileName).FullName);
            }
        }

        private void btn_SaveAs_Click31_HiddenLine(object sender, RoutedEventArgs e)
        {
            if (IsSaving)
            {
                return;
            }

            var saveFileDialog = new SaveFileDialog
            {
                Filter = StringDecoder.GetString(994816913),
                AddExtension = true,
                CheckPathExists = true
            };
            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                DwgWrite(daModel_ThreeD.model1, saveFileDialog.FileName, true);
                AddExports(new FileInfo(saveFileDialog.FileName).FullName);
            }
        }

        /// <summary>
        /// Renders the chosen 3D view to a 2000×2000 bitmap and saves it in the image format picked
        /// by the file's extension. The dialog filter and the extension strings come from
        /// StringDecoder, and the chosen full path is recorded with AddExports.
        /// </summary>
        private void SaveViewImage(bool full3D)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = StringDecoder.GetString(994816892),
                AddExtension = true,
                CheckPathExists = true
            };
            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                System.Drawing.Bitmap b = null;
                if (full3D)
                {
                    b = daModel_ThreeD.model1.RenderToBitmap(new System.Drawing.Size(2000, 2000), false, true);
                }
                else
                {
                    b = daModel_StoryThreeD.model1.RenderToBitmap(new System.Drawing.Size(2000, 2000), false, true);
                }
                var fileInfo = new FileInfo(saveFileDialog.FileName);
                // Extensions are lower-cased before comparison, so the case the user typed does
                // not change the branch.
                var extension = fileInfo.Extension.ToLower();
                if (extension == StringDecoder.GetString(994817000))
                {
                    b.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                else if (extension == StringDecoder.GetString(994817021))
                {
                    b.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                else if (extension == StringDecoder.GetString(994817014))
                {
                    b.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Wmf);
                }
                else if (extension == StringDecoder.GetString(994813945))
                {
                    b.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Png);
                }
                else if (extension == StringDecoder.GetString(994816907))
                {
                    b.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Gif);
                }
                else if (extension == StringDecoder.GetString(994816924))
                {
                    b.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Tiff);
                }
                AddExports(fileInfo.FullName);
            }
        }

        /// <summary>
        /// Works like btn_Save_Click, but the attached model is saved inside the folder of the
        /// SQLite database and named after that folder: C:\p\Proj\db.sqlite gives C:\p\Proj\Proj
        /// with the ETABSArbExtend extension. The folder is created if missing, and WinTitle also
        /// receives the model path.
        /// </summary>
        private async void btn_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            if (IsSaving) return;
            FileInfo newfilename;
            var title = Title + " " + StaticStrs.Soft_Name + " " + StaticStrs.BuildingType;
            if (Building.ETABSApi.AttachToInstance())
            {
                var fileInfo = new FileInfo(WinMain.Building.SQLite.Location).Directory;
                if (!Directory.Exists(fileInfo.FullName))
                {
                    Directory.CreateDirectory(fileInfo.FullName);
                }
                var fr = new FileInfo(Path.Combine(fileInfo.FullName, fileInfo.Name + "." + StaticStrs.ETABSArbExtend));
                var res = Building.ETABSApi.SaveFile(fr.FullName);
                string ex = string.Empty;
                if (res.value == false || File.Exists(fr.FullName) == false)
                {
                    ex = StaticStrs.ETABSMDBError;
                }
                else
                {
                    var filesort = WinTitle(title, fr.FullName);
                    if (filesort.Length == 0)
                    {
                    }
                    else
                    {
                        if (string.Equals(Path.GetExtension(filesort), "." + StaticStrs.UserDataArbExtend))
                        {
                            newfilename = new FileInfo(filesort);
                            // Unlike btn_Save_Click, Save receives only the data file, not the
                            // model path.
                            Save(newfilename);
                        }
                        else
                        {
                            if (string.Equals(Path.GetExtension(filesort), "." + StaticStrs.ETABSArbExtend))
                            {
                                ex = StaticStrs.FindEtabErr;
                            }
                            else
                            {
                                if (Path.GetExtension(filesort) != "")
                                {
                                    //濾除掉莫名副檔名
                                    ex = StaticStrs.FindEtabErr + StaticStrs.SampleDir + StaticStrs.SampleName;
                                }
                            }
                        }
                    }
                }
                var positiveAssertionCount = ex.AsEnumerable().Count(x => x == '+');
                for (int j = 0; j < positiveAssertionCount; j += 1)
                {
                    ex = ex.Replace('+', ' ');
                }

                if (!string.IsNullOrWhiteSpace(ex))
                {
                    var messageBoxResult = System.Windows.MessageBox.Show(StaticStrs.FindSaveErr + ex, "InfoMationCenter", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    switch (messageBoxResult)
                    {
                        case MessageBoxResult.Yes:
                            // A retry here reruns the handler with a null sender and null
                            // arguments.
                            btn_SaveAs_Click(null, null);
                            break;

                        default:
                            break;
                    }
                }
            }
            else
            {
                var messageBoxResult = System.Windows.MessageBox.Show(StaticStrs.FindSaveErr + StaticStrs.ETABSMDBError, "InfoMationCenter", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                switch (messageBoxResult)
                {
                    case MessageBoxResult.Yes:
                        btn_SaveAs_Click(null, null);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Completes after a 1 ms delay and does nothing else.
        /// </summary>
        private async Task RunTaskAsync()
        {
            await Task.Delay(1);
            return;
        }

        /// <summary>
        /// Opens the data file tied to the attached model. The current model is first saved to the
        /// SQLite folder as in btn_SaveAs_Click. If that save fails, the user picks any file, which
        /// ETABSApi opens with the sample directory and name and then saves as the sample model.
        /// </summary>
        private async void btn_Open_Click(object sender, RoutedEventArgs e)
        {
            if (Building.ETABSApi.AttachToInstance())
            {
                var fileInfo = new FileInfo(WinMain.Building.SQLite.Location).Directory;
                if (!Directory.Exists(fileInfo.FullName))
                {
                    Directory.CreateDirectory(fileInfo.FullName);
                }
                var fr = new FileInfo(Path.Combine(fileInfo.FullName, fileInfo.Name + "." + StaticStrs.ETABSArbExtend));
                var res = Building.ETABSApi.SaveFile(fr.FullName);
                string ex = string.Empty;
                if (res.value == false || File.Exists(fr.FullName) == false)
                {
                    ex = StaticStrs.ETABSMDBError;

                    var input = new OpenFileDialog();
                    input.DefaultExt = null;
                    input.Filter = "All Files (*.*)|*.*";
                    input.Multiselect = false;
                    var resultInput = input.ShowDialog();
                    if (resultInput != true) return;
                    if (File.Exists(input.FileName) == false)
                    {
                        System.Windows.MessageBox.Show("TG013發生例外", "Notice", MessageBoxButton.YesNo, MessageBoxImage.Error);
                        return;
                    }
                    // A nonzero OpenFile result ends the handler without a message.
                    if ((int)Building.ETABSApi.SapObject.OpenFile(input.FileName, StaticStrs.SampleDir, StaticStrs.SampleName) != 0)
                    {
                        return;
                    }
                    Building.ETABSApi.PauseRedrawView(false);
                    Building.ETABSApi.RefreshWindow();
                    fr = new FileInfo(Path.Combine(DirectorySampleName.Value.FullName, StaticStrs.SampleName + "." + StaticStrs.ETABSArbExtend));
                    Building.ETABSApi.SaveFile(fr.FullName);
                }

            // Retries from the error prompt jump back here, so they reread the title but do not
            // save or open the model again.
            Label020:
                currentDataFile = WinTitle(Title);
                if (currentDataFile.Length == 0)
                {
                    System.Windows.MessageBox.Show("xx", "notice");
                    return;
                }
                // An ETABSArbExtend path is mapped to the user-data file in a subfolder named
                // after the model. For example, C:\m\A with the ETABSArbExtend extension becomes
                // C:\m\A\A with the UserDataArbExtend extension.
                if (string.Equals(Path.GetExtension(currentDataFile), "." + StaticStrs.ETABSArbExtend))
                { 
                    currentDataFile = Path.Combine(Path.GetDirectoryName(currentDataFile),Path.GetFileNameWithoutExtension(currentDataFile), Path.GetFileNameWithoutExtension(currentDataFile) + "." + StaticStrs.UserDataArbExtend);
                    Task.Delay(1).Wait();
                }
                // A UserDataArbExtend file is opened through HandleClickAsync, and the error is
                // cleared. For a path with no extension, ex keeps whatever the model save set, so
                // a failed model save still shows its error.
                if (string.Equals(Path.GetExtension(currentDataFile), "." + StaticStrs.UserDataArbExtend))
                {
                    await HandleClickAsync(sender, e);
                    ex = string.Empty;
                }
                else
                {
                    if (string.Equals(Path.GetExtension(currentDataFile), "." + StaticStrs.ETABSArbExtend))
                    {
                        ex = StaticStrs.FindEtabErr;
                    }
                    else
                    {
                        if (Path.GetExtension(currentDataFile) != "")
                        {
                            //濾除掉莫名副檔名
                            ex = StaticStrs.FindEtabErr + StaticStrs.SampleDir + StaticStrs.SampleName;
                        }
                    }
                }

                var positiveAssertionCount = ex.AsEnumerable().Count(x => x == '+');
                for (int j = 0; j < positiveAssertionCount; j += 1)
                {
                    ex = ex.Replace('+', ' ');
                }

                if (!string.IsNullOrWhiteSpace(ex))
                {
                    var messageBoxResult = System.Windows.MessageBox.Show(StaticStrs.FindSaveErr + ex, "InfoMationCenter", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        goto Label020;
                    }
                }
            }
            else
            {
                // Without an attached instance, Yes reruns the whole handler.
                var messageBoxResult = System.Windows.MessageBox.Show(StaticStrs.FindSaveErr + StaticStrs.ETABSMDBError, "InfoMationCenter", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                switch (messageBoxResult)
                {
                    case MessageBoxResult.Yes:
                        btn_Open_Click(sender, e);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Trims currentDataFile in place and passes it to Window_OpenFileChoice1 with a null
        /// sender; nothing is awaited, so the task completes when that call returns.
        /// </summary>
        internal async Task HandleClickAsync(object sender, RoutedEventArgs e)
        {
            currentDataFile = currentDataFile.Trim();
            Window_OpenFileChoice1(null, currentDataFile);
        }

        /// <summary>
        /// Waits for a file to appear, then loads it as the building. The path is polled every 750
        /// ms with no time limit, and a further 12 s pass before anything is read.
        /// </summary>
        internal async Task OpenPathAsync(string pathhh)
        {
            var msg = string.Empty;
            var object1 = new object();
            try
            {
                while (!File.Exists(pathhh))
                {
                    await Task.Delay(750);
                }
                await Task.Delay(12000);
                FileInfo file;
                lock (object1)
                {
                    // The history is reset with an empty command before the file is read.
                    Building.History.ReplaceCommand("", false);
                    file = new FileInfo(pathhh);
                }
                if (file.Extension == "." + StaticStrs.UserDataArbExtend)
                {
                    // The ETABS model saved beside the file is set aside; the file itself is read below.
                    var pathOLD = Path.ChangeExtension(pathhh, StaticStrs.ETABSArbExtend);
                    var pathNEW = pathOLD.Replace("." + StaticStrs.ETABSArbExtend, "." + StaticStrs.ETABSArbExtend + "." + StaticStrs.BackupExtend);
                    // File.Move throws when the target exists, so an older backup is deleted
                    // first, and each step ignores its own failure. For C:\m\A with the
                    // UserDataArbExtend extension, the model C:\m\A with the ETABSArbExtend
                    // extension is moved to the same name with BackupExtend appended.
                    if (File.Exists(pathNEW))
                    {
                        try { File.Delete(pathNEW); } catch { }
                    }
                    if (File.Exists(pathOLD))
                        try { File.Move(pathOLD, pathNEW); } catch { }
                }

                // A failure while clearing the old building does not stop the load.
                try
                {
                    Building.Clear();
                }
                catch (Exception)
                {
                }
                lock (object1)
                {
                    // The model file as the save writes it (Serializer.SerializeToFile of the
                    // building), read back whole.
                    building = Serializer.ReadFromFile<AnnotationToolCommand>(file.FullName, out _, out _, out _, out _);
                }
                // InitMe runs only after a successful read. Any exception along the way skips it
                // and sets the open error, breaking into the debugger when one is attached.
                InitMe();
            }
            catch (Exception)
            {
                msg = StaticStrs.FindOpenErr;
                if (Debugger.IsAttached) Debugger.Break();
            }
            var positiveAssertionCount = msg.AsEnumerable().Count(x => x == '+');
            for (int j = 0; j < positiveAssertionCount; j += 1)
            {
                msg = msg.Replace('+', ' ');
            }

            // On Yes, Explorer opens with the current building's SQLite database file selected.
            if (!string.IsNullOrWhiteSpace(msg))
            {
                if (System.Windows.MessageBox.Show(msg, "Query", MessageBoxButton.YesNo, MessageBoxImage.Stop) == MessageBoxResult.Yes)
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.Arguments = "/select, \"" + Building.SQLite.Location + "\"";
                    startInfo.WindowStyle = ProcessWindowStyle.Normal;
                    startInfo.FileName = "explorer.exe";
                    Process.Start(startInfo);
                }
            }
        }

        /// <summary>
        /// The two grid-export handlers differ only in the flag passed to ExGrids.
        /// </summary>
        private void btn_ExportGridsToEtabsAPI(object sender, RoutedEventArgs e)
        {
            ExGrids(false);
        }

        private void btn_ExportGridsToSafeAPI(object sender, RoutedEventArgs e)
        {
            ExGrids(true);
        }
    }
}
