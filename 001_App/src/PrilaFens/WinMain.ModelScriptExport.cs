/*
 * Exports the selected building model as a generated Python script and keeps the window's
 * selection state in step with its lists and combo boxes. Both export paths ask for a target file
 * and build a RegionBuilder2 model of the selected entry. They stop and queue a report when the
 * builder is not safe or _points[13] is 1 or 3; otherwise they write the generator's lines to the
 * chosen file and pass its path to AddExports. Both remember the model option's case count and
 * current case first, and put that case back when building added cases. The remaining handlers
 * copy list and combo selections into current story, layer, level, grid line, ghost, wind
 * direction and location state.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using App.Views;
using BuildingDB.DB;
using Microsoft.Win32;
using Xceed.Wpf.AvalonDock.Layout.Serialization;

namespace PrilaFens 
{
public partial class WinMain : Fluent.RibbonWindow 
{
    /// <summary>
    /// Builds the ETABS script: CodeFilters collects cells and their report lines, and
    /// DynamicOperations turns the same builder and filters into the script lines. fullModel is
    /// passed through to Init and to both of these.
    /// </summary>
    internal void ExportEtabsModel(bool fullModel, bool isEtabs22)
    {
        SaveFileDialog saveFileDialog = new SaveFileDialog { Filter = "مدل همه پلان+ کد اچ|*.py", AddExtension = true, CheckPathExists = true };
        if (saveFileDialog.ShowDialog() != true) return;
        // The case count and current case are captured before building so the current case can be
        // restored afterwards.
        int wer = building.GetModelOption().GetCountCase();
        Snapshot qwe = building.GetModelOption().GetCurrentCaseBuild();
        try
        {

            var user = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
            user.Init(true, true, true, null, null, false, fullModel, false, false);
            // This return happens inside the try, so the case restore at the end of the method is
            // skipped on this path.
            if (!user.IsSafe || (dynamic)_points[13] == 1 || (dynamic)_points[13] == 3)
            {
                Report();
                return;
            }

            FileInfo f1 = new(saveFileDialog.FileName);
            // The log sits next to the script with the same base name, e.g. C:\out\model.py gives
            // C:\out\model.log.
            FileInfo f2 = new(f1.DirectoryName + "\\" + Path.GetFileNameWithoutExtension(f1.FullName) +
                              ".log");

            ArcSegmentValue arcSegment = (ArcSegmentValue)building.GetPenSet().GetValue(ContextKey.ArcSegment);
            // isEtabs22 picks Etabs22, otherwise Etabs18; the same choice is repeated for
            // DynamicOperations so both agree on the version.
            var des = new CodeFilters(user, isEtabs22 ? EtabsVersion.Etabs22 : EtabsVersion.Etabs18, f2.FullName, fullModel, false, null, true, arcSegment);
            var gad = new DynamicOperations(user, des, isEtabs22 ? EtabsVersion.Etabs22 : EtabsVersion.Etabs18, fullModel);
            // The log file is only created when at least one cell is not imported; the loop below
            // then reports on the imported cells.
            if (des.GetCells().Any(a => a.IsImported == false))
            {
                using (StreamWriter fw2 = new(f2.FullName))
                {
                    fw2.WriteLine("Error Reporting");
                    fw2.WriteLine();
                    fw2.WriteLine("All Errors");
                    fw2.WriteLine();
                    fw2.WriteLine("Software:   Auto ETABS");
                    fw2.WriteLine("Version:    " + winMainThis.Version +
                                  "    Python3");
                    fw2.WriteLine("Learning:   https://videos.example/channel");
                    fw2.WriteLine("Developed by: Example Developer ");
                    fw2.WriteLine();

                    fw2.WriteLine("dual_systems_elements_Type");
                    fw2.WriteLine("step_story_llaterals_conditional");
                    fw2.WriteLine("system_story_frame_conditional");
                    fw2.WriteLine("step_story_actors_conditional");
                    fw2.WriteLine("step_system_actors_number");
                    fw2.WriteLine("vertical_regularity_conditional");
                    fw2.WriteLine();
                    foreach (var _st in des.GetCells().Where(b => b.IsImported))
                    {
                        // A non-metric imported cell ends the whole export with a message box: the
                        // using block closes the partly written log, no script is written and the
                        // case restore is skipped.
                        if (!_st.IsMetric)
                        {
                            MessageBox.Show(
                                "An Error Occurred During Model Analysis.\nPlease Check All Errors Report.",
                                "Error during analysis",
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }

                        // Only enabled cells add their report lines, but every imported cell is
                        // followed by a blank line.
                        if (_st.IsEnabled)
                        {
                            foreach (var report in _st.ReportLines)
                            {
                                fw2.WriteLine(report);
                            }
                        }

                        fw2.WriteLine();
                    }

                    fw2.WriteLine("pro Program Designed by Example Developer");
                }
            }

            // The script is written after the log, so a run that stopped in the log loop leaves no
            // script file.
            using (TextWriter ezw = new StreamWriter(saveFileDialog.FileName))
            {
                foreach (var a in gad.FlattenLines()) ezw.WriteLine(a);
            }

            AddExports(f1.FullName);
        }
        catch (Exception e)
        {
            // Any failure from building, filtering or writing is shown as a dialog, and control
            // then continues to the case restore below.
            Activation.ErrorDialog.ShowError(e.ToString(), "Perfect Error");
        }

        // If building added cases, e.g. count 3 before and 4 after, the case captured before
        // building becomes current again; an unchanged count leaves the selection alone.
        if (building.GetModelOption().GetCountCase() > wer)
        {
            building.GetModelOption().SetCurrentCaseBuild(qwe);
        }
    }

    private void btn_ExportSafe_Click2016(object sender, RoutedEventArgs e)
    {
        // Both SAFE buttons export with fullModel false; only the is2016 flag differs.
        DSafe(false, true);
    }

    private void btn_ExportSafe_Click2020(object sender, RoutedEventArgs e)
    {
        DSafe(false, false);
    }

    internal void Report()
    {
        // Queues RecordLogs on the UI dispatcher at Render priority and returns before it runs, so
        // callers can return right after calling it.
        Application.Current.Dispatcher.BeginInvoke(new Action(RecordLogs), DispatcherPriority.Render);
    }

    internal void ReportAPI()
    {
        // Like Report, but APIRun is queued at ContextIdle, a lower priority than Render.
        Application.Current.Dispatcher.BeginInvoke(new Action(APIRun), DispatcherPriority.ContextIdle);
    }

    /// <summary>
    /// SAFE counterpart of ExportEtabsModel: BindingContext and LeaderBuilder replace the ETABS
    /// filter and generator, with is2016 selecting the format, and no error log is written here.
    /// </summary>
    private void DSafe(bool fullModel, bool is2016)
    {
        SaveFileDialog saveFileDialog = new SaveFileDialog
        {
            Filter = "ورودی سیفCSI|*py", AddExtension = true, CheckPathExists = true
        };
        if (saveFileDialog.ShowDialog() != true) return; int wer = building.GetModelOption().GetCountCase();
        Snapshot qwe = building.GetModelOption().GetCurrentCaseBuild();
        try
        {
            var user = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
            // The sixth and seventh Init arguments are always true here, whereas the ETABS path
            // passes false and fullModel.
            user.Init(true, true, true, null, null, true, true, false, false);
            if (!user.IsSafe || (dynamic)_points[13] == 1 || (dynamic)_points[13] == 3)
            {
                Report();
                return;
            }

            FileInfo f1 = new(saveFileDialog.FileName);
            FileInfo f2 = new(f1.DirectoryName + "\\" + Path.GetFileNameWithoutExtension(f1.FullName) +
                              ".log");

            var des = new BindingContext(user, f2.FullName, fullModel, is2016);
            var gad = new LeaderBuilder(user, des, is2016);

            using (StreamWriter ez = new StreamWriter(saveFileDialog.FileName))
            {
                foreach (string a in gad.GetAllLines()) ez.WriteLine(a);
            }

            AddExports(f1.FullName);
        }
        catch (Exception e)
        {
            Activation.ErrorDialog.ShowError(e.ToString(), "Perfect Error");
        }

        if (building.GetModelOption().GetCountCase() > wer)
        {
            building.GetModelOption().SetCurrentCaseBuild(qwe);
        }
    }

    private void SaveAvalonDockButton_Click(object sender, RoutedEventArgs e)
    {
        // Saves the docking layout as XML to layout.config in the common application data folder,
        // overwriting any earlier file.
        using (TextWriter writer = new StreamWriter(Environment.GetFolderPath(
                                                        Environment.SpecialFolder.CommonApplicationData) +
                                                    @"\layout.config"))
        {
            XmlLayoutSerializer layoutSerializer = new XmlLayoutSerializer(_dockingManager);
            layoutSerializer.Serialize(writer);
        }
    }

    private void LoadAvalonDockButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Reads the same file back; any failure, such as a missing file, is swallowed and the
            // current layout stays as it is.
            using (TextReader reader = new StreamReader(Environment.GetFolderPath(
                                                            Environment.SpecialFolder.CommonApplicationData) +
                                                        @"\layout.config"))
            {
                XmlLayoutSerializer layoutSerializer = new XmlLayoutSerializer(_dockingManager);
                layoutSerializer.Deserialize(reader);
            }
        }
        catch {}
    }

    private void btn_Undo_Click(object sender, RoutedEventArgs e)
    {
    }
    private void btn_Redo_Click(object sender, RoutedEventArgs e)
    {
    }
 
    private void listBox_StoryLayers_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // The first selected story becomes current before the null checks below, so it is updated
        // even when they return early.
        CurrentStoryMain = (StoryInfo)listBox_StoriesMain.SelectedItem;
        // The picked stories, which every pick carries to the tools (a new element is placed on each of them).
        SelectedStories = listBox_StoriesMain.SelectedItems.Cast<StoryInfo>().ToArray();
        if (listLayerStories == null || currentStoryMain == null)
        {
            return;
        }
        // The layer chosen before the rebuild is kept so it can be reselected when the new story
        // still has it.
        var currentLayerStory = (BuildingElement)comboBox_Layers.SelectedItem;
        listLayerStories.Clear();
        foreach (BuildingElement _storyLayer in currentStoryMain.GetChildrenCache())
        {
            listLayerStories.Add(_storyLayer);
        }
        if (!listLayerStories.Contains(currentLayerStory))
        {
            // Falls back to the story's first child layer, which assumes the story has at least
            // one child.
            comboBox_Layers.SelectedItem = listLayerStories.First();
        }
        else
        {
            comboBox_Layers.SelectedItem = currentLayerStory;
        }

        // Selecting a story also resets the current level: the selected level if there is one,
        // otherwise the building's default root.
        if (listBox_Levels.SelectedItem is BuildingLevel buildingLevel)
        {
            CurrentLevel = buildingLevel;
        }
        else
        {
            CurrentLevel = building.GetDefaultRoot();
        }
    }

    private void comboBox_Layers_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        currentLayerStory = (BuildingElement)comboBox_Layers.SelectedItem;
    }

    private void comboBox_Levels_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

        // The assignment is skipped when the level is unchanged, so the CurrentLevel setter only
        // runs on a real change.
        if (CurrentLevel != (BuildingLevel)listBox_Levels.SelectedItem)
            CurrentLevel = (BuildingLevel)listBox_Levels.SelectedItem;
    }

    private void comboBox_SimilarStories_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    private void layoutDocumentD3_IsActiveChanged(object sender, EventArgs e)
    {
        
    }
    
    private void layoutDocumentStoryD3_IsActiveChanged(object sender, EventArgs e)
    {

    }

    private void listBoxBuildingCases1_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (listBoxBuildingCases1.SelectedItem != null)
        {
            
                building.SetSelectedEntry(listBoxBuildingCases1.SelectedItem as CheckTarget);
        }

            // Lists are refreshed only after both the 3D and plan views are initialized, though
            // the selected entry is set in any case.
            if (!winMainThis.daModel_ThreeD.isInited || !winMainThis.daModel_PlanD2.isInited) return;
            building.CommandSet.RefreshLists();

    }

    private void listBox_Elevations_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // While gridRefreshPause is set, selection changes from list refreshes do not change the
        // current grid line.
        if (gridRefreshPause) return;
        if (listBox_Elevations.SelectedItem != null)
            CurrentGridMLine = (ContourPath)listBox_Elevations.SelectedItem;
    }

    private void comboBoxGhosts_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        currentGhost = comboBoxGhosts.SelectedItem;
        // The plan view is redrawn immediately so the chosen ghost shows without further input.
        daModel_PlanD2.ReDraw(false);
    }

    private void comboBoxShowWindDirection_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // The direction is kept as text, or null when nothing is selected, before the named
        // command is run.
        currentShowWindDirection = comboBoxShowWindDirection.SelectedItem?.ToString();

       BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute("WindDirectionChanged", this);

    }

    private void listBoxLocation_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (listBoxLocation.SelectedItem == null) return;
        building.scoresByPlayer.SetLocationCode(
            (listBoxLocation.SelectedItem as CadItem).GetId());
        // Changing the location marks the model option status as "Not Applied" before refreshing,
        // so the new code is shown as not yet applied.
        building.GetModelOption().SetStatus("Not Applied");
        building.GetModelOption().Refresh();
        RefreshLocationData();

    }

    private void listBoxOstan_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
       // Notes are compared as object references to the selected item; First throws when no item
       // matches, so the selected item must come from the same notes.
       var a = CadItem.GetAll().Where(x => (object) x.GetNote() == listBoxOstan.SelectedItem)
            .First();
        listBoxLocation.SelectedItem = a;
        listBoxLocation.ItemsSource =
            CadItem.GetAll().Where(x => (object) x.GetNote() == listBoxOstan.SelectedItem)
                .OrderBy(x => x.Location);
    }

    private void listBoxNumMah_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

        // RefreshLocationData is called with no further state change here.
        RefreshLocationData();
    }
}
}
