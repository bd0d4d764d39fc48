/*
 * Edits the stories of a DialogContext in a ribbon window. Its buttons run ComStory commands, and
 * a grid selection drives a side properties panel. With no rows selected, the panel is empty. With
 * one row, the panel binds to that row. With several rows, it binds to a MultiSelectionContext
 * built from them, which is reset when the selection changes again and when the window closes.
 * Column toggles show or hide grid columns by matching each column's ItemKey tag against three key
 * groups. OK and Cancel set isAccepted, which callers read through Dialogs.AUDD.IsAccepted.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BuildingDB.Commands.Scenarios;
using Fluent;

namespace App.Scenarios
{
	public sealed partial class StoriesWindow : RibbonWindow, Dialogs.AUDD
	{
		internal bool isAccepted;

		private readonly DialogContext context;

		/// <summary>
		/// Used only to supply the owner id for the help window.
		/// </summary>
		private readonly ItemDetails windowItem = new ItemDetails(new ItemKey(8, StringTable.Get(-1281021972)), StringTable.Get(-1281022077), StringTable.Get(-1281022064), string.Empty, null);

		private MultiSelectionContext multiSelection;

		internal StoriesWindow(DialogContext model)
		{
			InitializeComponent();
			addStoryAboveNewButton.Command = ComStory.AddStoryAboveNewTip;
			addStoryBelowNewButton.Command = ComStory.AddStoryBelowNewTip;
			addStoryAboveButton.Command = ComStory.AddStoryAbove;
			addStoryBelowButton.Command = ComStory.AddStoryBelow;
			moveStoriesUpButton.Command = ComStory.MoveStoriesUp;
			moveStoriesDownButton.Command = ComStory.MoveStoriesDown;
			deleteStoriesButton.Command = ComStory.DeleteStories;
			context = model;
			DataContext = model;
			// CM is attached to this window and also backs the context properties panel.
			model.CM.Attach(this, false);
			contextProperties.DataContext = model.CM;
			// Resetting on close releases the multi-selection even when the grid selection never
			// changes again.
			Closing += delegate(object sender, System.ComponentModel.CancelEventArgs args)
			{
				if (multiSelection != null)
				{
					((Dialogs.IResettable)multiSelection).Reset();
				}
			};
			selectionProperties.DataContext = null;
			// Binds the numeric box to a model property named by the string table. The box is
			// enabled only if UIValue__ZBase is writable.
			baseLevelBox.SetBinding(App.Views.NumericInput.DoubleForUIProperty, new Binding(StringTable.Get(-1281022046))
			{
				Source = model
			});
			baseLevelBox.IsEnabled = !model.UIValue__ZBase.IsReadOnly;
		}

		bool Dialogs.AUDD.IsAccepted()
		{
			return isAccepted;
		}

		private void OkButton_Click(object sender, RoutedEventArgs args)
		{
			isAccepted = true;
			Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs args)
		{
			isAccepted = false;
			Close();
		}

		private void HelpButton_Click(object sender, RoutedEventArgs args)
		{
			RibbonContextMenu.ShowHelpWindow(new string[] { windowItem.GetOwner().GetId().ToString(), StringTable.Get(-1281022077) });
		}

		private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs args)
		{
			// The previous multi-selection is reset before the panel is rebound, so the old
			// context does not linger.
			if (multiSelection != null)
			{
				((Dialogs.IResettable)multiSelection).Reset();
			}
			if (storiesGrid.SelectedItems.Count == 0)
			{
				selectionProperties.DataContext = null;
			}
			else if (storiesGrid.SelectedItems.Count == 1)
			{
				selectionProperties.DataContext = storiesGrid.SelectedItem;
			}
			else if (storiesGrid.SelectedItems.Count > 1)
			{
				// Every selected row must implement IPropertyEntryList, or the cast throws.
				multiSelection = new MultiSelectionContext(storiesGrid.SelectedItems.Cast<Dialogs.IPropertyEntryList>().ToArray());
				selectionProperties.DataContext = multiSelection;
			}
		}

		private void ColumnsToggle_Click(object sender, RoutedEventArgs args)
		{
			// An indeterminate toggle (null) counts as unchecked.
			bool showFixed = fixedColumnsToggle.IsChecked ?? false, showFirstGroup = firstGroupColumnsToggle.IsChecked ?? false, showSecondGroup = secondGroupColumnsToggle.IsChecked ?? false;
			var fixedKeys = new[]
			{
				CalcerKeys2.tagType.GetResourceKey(), StoryInfo.TagKey.GetResourceKey()
			};
			// These Select queries are deferred, so each Contains call below enumerates the
			// templates again.
			var firstGroupKeys = context.GetPrimaryKey().GetStoryTemplates().Select(t => t.GetTemplate().GetResourceKey());
			var secondGroupKeys = context.GetPrimaryKey().GetMaterialTemplates().Select(t => t.GetTemplate().GetResourceKey());
			foreach (DataGridColumn column in storiesGrid.MainGrid.Columns)
			{
				// Untagged columns, and tagged columns whose key is in none of the three groups,
				// keep their current visibility.
				if (column is TaggedGridColumn)
				{
					var key = (ItemKey)((TaggedGridColumn)column).Tag;
					// Groups are tested in order, so a key found in several groups follows only
					// the first matching toggle.
					if (fixedKeys.Contains(key))
					{
						if (showFixed)
						{
							column.Visibility = Visibility.Visible;
						}
						else
						{
							column.Visibility = Visibility.Collapsed;
						}
					}
					else if (firstGroupKeys.Contains(key))
					{
						if (showFirstGroup)
						{
							column.Visibility = Visibility.Visible;
						}
						else
						{
							column.Visibility = Visibility.Collapsed;
						}
					}
					else if (secondGroupKeys.Contains(key))
					{
						if (showSecondGroup)
						{
							column.Visibility = Visibility.Visible;
						}
						else
						{
							column.Visibility = Visibility.Collapsed;
						}
					}
				}
			}
		}
	}
}
