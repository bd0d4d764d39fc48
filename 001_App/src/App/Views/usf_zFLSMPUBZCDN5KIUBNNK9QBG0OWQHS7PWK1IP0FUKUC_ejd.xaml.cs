/*
 * A ribbon dialog lists an AnnotationToolCommand's users in a grid. A details panel is bound to
 * the command's CommandSet, and a selection panel shows the picked row, or a combined wrapper when
 * several rows are picked. OK and Cancel set the confirmation flag that IsAccepted reports, and
 * the wrapper is reset on each selection change and when the window closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using Fluent;
using Dialogs;




using PrilaFens.UI;
using BuildingDB.Commands.Scenarios;




namespace App.Views
{
    public sealed partial class ItemListWindow : RibbonWindow, AUDD
	{

		/// <summary>
		/// False unless OK was clicked; closing by any other route leaves it false.
		/// </summary>
		internal bool isConfirmed;

		private AnnotationToolCommand command;

		/// <summary>
		/// The wrapper from the last multi-row selection; it is reset, but not cleared, on later
		/// selection changes and on close.
		/// </summary>
		private PropertyItemCollection multiSelection;

		bool AUDD.IsAccepted()
		{
			return isConfirmed;
		}

		private void OnClosing(object sender, CancelEventArgs e)
		{
			if (multiSelection != null)
			{
				((IResettable)multiSelection).Reset();
			}
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			isConfirmed = true;
			Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			isConfirmed = false;
			Close();
		}

		/// <summary>
		/// The window registers itself with the command's CommandSet, and the selection panel
		/// starts empty until a row is picked.
		/// </summary>
		internal ItemListWindow(AnnotationToolCommand b)
		{
			InitializeComponent();
			oneStepButton.Command = ComOneStep.OneStep;
			deleteButton.Command = ComDelete.Delete;
			command = b;
			base.DataContext = b;
			itemsGrid.ItemsSource = b.UIListUsers;
			b.CommandSet.Register(this, false);
			detailsPanel.DataContext = b.CommandSet;
			DataContextChanged += OnDataContextChanged;
			Closing += OnClosing;
			selectionPanel.DataContext = null;
		}

		/// <summary>
		/// No rows clears the panel, and one row binds it directly; for example, three rows are
		/// wrapped as a three-item array.
		/// </summary>
		private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (multiSelection != null)
			{
				((IResettable)multiSelection).Reset();
			}
			if (itemsGrid.SelectedItems.Count == 0)
			{
				selectionPanel.DataContext = null;
				return;
			}
			if (itemsGrid.SelectedItems.Count == 1)
			{
				selectionPanel.DataContext = itemsGrid.SelectedItem;
				return;
			}
			// Two or more selected rows are wrapped together so the panel edits them all at once;
			// every selected row must be a IPropertyEntryList or the cast throws.
			if (itemsGrid.SelectedItems.Count > 1)
			{
				multiSelection = new PropertyItemCollection(Enumerable.Cast<IPropertyEntryList>(itemsGrid.SelectedItems).ToArray());
				selectionPanel.DataContext = multiSelection;
			}
		}
	}

}
