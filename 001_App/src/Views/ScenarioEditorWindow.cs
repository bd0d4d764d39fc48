/*
 * Provides a ribbon dialog for editing the scenario items of a model. The constructor binds the
 * window to the context's view model and CM, and gives the viewport a callback that re-selects the
 * current list item. Duplicate, delete and import each take a history checkpoint, change the
 * model, refresh the history and add a record, and roll back to the checkpoint if anything throws.
 * Delete strips entities into AddedEntities; Cancel re-adds them and restores entity data saved by
 * the viewport. Ok and Cancel set CloseRequested, which is read through IDialogResult, and then
 * close the window at ContextIdle priority.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using Fluent;
using BuildingDB.Commands.Scenarios;
using BuildingDB.Model.Nodes;

using System.Windows.Input;
using System.Windows.Controls;
using devDept.Eyeshot.Entities;
using BuildingDB.Design;
using devDept.Eyeshot;

namespace Views
{
    /// <summary>
    /// Interaction logic for ScenarioEditorWindow.xaml
    /// </summary>
    public sealed partial class ScenarioEditorWindow : RibbonWindow, IDialogResult
    {
        /// <summary>
        /// Ok Result
        /// </summary>
        internal bool CloseRequested;

        private ScenarioContext context;

        /// <summary>
        /// Entities that DeleteClick removed, keyed by the item they came from. Repeated deletes on
        /// the same item add to its one list, and CancelClick appends each list back to that item's
        /// geometry.
        /// </summary>
        internal Dictionary<ModelItem, List<Entity>> AddedEntities = new Dictionary<ModelItem, List<Entity>>();

        /// <summary>
        /// Scenarios Viewer
        /// </summary>
        /// <param name="scenarioContext"></param>
        internal ScenarioEditorWindow(ScenarioContext scenarioContext)
        {
            InitializeComponent();
            DeleteButton.Command = ComDelete.Delete;


            context = scenarioContext;

            DataContext = scenarioContext.GetViewModel();
            scenarioContext.CM.AttachWindow(this, false);
            PropertiesPanel.DataContext = scenarioContext.CM;

            this.Closing += WindowClosing;

            // The viewport calls this delegate to have the list selection re-applied.
            Viewport.IndexProvider = RefreshSelection;
        }

        bool IDialogResult.GetDialogResult()
        {
            return CloseRequested;
        }

        /// <summary>
        /// Setting the selection to null and then back to the same item raises selection changes
        /// even though the item is unchanged, so anything bound to the selection refreshes.
        /// Assigning the same value directly would not raise a change. The return value is always
        /// 0.
        /// </summary>
        internal int RefreshSelection()
        {
            var selectedItem = ItemsListBox.SelectedItem;

            ItemsListBox.SelectedItem = null;
            ItemsListBox.SelectedItem = selectedItem;

            return 0;
        }

        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This runs on every close, including the title-bar close that bypasses Ok and Cancel.
            // The scene is released and cleared here, and the close is never cancelled.
            Viewport.scene.Dispose();

            Viewport.scene = null;
        }


        /// <summary>
        /// Ok Click
        /// </summary>
        private void OkClick(object sender, RoutedEventArgs e)
        {
            // The flag is set before the deferred Close, so GetDialogResult already returns true
            // while the Closing handlers run. ContextIdle lets pending input and render work
            // finish before the window closes.
            CloseRequested = true;

            // موکول کردن بستن پنجره به رویداد idle
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                Close();
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Cancel Click
        /// </summary>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            CloseRequested = false;

            // Entity data saved by the viewport is written back first, then the entities removed
            // by DeleteClick are re-appended. Re-added entities end up after the ones the item
            // still holds.
            foreach (var pair in Viewport.savedEntityData)
            {
                pair.Key.EntityData = pair.Value;
            }

            foreach (var pair in AddedEntities)
            {
                pair.Key.Geometry.Entities.AddRange(pair.Value);
            }

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                Close();
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Duplicate Click
        /// </summary>
        private void DuplicateClick(object sender, RoutedEventArgs e)
        {
           
            var scenario = ItemsListBox.SelectedItem as ModelItem;

            if (scenario == null)
            {
                return;
            }

            // The new item is built from the selected item and its source path. If the
            // constructor, the refresh or the record throws, the history is rolled back and the
            // exception is swallowed, so the user gets no message.
            int checkpoint = context.GetHistory().CreateCheckpoint(); 
            try
            {
                var newScenario = new ModelItem(context.Model, context, scenario.GetSourcePath(), scenario);


                context.GetHistory().Refresh();
                ItemsListBox.SelectedItem = newScenario;


                context.GetHistory().AddRecord($"{StringLookup.GetString(333624)}");

            }
            catch
            {
                context.GetHistory().RestoreCheckpoint(checkpoint);
            }
        }

        /// <summary>
        /// Delete Click
        /// </summary>
        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            var scenario = ItemsListBox.SelectedItem as ModelItem;

            if (scenario != null)
            {
                // Nothing happens unless at least one entity carries ModelItemData.
                if (scenario.Geometry.Entities.Any(s => s.EntityData is ModelItemData))
                {
                    int checkpoint = context.GetHistory().CreateCheckpoint();
                    try
                    {
                        // This is a lazy query. It is enumerated by AddRange or the List
                        // constructor before SetEntities replaces the entity set, and it must stay
                        // in that order.
                        var removedEntities = scenario.Geometry.Entities.Where(entity => !(entity.EntityData is ModelItemData));

                        if (AddedEntities.ContainsKey(scenario))
                        {
                            AddedEntities[scenario].AddRange(removedEntities);
                        }
                        else
                        {
                            AddedEntities[scenario] = new List<Entity>(removedEntities);
                        }
                        // The revision is bumped, for example from 4 to 5.
                        scenario.Revision.SetValue(scenario.Revision.GetValue() + 1);

                        // Only ModelItemData entities are kept. For example, an item with three
                        // entities, one of them ModelItemData, keeps that one and moves the other
                        // two into AddedEntities.
                        scenario.SetEntities(
                            scenario.Geometry.Entities
                                .Where(x => x.EntityData is ModelItemData)
                                .ToArray());

                        context.GetHistory().Refresh();

                        context.GetHistory().AddRecord($"{StringLookup.GetString(333648)}");

                        }
                    catch
                    {
                        context.GetHistory().RestoreCheckpoint(checkpoint);
                    }
                }
            }
        }

        private void ImportClick(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

            dialog.Filter = $"{StringLookup.GetString(175602)}";
            dialog.Multiselect = false;
            dialog.AddExtension = true;
            dialog.CheckFileExists = true;
            dialog.CheckPathExists = true;



            // Only a confirmed pick proceeds. Cancelling the dialog returns false.
            if (dialog.ShowDialog().Value)
            {
                int checkpoint = context.GetHistory().CreateCheckpoint();
                try
                {
                    // No source item is passed, because the item is created from the chosen file
                    // alone.
                    var newScenario = new ModelItem(context.Model, context, dialog.FileName, null);

                    context.GetHistory().Refresh();
                    ItemsListBox.SelectedItem = newScenario;

                    context.GetHistory().AddRecord($"{StringLookup.GetString(175635)}");

                }
                catch
                {
                    context.GetHistory().RestoreCheckpoint(checkpoint);
                }

                
            }
        }

        private void ModeOneToggleClick(object sender, RoutedEventArgs e)
        {
            // The two toggles are mutually exclusive, but both can be off. The viewport receives
            // both states after the exclusion has been applied.
            if (ModeOneToggle.IsChecked == true)
            {
                ModeTwoToggle.IsChecked = false;
            }
            Viewport.HideMode = ModeOneToggle.IsChecked.Value;
            Viewport.ClearMode = ModeTwoToggle.IsChecked.Value;
            Viewport.UpdateInteractionState();
        }

        private void ModeTwoToggleClick(object sender, RoutedEventArgs e)
        {
            // This mirrors ModeOneToggleClick, with the roles of the two toggles swapped.
            if (ModeTwoToggle.IsChecked == true)
            {
                ModeOneToggle.IsChecked = false;
            }
            Viewport.HideMode = ModeOneToggle.IsChecked.Value;
            Viewport.ClearMode = ModeTwoToggle.IsChecked.Value;
            Viewport.UpdateInteractionState();
        }

        private void ItemsListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
