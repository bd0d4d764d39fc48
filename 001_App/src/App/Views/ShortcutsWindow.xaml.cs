/*
 * Lists the keyboard shortcuts passed in as a Guid-keyed dictionary and lets the user edit or
 * delete them. The constructor turns each dictionary entry into a ShortcutEntry shown in
 * ShortcutsGrid, taking the title and description from the matching command in
 * LanguageResolver.PendingCallbacks. Deleting removes entries from both the grid's collection and
 * the dictionary, which is the caller's own instance, so the caller sees the removals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Fluent;

namespace App.Views
{
	public sealed partial class ShortcutsWindow : RibbonWindow
	{
		private Dictionary<Guid, (Key, ModifierKeys, string)> _shortcuts;

		private ObservableCollection<ShortcutEntry> _entries = new ObservableCollection<ShortcutEntry>();

		internal ShortcutsWindow(Dictionary<Guid, (Key, ModifierKeys, string)> shortcuts)
		{
			_shortcuts = shortcuts;
			InitializeComponent();
			foreach (KeyValuePair<Guid, (Key, ModifierKeys, string)> entry in shortcuts)
			{
				// Shortcuts whose id matches no pending callback, or whose callback has no current
				// info, are skipped and never shown.
				ElementRef command = LanguageResolver.PendingCallbacks.Where((ElementRef f) => f.UniqueID().GetId() == entry.Key).FirstOrDefault();
				if (command != null && command.GetCurrentInfo() != null)
				{
					_entries.Add(new ShortcutEntry(entry.Key.ToString(), command.GetCurrentInfo().Title, command.GetCurrentInfo().Description, entry.Value.Item3));
				}
			}
			ShortcutsGrid.ItemsSource = _entries;
		}

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void OnEditClick(object sender, RoutedEventArgs e)
		{
			if (ShortcutsGrid.SelectedItem is ShortcutEntry selectedEntry)
			{
				// The entry's ID holds the Guid's ToString text, so new Guid parses it back into
				// the dictionary key.
				ShortcutEditorWindow editor = new ShortcutEditorWindow(selectedEntry.ShortKey, new Guid(selectedEntry.ID));
				editor.Owner = Window.GetWindow(this);
				editor.ShowDialog();
				if (editor.Confirmed)
				{
					// Confirming an empty shortcut removes the row from the displayed list.
					if (editor.ShortcutDisplay.Text == string.Empty)
					{
						_entries.Remove(selectedEntry);
					}
					else
					{
						selectedEntry.ShortKey = editor.ShortcutDisplay.Text;
						(System.Windows.Data.CollectionViewSource.GetDefaultView(ShortcutsGrid.ItemsSource) as System.Windows.Data.CollectionView).Refresh();
					}
				}
			}
		}

		private void OnDeleteClick(object sender, RoutedEventArgs e)
		{
			List<ShortcutEntry> list = new List<ShortcutEntry>();
			// The selection is copied first because removing from _entries changes SelectedItems,
			// which must not change while it is being enumerated.
			foreach (ShortcutEntry item in ShortcutsGrid.SelectedItems)
			{
				list.Add(item);
			}
			foreach (ShortcutEntry item2 in list)
			{
				_shortcuts.Remove(new Guid(item2.ID));
				_entries.Remove(item2);
			}
		}
	}
}
