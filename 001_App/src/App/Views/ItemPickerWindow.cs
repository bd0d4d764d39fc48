/*
 * A modal picker lets the user choose, create or delete filter contexts for one edited item at an
 * assignment site. The constructor records the command history's count, takes the site's presenter
 * or a filter built from the value type, enables the add buttons and fills the list. It then
 * preselects the host's context for the item when that object is among the command's child
 * contexts or the principal's groups. Each add handler creates a FilterContext, commits history
 * and rebuilds the list, and the rebuild selects a single newly appeared entry. Cancel rolls
 * history back to the opening count, while OK keeps the changes and sets IsConfirmed.
 */
namespace App.Views
{
	using static PrilaFens.WinMain;
	using Dialogs;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;

	public sealed partial class ItemPickerWindow : Window
	{
		/// <summary>
		/// Whether the window was closed with OK.
		/// </summary>
		internal bool IsConfirmed;

		private AnnotationToolCommand command;

		private ICalcerHost host;

		private EditableItem item;

		private Dialogs.IPropertyValueItem site;

		private IItemFilter filter;

		/// <summary>
		/// Set only when the host is a CalcerKeys2; while null, the child add button stays disabled
		/// and the list skips the principal's groups.
		/// </summary>
		private CalcerKeys2 principal;

		/// <summary>
		/// Set together with principal and passed as the key of child contexts.
		/// </summary>
		private EditableItem venue;

		/// <summary>
		/// List source.
		/// </summary>
		private ObservableCollection<FilterContext> listSource;

		/// <summary>
		/// History count polled at the time of opening this dialog.
		/// </summary>
		private int initialHistoryCount;

		/// <summary>
		/// Snapshot of the list after the last rebuild, used to find newly appeared entries; it
		/// starts empty, so a first fill with exactly one entry selects it.
		/// </summary>
		internal List<object> previousItems = new List<object>();

		internal ItemPickerWindow(AnnotationToolCommand owner, ICalcerHost calcerHost, EditableItem editedItem, Dialogs.IPropertyValueItem assignmentSite)
		{
			InitializeComponent();
			command = owner;
			host = calcerHost;
			item = editedItem;
			site = assignmentSite;
			// Taken before anything is created so that Cancel can undo every entry committed while
			// the dialog is open.
			initialHistoryCount = owner.GetHistory().GetCount();
			owner.CommandSet.Register(this, false);
			// CreateFilter returns null for value types it does not handle, which leaves the add
			// handlers relying on TypedValueNode items.
			filter = assignmentSite.GetPresenter() ?? CreateFilter(assignmentSite.GetValueType());
			principal = null;
			if (calcerHost is CalcerKeys2 keys)
			{
				principal = keys.GetPrincipal();
				venue = keys.GetVenue();
			}
			// Each add button needs a filter or a TypedValueNode item, because the handlers return
			// without creating anything otherwise.
			addButton.IsEnabled = assignmentSite.IsVisible() && (filter != null || editedItem is TypedValueNode);
			addAlternateButton.IsEnabled = assignmentSite.IsSelected() && (filter != null || editedItem is TypedValueNode);
			addChildButton.IsEnabled = principal != null && principal.CanAddChildren() && (filter != null || editedItem is TypedValueNode);
			// Must follow the assignment of principal, which RefreshList reads to include the
			// principal's groups.
			RefreshList();
			FilterContext current = calcerHost.CreateCalcerRef(editedItem);
			List<FilterContext> list = new List<FilterContext>(owner.GetChildContexts());
			if (principal != null)
			{
				list.AddRange(principal.GetGroups());
			}
			foreach (FilterContext context in list)
			{
				// The cast makes this a reference comparison, so only the very same object
				// returned by the host is preselected.
				if ((object)current == context)
				{
					// This runs after RefreshList, so it replaces any entry that RefreshList
					// selected as the only new one.
					itemList.SelectedItem = context;
					break;
				}
			}
		}

		internal FilterContext GetSelectedItem()
		{
			return itemList.SelectedItem as FilterContext;
		}

		/// <summary>
		/// Sources are added in a fixed order: visible contexts, selected contexts, then the
		/// principal's groups, each filtered by its Match method. The binding is made once with the
		/// collection itself as source, and later calls clear and refill that same collection.
		/// </summary>
		private void RefreshList()
		{
			if (listSource == null)
			{
				listSource = new ObservableCollection<FilterContext>();
				itemList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(string.Empty)
				{
					Source = listSource
				});
			}
			else
			{
				listSource.Clear();
			}
			if (site.IsVisible())
			{
				foreach (FilterContext context in command.GetVisibleContexts().Where(MatchesVisible))
				{
					listSource.Add(context);
				}
			}
			if (site.IsSelected())
			{
				foreach (FilterContext context2 in command.GetSelectedContexts().Where(MatchesSelected))
				{
					listSource.Add(context2);
				}
			}
			if (principal != null)
			{
				foreach (FilterContext context3 in principal.GetGroups().Where(MatchesPrincipal))
				{
					listSource.Add(context3);
				}
			}
			// Example: previous {A, B} and new {A, B, C} give one added entry, C, which is
			// selected; two new entries or removals alone leave the selection unchanged.
			IEnumerable<object> added = listSource.Except<object>(previousItems);
			if (added.Count() == 1)
			{
				itemList.SelectedItem = added.First();
			}
			previousItems = new List<object>(listSource.Cast<object>());
		}

		private void ItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// OK is refused only when both the selection and the item's dependency are among the
			// principal's groups; with no principal or no dependency any selection enables it.
			if (itemList.SelectedItem != null && (principal == null || item.GetDependency() == null || !principal.GetGroups().Contains(itemList.SelectedItem) || !principal.GetGroups().Contains(item.GetDependency())))
			{
				okButton.IsEnabled = true;
			}
			else
			{
				okButton.IsEnabled = false;
			}
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			// Reverts only when the history has grown since opening, undoing the adds committed in
			// this dialog.
			if (initialHistoryCount < command.GetHistory().GetCount())
			{
				command.GetHistory().RevertTo(initialHistoryCount);
			}
			IsConfirmed = false;
			Close();
		}

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			IsConfirmed = true;
			Close();
		}

		private void AddButton_Click(object sender, RoutedEventArgs e)
		{
			// The host's current value for the item is preferred, falling back to the item's
			// default.
			if (!site.GetHost().TryGetValue2(item, out var value))
			{
				value = item.DefaultValue;
			}
			if (item is TypedValueNode typedNode)
			{
				// For a TypedValueNode the inner item supplies the value type, the value is
				// converted to double through dynamic dispatch, and a CastQueryBuilder takes the
				// place of the dialog's filter.
				new FilterContext((EntityContainer)command.GetContainer(), (CalcerKeys2)command, AnnotationToolCommand.MakeUniqueName(command.GetChildContexts(), StringDecoder.GetString(994818921), 1, true, true, string.Empty), StringDecoder.GetString(994818932), typedNode.GetInnerItem(), (object)(double)(dynamic)value, (IItemFilter)new AnnotationToolCommand.CastQueryBuilder(command), AnnotationToolCommand.OwnerKey, new EditableItem[0], StringDecoder.GetString(994818859), false, false);
			}
			else
			{
				// Without a filter nothing is created, committed or refreshed.
				if (filter == null)
				{
					return;
				}
				new FilterContext(command.GetContainer(), command, AnnotationToolCommand.MakeUniqueName(command.GetChildContexts(), StringDecoder.GetString(994818921), 1, true, true, string.Empty), StringDecoder.GetString(994818932), item.GetValueType(), (dynamic)value, filter, AnnotationToolCommand.OwnerKey, new EditableItem[0], StringDecoder.GetString(994818859), false, false);
			}
			// The contexts are made in the containers the lists read (GetVisibleContexts and
			// GetSelectedContexts are the GetFilters of the command and of its frame scope, and
			// GetFilters is the container's content), as BuildScene makes the frame scope's group.
			// Committing before RefreshList means the new context is already in the model when the
			// list is rebuilt, so it becomes the single added entry and gets selected.
			command.GetHistory().Commit();
			Building.GetHistory().Refresh(StringDecoder.GetString(994818872));
			RefreshList();
		}

		private void AddAlternateButton_Click(object sender, RoutedEventArgs e)
		{
			if (!site.GetHost().TryGetValue2(item, out var value))
			{
				value = item.DefaultValue;
			}
			// When neither the host nor the default gives a value, an unlocked site supplies its
			// own Value.
			if ((dynamic)value == null && !site.IsLocked())
			{
				value = site.Value;
			}
			if (item is TypedValueNode typedNode)
			{
				// Created on the primary key's store with the Section key, unlike the plain add, which
				// uses the command and OwnerKey.
				new FilterContext((EntityContainer)command.GetPrimaryKey().GetContainer(), (CalcerKeys2)command.GetPrimaryKey(), AnnotationToolCommand.MakeUniqueName(command.GetChildContexts(), StringDecoder.GetString(994819012), 1, true, true, string.Empty), StringDecoder.GetString(994819030), typedNode.GetInnerItem(), (object)(double)(dynamic)value, (IItemFilter)new AnnotationToolCommand.CastQueryBuilder(command), AnnotationToolCommand.Section, new EditableItem[0], StringDecoder.GetString(994818957), true, false);
			}
			else
			{
				if (filter == null)
				{
					return;
				}
				new FilterContext(command.GetPrimaryKey().GetContainer(), command.GetPrimaryKey(), AnnotationToolCommand.MakeUniqueName(command.GetChildContexts(), StringDecoder.GetString(994819012), 1, true, true, string.Empty), StringDecoder.GetString(994819030), item.GetValueType(), (dynamic)value, filter, AnnotationToolCommand.Section, new EditableItem[0], StringDecoder.GetString(994818957), true, false);
			}
			command.GetHistory().Commit();
			Building.GetHistory().Refresh(StringDecoder.GetString(994818872));
			RefreshList();
		}

		private void AddChildButton_Click(object sender, RoutedEventArgs e)
		{
			// Reached only through an enabled button, which required a non-null principal.
			if (!site.GetHost().TryGetValue2(item, out var value))
			{
				value = item.DefaultValue;
			}
			if (item is TypedValueNode typedNode)
			{
				// Child contexts go into the principal's group container under the venue key,
				// named uniquely among its groups, and the last two arguments copy the site's
				// IsVisible and IsSelected.
				new FilterContext((EntityContainer)principal.GetGroupContainer(), principal, AnnotationToolCommand.MakeUniqueName(principal.GetGroups(), StringDecoder.GetString(994818945), 1, true, true, string.Empty), StringDecoder.GetString(994818962), typedNode.GetInnerItem(), (object)(double)(dynamic)value, (IItemFilter)new AnnotationToolCommand.CastQueryBuilder(command), venue, new EditableItem[0], StringDecoder.GetString(994818635), site.IsVisible(), site.IsSelected());
			}
			else
			{
				if (filter == null)
				{
					return;
				}
				new FilterContext(principal.GetGroupContainer(), principal, AnnotationToolCommand.MakeUniqueName(principal.GetGroups(), StringDecoder.GetString(994818945), 1, true, true, string.Empty), StringDecoder.GetString(994818962), item.GetValueType(), (dynamic)value, filter, venue, new EditableItem[0], StringDecoder.GetString(994818635), site.IsVisible(), site.IsSelected());
			}
			command.GetHistory().Commit();
			Building.GetHistory().Refresh(StringDecoder.GetString(994818872));
			RefreshList();
		}

		/// <summary>
		/// Tests the value type against four types in order and returns the first matching builder,
		/// so a type assignable to several gets the earliest; any other type yields null.
		/// </summary>
		private IItemFilter CreateFilter(Type valueType)
		{
			if (typeof(bool).IsAssignableFrom(valueType))
			{
				return new AnnotationToolCommand.AlignmentQueryBuilder(command);
			}
			if (typeof(OperatorKind).IsAssignableFrom(valueType))
			{
				return new AnnotationToolCommand.CountQueryBuilder(command);
			}
			if (typeof(RequestHandlerBase).IsAssignableFrom(valueType))
			{
				return new AnnotationToolCommand.FilterQueryBuilder(command);
			}
			if (typeof(BeamLoad).IsAssignableFrom(valueType))
			{
				return new AnnotationToolCommand.GroupQueryBuilder(command);
			}
			return null;
		}

		private void RemoveButton_Click(object sender, RoutedEventArgs e)
		{
			FilterContext selected = itemList.SelectedItem as FilterContext;
			if (selected != null)
			{
				// The context is removed from every container an add handler may have placed it
				// in: the command's, the primary key's, and the principal's group container when
				// present.
				command.GetContainer().Remove(selected);
				command.GetPrimaryKey().GetContainer().Remove(selected);
				if (principal != null)
				{
					principal.GetGroupContainer()?.Remove(selected);
				}
			}
			// Runs even with no selection; since removals alone produce no added entry, the
			// rebuild selects nothing.
			RefreshList();
		}

		/// <summary>
		/// Keeps contexts whose calc cell is equivalent to the edited item and that the host owns;
		/// the three Match methods share this test and differ only in the source they filter.
		/// </summary>
		private bool MatchesVisible(FilterContext context)
		{
			if (context.GetCalcCell().IsEquivalentTo(item))
			{
				return context.IsOwnedBy(host);
			}
			return false;
		}

		private bool MatchesSelected(FilterContext context)
		{
			if (context.GetCalcCell().IsEquivalentTo(item))
			{
				return context.IsOwnedBy(host);
			}
			return false;
		}

		private bool MatchesPrincipal(FilterContext context)
		{
			if (context.GetCalcCell().IsEquivalentTo(item))
			{
				return context.IsOwnedBy(host);
			}
			return false;
		}
	}
}
