/*
 * A ribbon dialog for editing the drawings listed in itemList, each one a DrawingViewModel. Add,
 * remove and open run as history transactions on bld: they record the applied step count, then
 * commit and add a stop point, or truncate back to the recorded count if an exception occurs.
 * Removed entities are kept in entitiesByItem, and viewOptions keeps the original EntityData, so
 * Cancel can restore both. Apply only sets hasChanges. Both buttons close the window later through
 * the dispatcher.
 */
using System;
using BuildingDB;
using Fluent;
using System.Windows;
using BuildingDB.Buildings;
using System.Windows.Input;
using devDept.Geometry;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using BuildingDB.Commands.Scenarios;

namespace App.Scenarios
{
    /// <summary>
    /// Interaction logic for UC_HelpLineDraw.xaml
    /// </summary>
    public sealed partial class DrawingEditorWindow : RibbonWindow, IF.AUDD
    {
        /// <summary>
        /// Reported through the IF.AUDD member; set true only by Apply and false by Cancel.
        /// </summary>
        internal bool hasChanges;

        private DialogContext bld;

        /// <summary>
        /// Entities that RemoveRLogic takes out of each item, stored so Cancel can add them back.
        /// Removing from the same item again appends to its list.
        /// </summary>
        internal Dictionary<DrawingViewModel, List<devDept.Eyeshot.Entities.Entity>> entitiesByItem = new Dictionary<DrawingViewModel, List<devDept.Eyeshot.Entities.Entity>>();

        internal DrawingEditorWindow(DialogContext bld)
        {
            InitializeComponent();

            deleteButton.Command = ComDelete.Delete;

            this.bld = bld;
            this.DataContext = bld.xcm();

            bld.CM.__n134e3e67a87536d7307583d8(this, false);
            propertiesPanel.DataContext = bld.CM;
            // Disposes the scene when the window closes and clears the reference.
            this.Closing += (x, p) =>
            {
                viewOptions.Scene.Dispose();
                viewOptions.Scene = null;
            };

            viewOptions.ResetCallback = ReselectItem;
        }

        bool IF.AUDD.__n7263281f8624da4e77d3f287()
        {
            return hasChanges;
        }

        /// <summary>
        /// Clearing SelectedItem and setting it back forces a selection change even when the item
        /// is the same. It always returns 0.
        /// </summary>
        internal int ReselectItem()
        {
            object item = itemList.SelectedItem; itemList.SelectedItem = null; itemList.SelectedItem = item;
            return 0;
        }

        private void ApplyClick(object e, RoutedEventArgs p)
        {
            hasChanges = true;

            // Close is deferred to ContextIdle so it runs after the current click has been
            // handled.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Close();

            }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
        }

        private void CancelClick(object e, RoutedEventArgs p)
        {
            hasChanges = false;

            // Puts back the original EntityData first, then adds back every entity that was
            // removed.
            foreach (var entry in viewOptions.originalEntityData)
                entry.Key.EntityData = entry.Value;

            foreach (var entry in entitiesByItem)
                entry.Key.dje_zUY9NZHYT_ejd.Entities.AddRange(entry.Value);

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Close();

            }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
        }

        /// <summary>
        /// Creates a new DrawingViewModel from the selected item's zvx() value, with the item
        /// itself as the last argument, then selects it. If anything throws, the history is
        /// truncated to the step count recorded beforehand.
        /// </summary>
        private void AddRLogic(object e, RoutedEventArgs p)
        {
            var lvlItem = itemList.SelectedItem as DrawingViewModel;
            if (lvlItem != null)
            {
                int lastcashindex = this.bld.GetHistory().GetAppliedStepCount();
                try
                {
                    var cash = new DrawingViewModel(bld.dje_zCRFQ2N3AG9X8BP2CH5NJ4_ejd, this.bld, lvlItem.zvx(), lvlItem);
                    
                    this.bld.GetHistory().Commit();
                    itemList.SelectedItem = cash;
                    this.bld.GetHistory().AddStopPoint(StringTable.chi(-1281008308));
                }
                catch
                {
                    this.bld.GetHistory().TruncateAndMoveTo(lastcashindex);
                }


            }

        }
        private void RemoveRLogic(object e, RoutedEventArgs p)
        {
            DrawingViewModel cashblhl = itemList.SelectedItem as DrawingViewModel;
            if (cashblhl != null)
            {
                // Acts only when at least one entity carries EntityTag data; otherwise the click
                // does nothing.
                if (cashblhl.dje_zUY9NZHYT_ejd.Entities.Any(by => by.EntityData is EntityTag))
                {
                    int lastcashindex = bld.GetHistory().GetAppliedStepCount();
                    try
                    {
                        // This query is deferred and runs in the next two lines, before zwm
                        // changes the collection, so it captures the untagged entities as they
                        // were.
                        IEnumerable<devDept.Eyeshot.Entities.Entity> lvls = (from ent in cashblhl.dje_zUY9NZHYT_ejd.Entities where !(ent.EntityData is EntityTag) select ent);
                        if (entitiesByItem.ContainsKey(cashblhl)) entitiesByItem[cashblhl].AddRange(lvls);
                        else entitiesByItem[cashblhl] = new List<devDept.Eyeshot.Entities.Entity>(lvls);
                        // Increments the value read by agia, writing it back through agib, and
                        // then passes only the tagged entities to zwm.
                        cashblhl.dje_zUQ93DS47_ejd.agib(cashblhl.dje_zUQ93DS47_ejd.agia() + 1);
                        cashblhl.zwm(
                            (from ent in cashblhl.dje_zUY9NZHYT_ejd.Entities where ent.EntityData is EntityTag select ent).ToArray());
                        bld.GetHistory().Commit();
                        bld.GetHistory().AddStopPoint(StringTable.chi(-1281008296));
                    }
                    catch
                    {
                        bld.GetHistory().TruncateAndMoveTo(lastcashindex);
                    }
                }
            }
        }

        private void OpenClick(object e, RoutedEventArgs p)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = StringTable.chi(-1281008280);
            dlg.Multiselect = false;
            dlg.AddExtension = true;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            // Continues only on a true result; a cancelled dialog leaves everything unchanged.
            bool result = dlg.ShowDialog().Value;
            if (result == true)
            {
                int lastcashindex = this.bld.GetHistory().GetAppliedStepCount();
                try
                {
                    // A file-based item is created with null as the last argument, unlike
                    // AddRLogic, which passes the selected item.
                    var cash = new DrawingViewModel(bld.dje_zCRFQ2N3AG9X8BP2CH5NJ4_ejd, bld, dlg.FileName, null);
                    this.bld.GetHistory().Commit();
                    itemList.SelectedItem = cash;
                    this.bld.GetHistory().AddStopPoint(StringTable.chi(-1281008267));
                }
                catch
                {
                    this.bld.GetHistory().TruncateAndMoveTo(lastcashindex);
                }
            }
        }

        /// <summary>
        /// Checking the edges toggle unchecks the faces toggle, so at most one is on. Both states
        /// are then copied to viewOptions and the selection state is refreshed.
        /// </summary>
        private void ucpHLDlvls_Click(object e, RoutedEventArgs p)
        {
            bool tb = edgesToggle.IsChecked == true;
            if (tb) facesToggle.IsChecked = false;
            viewOptions.TagSelectionEnabled = edgesToggle.IsChecked == true; viewOptions.ClearSelectionEnabled = facesToggle.IsChecked == true; viewOptions.RefreshSelectionState();
        }
        /// <summary>
        /// Mirrors the handler above: checking the faces toggle unchecks the edges toggle.
        /// </summary>
        private void ucpLvlTable_Click(object e, RoutedEventArgs p)
        {
            bool tb = facesToggle.IsChecked == true;
            if (tb) edgesToggle.IsChecked = false;
            viewOptions.TagSelectionEnabled = edgesToggle.IsChecked == true; viewOptions.ClearSelectionEnabled = facesToggle.IsChecked == true; viewOptions.RefreshSelectionState();
        }

        private void lstLvlProds_SelectionChanged(object e, SelectionChangedEventArgs p)
        {
        }
    }



}
