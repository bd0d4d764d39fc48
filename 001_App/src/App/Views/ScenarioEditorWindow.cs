/*
 * Runs a dialog that edits the building's element checks in a sorted grid, with delete, duplicate
 * and one-step buttons bound to shared scenario commands. The grid selection drives the details
 * panel: none clears it, one row shows that row, and several rows are wrapped in a MultiSelection.
 * The current MultiSelection is reset whenever the selection changes and when the window closes.
 * OK and Cancel only set DialogAccepted and close.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Fluent;

namespace App.Views
{
	public sealed partial class ScenarioEditorWindow : RibbonWindow, Dialogs.AUDD
	{
		/// <summary>
		/// Reported through AUDD.IsAccepted; false unless OK was pressed.
		/// </summary>
		internal bool DialogAccepted;

		private AnnotationToolCommand owner;

		/// <summary>
		/// Combined view of the last multi-row selection; Reset runs on it before the panel moves
		/// on and again on close.
		/// </summary>
		private MultiSelection multiSelection;

		internal ScenarioEditorWindow(AnnotationToolCommand b)
		{
			this.InitializeComponent();
			this.OneStepButton.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
			this.DeleteButton.Command = BuildingDB.Commands.Scenarios.ComDelete.Delete;
			this.DuplicateButton.Command = BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate;
			this.owner = b;
			base.DataContext = b;
			// The grid lists the building's cases, kept in step with them as the buttons add and remove cases.
			this.ScenarioGrid.ItemsSource = new SortedObservableList<CheckTarget>(b.ElementChecks, true, string.Empty, null, false, false, ViewMode.List, null);
			b.CommandSet.Attach(this, false);
			this.PropertiesPanel.DataContext = b.CommandSet;
			this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.OnDataContextChanged);
			this.Closing += new CancelEventHandler(this.OnClosing);
			// The details panel stays empty until a row is selected.
			this.DetailsPanel.DataContext = null;
		}

		bool Dialogs.AUDD.IsAccepted()
		{
			return this.DialogAccepted;
		}

		private void OnClosing(object b, CancelEventArgs e)
		{
			if (this.multiSelection != null)
			{
				((Dialogs.IResettable)this.multiSelection).Reset();
			}
		}

		private void OnDataContextChanged(object b, DependencyPropertyChangedEventArgs e)
		{
		}

		private void OkButton_Click(object b, RoutedEventArgs e)
		{
			this.DialogAccepted = true;
			base.Close();
		}

		private void CancelButton_Click(object b, RoutedEventArgs e)
		{
			this.DialogAccepted = false;
			base.Close();
		}

		private void DataGrid1_SelectionChanged(object b, SelectionChangedEventArgs e)
		{
			// Resets the previous combined selection whatever the new count is. Example: three
			// rows selected, then one: the three-row MultiSelection is reset and the panel shows
			// the single row.
			if (this.multiSelection != null)
			{
				((Dialogs.IResettable)this.multiSelection).Reset();
			}
			if (this.ScenarioGrid.SelectedItems.Count == 0)
			{
				this.DetailsPanel.DataContext = null;
				return;
			}
			if (this.ScenarioGrid.SelectedItems.Count == 1)
			{
				this.DetailsPanel.DataContext = this.ScenarioGrid.SelectedItem;
				return;
			}
			if (this.ScenarioGrid.SelectedItems.Count > 1)
			{
				// Every selected row must implement IPropertyEntryList, otherwise Cast throws.
				this.multiSelection = new MultiSelection((from dj in this.ScenarioGrid.SelectedItems.Cast<Dialogs.IPropertyEntryList>()
				select dj).ToArray<Dialogs.IPropertyEntryList>());
				this.DetailsPanel.DataContext = this.multiSelection;
			}
		}
	}
}
