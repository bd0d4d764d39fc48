/*
 * Reads model data from a connected ETABS model into a new EtabsData2, optionally running analysis
 * and concrete design first. Before reading, it saves and clears the user's ETABS selection, and
 * afterwards it selects again the read objects that match it. Each progress report through the
 * optional PausableWorker can stop the read, and the local RestoreOnCancel then puts back the
 * earlier data and selection. A refresh-only call switches off every optional step and copies the
 * newly read geometry collections onto the earlier data object, which stays current. With merging
 * asked, the earlier object absorbs the new read through MergeFrom and becomes current again.
 */
using System;
using System.Linq;
using System.Windows;

namespace PrilaFens
{
    public partial class WinMain
    {
        internal void ReadEtabsData2(bool analyze, bool design, bool showValues, bool readDesignForces, PausableWorker bkw = null, int level = 0, bool readPierForces = false, bool mergeWithPrev = false, bool refreshOnly = false)
        {
            // refreshOnly overrides every other flag, so a refresh never analyzes, designs, shows
            // values, reads design or pier forces, or merges; loads and the load-combination block
            // further down are skipped too.
            if (refreshOnly)
            {
                analyze = false;
                design = false;
                showValues = false;
                readDesignForces = false;
                readPierForces = false;
                mergeWithPrev = false;
            }
            // The earlier data is kept so that a cancel, a refresh or a merge can return to it.
            EtabsData2 etabsData_old = etabsData;
            // Any value of this entry other than 0 or 2 makes the method call Report and return
            // before the model or the data is touched.
            if ((dynamic)WinMain.winMainThis._points[13] != 0 && (dynamic)WinMain.winMainThis._points[13] != 2)
            {
                WinMain.winMainThis.Report();
                return;
            }
            // When not connected, etabsData is still the earlier object, so the reference check in
            // the merge step fails and the call changes nothing.
            if (IsConnectedEtabs)
            {
                var selectionFilter = new CodeFilter();
                WinMain.winMainThis.EtabsData = new EtabsData2();
                // The selection is saved before it is cleared, because the read leaves ETABS with
                // nothing selected and the saved list drives the reselection near the end.
                selectionFilter.Selections = GetAllSelections(WinMain.etabs_cSapModel2020);
                if (selectionFilter.Selections.NotEmpty())
                {
                    WinMain.etabs_cSapModel2020.SelectObj.ClearSelection();
                }
                if (analyze || design)
                {
                    // A refused progress report stops the read before the slow step starts, with the
                    // earlier data and selection put back.
                    if (bkw is not null && !bkw.ReportIndentedMessage("Analyze the model ...", level, true)) { RestoreOnCancel(selectionFilter); return; }
                    WinMain.etabs_cSapModel2020.Analyze.RunAnalysis();
                }
                // Design starts only when ETABS reports no concrete design results, so existing
                // results are reused.
                if (design && !WinMain.etabs_cSapModel2020.DesignConcrete.GetResultsAvailable())
                {
                    if (bkw is not null && !bkw.ReportIndentedMessage("Design the model ...", level, true)) { RestoreOnCancel(selectionFilter); return; }
                    WinMain.etabs_cSapModel2020.DesignConcrete.StartDesign();
                }
                // This report uses level 0 instead of the caller's level.
                if (bkw is not null && !bkw.ReportIndentedMessage($"Read data from ETABS model ...", 0, true)) { RestoreOnCancel(selectionFilter); return; }
                WinMain.winMainThis.GetUnits_2020();

                WinMain.winMainThis.XReadShape();
                if (!refreshOnly) WinMain.winMainThis.XReadLoads2020(WinMain.etabs_cSapModel2020, default(BuildPass));
                WinMain.winMainThis.XReadMaterialsAndSections();
                WinMain.winMainThis.Find_EQ_Elements();
                if (analyze) WinMain.winMainThis.XReadFrameAnalyze();
                if (design) WinMain.winMainThis.XReadFrameDesign(readDesignForces);


                // Any exception inside is rethrown as a plain Exception that carries only the
                // original message behind the prefix "Reading load combinations: ".
                if ((dynamic)WinMain.winMainThis._points[15] >= 99 && !refreshOnly)
                {
                    try
                    {
                        foreach (var loadCase in etabsData.Columns)
                        {
                            WinMain.etabs_cSapModel2020.Results.Setup.SetCaseSelectedForOutput(loadCase.Key);
                        }
                        var eQgravityPlusLiveCombos = etabsData.Braces.Where(DelegateCache.Instance.HasFlagG);
                        foreach (var eQgravityPlusLiveCombo in eQgravityPlusLiveCombos)
                        {
                            WinMain.etabs_cSapModel2020.Results.Setup.SetCaseSelectedForOutput(eQgravityPlusLiveCombo.Key);
                        }
                        // Only the first key that passes IsFlagO is set for display; with none, an
                        // empty array is passed.
                        var xx = etabsData.Braces.Where(b => b.Value.IsFlagO()).Select(b => b.Key).Take(1).ToArray();
                        int sss = WinMain.etabs_cSapModel2020.DatabaseTables.SetLoadCombinationsSelectedForDisplay(ref xx);
                        var VSTorsion = ReadTable(WinMain.etabs_cSapModel2020, "Story Max Over Avg Displacements - Strength");
                        string text = string.Empty;
                        double num = 0.0;
                        int version = WinMain.etabs_cSapModel2020.GetVersion(ref text, ref num);
                        if (readPierForces && VSTorsion is not null)
                        {
                            // The question is asked only when pier forces are wanted and the table
                            // read returned a result.
                            MessageBoxResult messageBoxResult = MessageBox.Show("Would you like all available items to read to speed up the process ?", string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
                            // The first two characters of the version text are read as a number,
                            // so "22" or higher gives true; a shorter or non-numeric text throws
                            // and is caught just below.
                            var refresh = double.Parse(text.Substring(0, 2)) >= 22;
                            winMainThis.XReadPierDesign(refresh, messageBoxResult == MessageBoxResult.Yes);
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Reading load combinations: " + e.Message);
                    }
                }

                if (showValues)
                {
                    var concreteVolume = CalcRebars(true, true, true);

                    tbx_ColumnsRebarWeight.Text = Math.Round(concreteVolume.Item1, 2) + " t";
                    tbx_BeamsRebarWeight.Text = Math.Round(concreteVolume.Item2, 2) + " t";
                    tbx_TotalArea.Text = Math.Round(concreteVolume.Item3, 2) + " m²";
                    // The ratio is the summed weights times 1000 over the area, e.g. 12 t and 8 t
                    // over 4000 m² give 5; with an area of zero the double division gives infinity
                    // or NaN, which is shown as text.
                    tbx_RebarPerArea.Text = Math.Round((concreteVolume.Item1 + concreteVolume.Item2) * 1000 / concreteVolume.Item3, 2) + " ton/m²";
                }
                if (selectionFilter.Selections is not null && selectionFilter.Selections.NotEmpty())
                {
                    // Each frame, area and point whose label matches the saved selection through
                    // the filter methods is selected in ETABS again.
                    foreach (var frameLabel in etabsData.Sections.Where(selectionFilter.MatchesCode).Select(b => b.Item1))
                    {
                        WinMain.etabs_cSapModel2020.FrameObj.SetSelected(frameLabel, true);
                    }
                    foreach (var areaLabel in etabsData.Routes.Where(selectionFilter.MatchesCode5).Select(b => b.Item1))
                    {
                        WinMain.etabs_cSapModel2020.AreaObj.SetSelected(areaLabel, true);
                    }
                    foreach (var pointLabel in etabsData.PointCache.Keys.Where(selectionFilter.MatchesCode1))
                    {
                        WinMain.etabs_cSapModel2020.PointObj.SetSelected(pointLabel, true);
                    }
                }


                // The ten freshly read collections are copied onto the earlier object, which
                // becomes current again, so everything else it held survives the refresh.
                if (refreshOnly)
                {
                    etabsData_old.Joints = etabsData.Joints;
                    etabsData_old.Diaphragms = etabsData.Diaphragms;
                    etabsData_old.Stories = etabsData.Stories;
                    etabsData_old.StoryLevels = etabsData.StoryLevels;
                    etabsData_old.PointCache = etabsData.PointCache;
                    etabsData_old.Sections = etabsData.Sections;
                    etabsData_old.Routes = etabsData.Routes;
                    etabsData_old.PierLabels = etabsData.PierLabels;
                    etabsData_old.SpandrelLabels = etabsData.SpandrelLabels;
                    etabsData_old.Layers = etabsData.Layers;
                    etabsData = etabsData_old;
                }
            }
            // MergeFrom runs only when a new object was actually read; after a refresh or without
            // a connection etabsData is the earlier object and the check fails.
            if (mergeWithPrev && etabsData_old is not null && (object)etabsData_old != etabsData)
            {
                etabsData_old.MergeFrom(etabsData);
                etabsData = etabsData_old;
            }

            // A cancelled read puts the earlier data back and selects again what the user had
            // selected before the read cleared it.
            void RestoreOnCancel(CodeFilter filter)
            {
                etabsData = etabsData_old;
                // Type 1 is reselected as a point, 2 as a frame and 5 as an area; any other type
                // is left unselected.
                foreach (var (name, objectType) in filter.Selections)
                {
                    if (objectType == 1) WinMain.etabs_cSapModel2020.PointObj.SetSelected(name, true);
                    else if (objectType == 2) WinMain.etabs_cSapModel2020.FrameObj.SetSelected(name, true);
                    else if (objectType == 5) WinMain.etabs_cSapModel2020.AreaObj.SetSelected(name, true);
                }
            }
        }
    }
}
