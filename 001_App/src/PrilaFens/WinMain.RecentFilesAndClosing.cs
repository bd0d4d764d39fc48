/*
 * Keeps the main ribbon window's lists of recent imported and exported files, persists its
 * settings across sessions and handles a few ribbon buttons. Whenever the import or export list
 * changes, the whole list is written to the registry as a multi-string value named "Imports_list"
 * or "Files_list". On closing, the tab states, shortcuts, hidden fields and two background colours
 * are written through RegistryStore, and ReadClosingSettings parses them back with the same
 * separators. The colour pickers' change handlers repaint the first viewport of the plan view or
 * of the three 3D-style views. The design and create buttons run modal dialogs, commands or
 * exports, setting or restoring shared state around each call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using App.Views;
using Fluent;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        #region #labData

        private void Button_Clear_Imports(object sender, RoutedEventArgs e)
        {
            // The stored value is replaced wholesale, so clearing writes an empty multi-string
            // rather than deleting the value.
            listFilesImport.Clear();
            // Save to registry
            string[] filesToSave = listFilesImport.ToArray();
            // Registry.SetValue takes a full key path that starts with a root such as
            // HKEY_CURRENT_USER, and a string array is stored as REG_MULTI_SZ.
            Microsoft.Win32.Registry.SetValue(UIChanger.GetFourthLabel(),
                "Imports_list",
                filesToSave);
        }
        private void Button_Close_Imports(object sender, RoutedEventArgs e)
        {
            if (listBox_Imports.SelectedItems != null)
            {
                // Selected items are copied out first and removed in a second pass, so no removal
                // happens while SelectedItems is being enumerated.
                List<string> filesToDelete = new List<string>();

                foreach (var selectedItem in listBox_Imports.SelectedItems)
                {
                    // An item that is not a string is added as null, and removing it then leaves
                    // the list unchanged.
                    filesToDelete.Add(selectedItem as string);

                }
                foreach (var item in filesToDelete)
                {
                    listFilesImport.Remove(item);

                }
            }

            // Save to registry
            string[] filesToSave = listFilesImport.ToArray();
            Microsoft.Win32.Registry.SetValue(UIChanger.GetFourthLabel(),
                "Imports_list",
                filesToSave);
        }
        private void Button_Clear_Exports(object sender, RoutedEventArgs e)
        {
            listFilesExport.Clear();
            // Save to registry
            string[] filesToSave = listFilesExport.ToArray();
            Microsoft.Win32.Registry.SetValue(UIChanger.GetFourthLabel(),
                "Files_list",
                filesToSave);
        }
        private void Button_Close_Exports(object sender, RoutedEventArgs e)
        {

            if (listBox_Exports.SelectedItems != null)
            {
                List<string> filesToDelete = new List<string>();

                foreach (var selectedItem in listBox_Exports.SelectedItems)
                {
                    filesToDelete.Add(selectedItem as string);

                }
                foreach (var item in filesToDelete)
                {
                    listFilesExport.Remove(item);

                }
                // Here the registry write happens inside the null check, whereas the import
                // handler writes whether or not there is a selection.
                string[] filesToSave = listFilesExport.ToArray();
                Microsoft.Win32.Registry.SetValue(UIChanger.GetFourthLabel(),
                    "Files_list",
                    filesToSave);
            }
        }
        #endregion
        #region #Design
        private void btn_Select_da_Click(object sender, RoutedEventArgs e)
        {
            // With no master selection object the button does nothing.
            if (MasterSelectObject == null) return;

            if (building.CM.GetCurCompo() != null)
            {
                // When a current component exists, the "SelectOne" step runs first, with the
                // window as its parameter.
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute("SelectOne", this);
            }



            var qqq = AllSelectables(1);
            var qq = MasterSelectObject.IntersectNamedResults(new ViewDisplayState(), "notSelectedSelectTitle", "notSelectedElement", stackSelections, MBuilding, qqq);
            isAddRemoveMode = true;
            // Enumerable.Union merges the new results into the current selection and drops
            // duplicates by default equality. The add/remove flag is true only while
            // SelectedObjects is being assigned.
            if (SelectedObjects != null)
                SelectedObjects = SelectedObjects.Union(qq);
            else
                SelectedObjects = qq;
            isAddRemoveMode = false;
        }


        private void btn_Styles_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new ScenarioPickerWindow(
                building,
                building.Storys(),
                new DialogInfo(
                    new DialogCaption(8, StringDecoder.GetString(994792985)),
                    StringDecoder.GetString(994793010),
                    StringDecoder.GetString(994793010),
                    string.Empty,
                    null),
                null,
                string.Empty,
                null,
                true);
            // The window index and the user value are read after the dialog is built but before it
            // is shown, so they hold the state from before any change made in the dialog.
            var windowIndex = building.GetCDB().GetWindowIndex();
            var user_P_Interp = building.GetCDB().GetUserPInterp();
            dialog.Owner = this;
            dialog.ShowDialog();
            if (!dialog.GetConfirmed())
            {
                // If the dialog is cancelled, the user value is put back. The window index is
                // restored in either case.
                building.GetCDB().SetUserPInterp(user_P_Interp);
            }
            building.GetCDB().ChosenWindow(windowIndex);
        }
        #endregion

        #region thisMeblock

        private void thisMe_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            List<string> selectedTabs = new List<string>();

            // Only popup views keyed by an ElementRef contribute a state. The states are joined
            // with ',', which is the separator ReadClosingSettings splits on.
            foreach (var kvp in ribbon1.PopupViewsByTabs())
            {
                if (kvp.Key is ElementRef tab)
                {
                    selectedTabs.Add(tab.GetTabInfo().GetState().ToString());
                }
            }
            // Save for next time

            RegistryStore.WriteArray(_pg_xai, _prop_xai_enabledTabsbITs, selectedTabs.ToArray(), ',');
            {//shortCuts
                // Each shortcut becomes four fields, id/key/modifiers/command, and the whole array
                // is joined with '/', so the reader takes the parts back in groups of four.
                RegistryStore.WriteArray(_pg_xai, _prop_xai_shortcuts, shortKeys.Select(kvp =>
            $"{kvp.Key.ToString()}/{kvp.Value.Key}/{kvp.Value.Modifiers}/{kvp.Value.Command}").ToArray(), '/');
                RegistryStore.WriteArray(_pg_xai, _prop_xai_hiddenFields, hiddenFields.Select(kvp =>
            $"{kvp.ToString()}").ToArray(), '/');
            }

            // Save for next time
            RegistryStore.WriteArray(
               _pg_xai,
               _prop_xai_backColors,
               new[]
               {
                   $"{colorBack_Plan.SelectedColor.Value.A}",
                   $"{colorBack_Plan.SelectedColor.Value.R}",
                   $"{colorBack_Plan.SelectedColor.Value.G}",
                   $"{colorBack_Plan.SelectedColor.Value.B}"
               },
               ',');
            // Each colour is stored as four decimal bytes in A,R,G,B order. For example, opaque
            // white is written as 255,255,255,255.
            RegistryStore.WriteArray(
               _pg_xai,
               _prop_xai_backColors3,
               new[]
               {
                   $"{colorBack_3D.SelectedColor.Value.A}",
                   $"{colorBack_3D.SelectedColor.Value.R}",
                   $"{colorBack_3D.SelectedColor.Value.G}",
                   $"{colorBack_3D.SelectedColor.Value.B}"
               },
               ',');
        }

        /// <summary>
        /// Reads back at start what thisMe_Closing wrote, in the form it wrote it: the ids of the
        /// quick-access entries (the tab list), the shortcuts (four '/'-separated fields each), the
        /// hidden fields' ids and the background colours (A,R,G,B). The colours are set once the
        /// window is shown, when the views they paint have their viewports; with none stored (the
        /// first run) the pickers take the colours the views already use, so the closing has them.
        /// </summary>
        private void ReadClosingSettings()
        {
            // Empty entries are dropped, such as the single empty part produced when nothing was
            // stored.
            quickAccessGuids = RegistryStore.ReadArray(_pg_xai, _prop_xai_enabledTabsbITs, new string[0], ',', false).Where(id => id != string.Empty).ToList();
            string[] shortcuts = RegistryStore.ReadArray(_pg_xai, _prop_xai_shortcuts, new string[0], '/', false);
            // The condition i + 3 < Length skips a trailing group that is incomplete. With 9
            // parts, i = 0 and i = 4 are read, and at i = 8 the test 11 < 9 fails.
            for (int i = 0; i + 3 < shortcuts.Length; i += 4)
            {
                // The indexer overwrites any shortcut already held for the same id, so the last
                // stored entry for an id wins.
                shortKeys[System.Guid.Parse(shortcuts[i])] = ((System.Windows.Input.Key)System.Enum.Parse(typeof(System.Windows.Input.Key), shortcuts[i + 1]),
                    (System.Windows.Input.ModifierKeys)System.Enum.Parse(typeof(System.Windows.Input.ModifierKeys), shortcuts[i + 2]), shortcuts[i + 3]);
            }
            // Ids are parsed to Guid and boxed to object to match the set's element type.
            // UnionWith ignores ids that are already present.
            hiddenFields.UnionWith(RegistryStore.ReadArray(_pg_xai, _prop_xai_hiddenFields, new string[0], '/', false).Where(id => id != string.Empty).Select(id => (object)System.Guid.Parse(id)));
            ContentRendered += (sender, e) =>
            {
                // The fallback is the top colour of the view's first viewport.
                colorBack_Plan.SelectedColor = ReadBackColor(_prop_xai_backColors, daModel_PlanD2.model1.Viewports.First().Background.TopColor);
                colorBack_3D.SelectedColor = ReadBackColor(_prop_xai_backColors3, daModel_ThreeD.model1.Viewports.First().Background.TopColor);
            };
        }

        /// <summary>A background colour as the closing writes it (A,R,G,B), or the view's own colour when none is stored.</summary>
        private static Color ReadBackColor(string valueName, System.Drawing.Color viewColor)
        {
            byte[] argb = RegistryStore.ReadArray(_pg_xai, valueName, new string[0], ',', false).Where(part => part != string.Empty).Select(byte.Parse).ToArray();
            // Exactly four parts are needed. For example, "255,30,30,30" gives opaque A=255,
            // R=G=B=30, while any other count falls back to the view's colour.
            return argb.Length == 4 ? Color.FromArgb(argb[0], argb[1], argb[2], argb[3]) : Color.FromArgb(viewColor.A, viewColor.R, viewColor.G, viewColor.B);
        }
        #endregion
        #region Colore back

        private void colorBack_Plan_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            var a = colorBack_Plan.SelectedColor.Value.A;
            var r = colorBack_Plan.SelectedColor.Value.R;
            var g = colorBack_Plan.SelectedColor.Value.G;
            var b = colorBack_Plan.SelectedColor.Value.B;

            // The picked colour is converted through AnnotationToolCommand.ToColor with the first
            // tuple element set to true, and only the plan view's first viewport is repainted.
            daModel_PlanD2.model1.Viewports.First().Background.TopColor = AnnotationToolCommand.ToColor((true, a, r, g, b)).Value;
        }

        private void colorBack_3D_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            var a = colorBack_3D.SelectedColor.Value.A;
            var r = colorBack_3D.SelectedColor.Value.R;
            var g = colorBack_3D.SelectedColor.Value.G;
            var b = colorBack_3D.SelectedColor.Value.B;

            // One picker sets the same top colour on the first viewport of three views: 3D, story
            // 3D and elevation.
            daModel_ThreeD.model1.Viewports.First().Background.TopColor = AnnotationToolCommand.ToColor((true, a, r, g, b)).Value;
            daModel_StoryThreeD.model1.Viewports.First().Background.TopColor = AnnotationToolCommand.ToColor((true, a, r, g, b)).Value;
            daModel_Elevation.model1.Viewports.First().Background.TopColor = AnnotationToolCommand.ToColor((true, a, r, g, b)).Value;
        }

        #endregion
        #region RC  new

        internal void Button_CreateSD(object sender, RoutedEventArgs e)
        {

            // Report is shown instead of the export when the model is not connected or when
            // _points[13] is negative, 1 or 3. The dynamic casts resolve these comparisons at run
            // time from the element's actual type. Values such as 0 or 2 pass on to the next
            // check.
            if (!MBuilding.IsConnectedETABS
                || (dynamic)_points[13] < 0
                || (dynamic)_points[13] == 1
                || (dynamic)_points[13] == 3)
            {
                Report();
                return;
            }
            // This second check reads IsConnectedEtabs, a separate member from the MBuilding
            // property tested above, and decides between the export and ReportAPI.
            if (IsConnectedEtabs)
            {
                // isInAPICalc is true only while ExportRebarSchedule runs.
                isInAPICalc = true;
                ExportRebarSchedule();
                isInAPICalc = false;

            }
            else
            {
                ReportAPI();
            }
        }
        #endregion



    }


}
