/*
 * Shows a ribbon dialog whose data grid drives a details panel. With no row selected the panel is
 * empty, one row binds that row directly, and several rows are wrapped together in a
 * MultiSelection. The OK and Cancel buttons record whether the dialog was accepted before closing,
 * and IsAccepted reports that flag after the window shuts.
 */
using Views;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using Fluent;
using Dialogs;
using PrilaFens;
using PrilaFens.UI;
using BuildingDB;
using BuildingDB.Commands.Scenarios;

namespace Views
{
    public sealed partial class ScenarioWindow2 : RibbonWindow, AUDD
    {
        /// <summary>
        /// Whether the user has confirmed and closed the dialog.
        /// </summary>
        internal bool closeRequested;
        private AnnotationToolCommand parentContext;
        /// <summary>
        /// The current properties being viewed
        /// </summary>
        private MultiSelection multiSelection;

        /// <param name="parent"> The parent of the window. </param>
        internal ScenarioWindow2(AnnotationToolCommand parent) {
            InitializeComponent();
            oneStepButton.Command = ComOneStep.OneStep;
            deleteButton.Command = ComDelete.Delete;
            parentContext = parent;
            DataContext = parent;
            parent.CM.Attach(this, false);
            viewModelPanel.DataContext = parent.CM;
            DataContextChanged += OnDataContextChanged;
            Closing += OnClosing;
            // A local null overrides the DataContext the panel would otherwise inherit from the
            // window (the parent command), so the details panel stays empty until a row is
            // selected.
            detailsPanel.DataContext = null;
        }

        /// <summary>
        /// False unless OK was clicked, since closing from the title bar leaves the field at its
        /// default.
        /// </summary>
        bool AUDD.IsAccepted() {
            return closeRequested;
        }

        /// <summary>
        /// Resets the last multi-row selection when the window closes; if none was ever built the
        /// field is null and the ?. skips the call.
        /// </summary>
        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e) {
            ((IResettable)multiSelection)?.Reset();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
        }

        private void OnOkClick (object sender, RoutedEventArgs e)
        {
            closeRequested = true;
            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            closeRequested = false;
            Close();
        }

        /// <summary>
        /// Resets the previous MultiSelection first, then chooses the panel context by row count: 0
        /// clears it, 1 binds the selected row itself, and three selected rows, for example, are
        /// bound through one new MultiSelection over all three.
        /// </summary>
        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ((IResettable)multiSelection)?.Reset();
            if (dataGrid.SelectedItems.Count == 0) {
                detailsPanel.DataContext = null;
                return;
            }
            if (dataGrid.SelectedItems.Count == 1) {
                detailsPanel.DataContext = dataGrid.SelectedItem;
                return;
            }
            if (dataGrid.SelectedItems.Count > 1) {
                // Every selected row must be a IPropertyEntryList, or Cast throws when ToArray enumerates.
                multiSelection = new MultiSelection(dataGrid.SelectedItems.Cast<IPropertyEntryList>().ToArray());
                detailsPanel.DataContext = multiSelection;
                return;
            }
        }
    }
}
