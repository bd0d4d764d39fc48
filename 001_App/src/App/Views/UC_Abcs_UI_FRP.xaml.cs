/*
 * Hosts an editor for one property value item and keeps a small action menu, a status text and the
 * editor's enabled and visible state in step with that item. The two dependency properties' static
 * change callbacks raise instance events, and the constructor subscribes to both. A new item
 * builds a fresh editor element through ColumnTemplateBuilder, and then RefreshState sets the
 * state. Picking a menu entry runs an edit, clear, remove or assign action inside a
 * building-history snapshot. Any new history entries are folded into one named step before the
 * menu closes and the state is refreshed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;


using PrilaFens.UI;



namespace App.Views
{
    public sealed partial class PropertyItemEditor : UserControl
	{

		/// <summary>
		/// Passed to every CreateEditor call; it is set only by the constructor.
		/// </summary>
		private bool inlineMode;

		/// <summary>
		/// Copy of PropertyItemFromTable taken by the change handler. It is null until the first
		/// item arrives, which RefreshState and the action handler check.
		/// </summary>
		private IPropertyValueItem propertyItem;

		private UIElement editorElement;
		/// <summary>
		/// Filled as an out value by CreateEditor on each item change, replacing the earlier
		/// factory.
		/// </summary>
		internal FrameworkElementFactory editorFactory;

		internal FrameworkElementFactory editorTemplateFactory;

		/// <summary>
		/// The default is null, and each change is forwarded to PropertyItemFromTableChanged; the
		/// same decoded name labels that event's arguments.
		/// </summary>
		public static readonly DependencyProperty PropertyItemFromTableProperty = DependencyProperty.Register(StringDecoder.GetString(994805810), typeof(IPropertyValueItem), typeof(PropertyItemEditor), new FrameworkPropertyMetadata(null, OnPropertyItemFromTableChanged));

		/// <summary>
		/// A nullable flag with a null default; any change ends in RefreshState through the
		/// constructor's handler.
		/// </summary>
		public static readonly DependencyProperty IsOveridedProperty = DependencyProperty.Register(StringDecoder.GetString(994805974), typeof(bool?), typeof(PropertyItemEditor), new FrameworkPropertyMetadata(null, OnIsOverridedChanged));

		internal IPropertyValueItem PropertyItemFromTable
		{
			get
			{
				return (IPropertyValueItem)base.GetValue(PropertyItemFromTableProperty);
			}
			set
			{
				base.SetValue(PropertyItemFromTableProperty, value);
			}
		}

		public event PropertyChangedEventHandler PropertyItemFromTableChanged;

		/// <summary>
		/// Turns the static metadata callback into the instance event, raised for every value
		/// change including a change to null.
		/// </summary>
		private static void OnPropertyItemFromTableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PropertyItemEditor editor = d as PropertyItemEditor;
			if (editor.PropertyItemFromTableChanged != null)
			{
				editor.PropertyItemFromTableChanged(editor, new PropertyChangedEventArgs(StringDecoder.GetString(994805810)));
			}
		}

		public bool? IsOverrided
		{
			get
			{
				return (bool?)base.GetValue(IsOveridedProperty);
			}
			set
			{
				base.SetValue(IsOveridedProperty, value);
			}
		}

		public event PropertyChangedEventHandler IsOverridedChanged;

		private static void OnIsOverridedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PropertyItemEditor editor = d as PropertyItemEditor;
			if (editor.IsOverridedChanged != null)
			{
				editor.IsOverridedChanged(editor, new PropertyChangedEventArgs(StringDecoder.GetString(994805974)));
			}
		}

		/// <summary>
		/// Public entry point for the non-inline editor.
		/// </summary>
		public PropertyItemEditor()
			: this(false)
		{
		}

		/// <summary>
		/// InitializeComponent runs first so rootGrid and the menu controls exist before either
		/// handler can touch them.
		/// </summary>
		internal PropertyItemEditor(bool inline)
		{
			InitializeComponent();
			inlineMode = inline;
			IsOverridedChanged += delegate
			{
				RefreshState();
			};
			// Each new item replaces the editor in column 0, so only the newest is in the grid and
			// in editorElement.
			PropertyItemFromTableChanged += delegate
			{
				propertyItem = PropertyItemFromTable;
				// The new element is built before the old one is removed, so a throwing
				// CreateEditor leaves the previous editor in place.
				UIElement uIElement = ColumnTemplateBuilder.CreateEditor(propertyItem, inlineMode, null, out editorFactory, out editorTemplateFactory);
				if (editorElement != null)
				{
					rootGrid.Children.Remove(editorElement);
				}
				Grid.SetColumn(uIElement, 0);
				rootGrid.Children.Add(uIElement);
				editorElement = uIElement;
				// An item set directly is bound one-way to itself. A binding from outside, such as
				// the table's edit template, is kept, so later changes of its source still reach
				// this handler.
				if (!BindingOperations.IsDataBound(this, PropertyItemFromTableProperty))
				{
					SetBinding(PropertyItemFromTableProperty, new Binding
					{
						Source = propertyItem,
						Mode = BindingMode.OneWay
					});
				}
				// Runs after editorElement is replaced so UpdateState styles the new editor, not
				// the removed one.
				RefreshState();
			};
		}

		/// <summary>
		/// The editor is forced disabled when the host is a CalculatedColumn showing StatusColumn
		/// and that value has no NumericCell source, whatever enabled says. Exactly one of the status text
		/// and the editor is visible afterwards.
		/// </summary>
		private void UpdateState(bool enabled, bool showStatus, string actionText, string statusMessage)
		{
			if (editorElement != null)
			{
				CalculatedColumn frameHost = propertyItem.GetHost() as CalculatedColumn;
				if (frameHost != null && propertyItem.GetCalcer() == ConvertedValue.StatusColumn && frameHost.IsVisible())
				{
					editorElement.IsEnabled = false;
				}
				else
				{
					editorElement.IsEnabled = enabled;
				}
			}
			// The drop-down label is set whether or not the status text is shown.
			dropDown.Content = actionText;
			if (showStatus)
			{
				statusText.Text = statusMessage;
				statusText.Visibility = Visibility.Visible;
				if (editorElement != null)
				{
					editorElement.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				statusText.Text = statusMessage;
				statusText.Visibility = Visibility.Collapsed;
				if (editorElement != null)
				{
					editorElement.Visibility = Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// Does nothing until the first item arrives.
		/// </summary>
		private void RefreshState()
		{
			if (propertyItem == null)
			{
				return;
			}
			// Clearing is offered only for a locked item.
			if (propertyItem.IsLocked())
			{
				clearItem.IsEnabled = true;
			}
			else
			{
				clearItem.IsEnabled = false;
			}
			// When the host is not a CalculatedColumn on StatusColumn, the entry is collapsed
			// rather than disabled, and RefreshState never sets it back to Visible.
			if (propertyItem.GetHost() is CalculatedColumn && propertyItem.GetCalcer() == ConvertedValue.StatusColumn)
			{
				removeItem.IsEnabled = true;
			}
			else
			{
				removeItem.Visibility = Visibility.Collapsed;
			}
			// A non-null context means the status text shows its ToString and the editor is
			// disabled.
			FilterContext filterContext = propertyItem.GetHost().GetCalcerRef(propertyItem.GetCalcer());
			// Outcomes: an invalid value gives an enabled editor and hidden status. A valid, empty
			// value with no context does the same. A valid, non-empty value uses the second action
			// text and a disabled editor, with status shown only when a context exists.
			if (propertyItem.GetHost().IsValid(propertyItem.GetCalcer()))
			{
				if (propertyItem.GetHost().IsEmpty(propertyItem.GetCalcer()))
				{
					if (filterContext != null)
					{
						UpdateState(false, true, StringDecoder.GetString(994832364), filterContext.ToString());
					}
					else
					{
						UpdateState(true, false, StringDecoder.GetString(994832364), StringDecoder.GetString(994829768));
					}
				}
				else if (filterContext != null)
				{
					UpdateState(false, true, StringDecoder.GetString(994805984), filterContext.ToString());
				}
				else
				{
					UpdateState(false, false, StringDecoder.GetString(994805984), StringDecoder.GetString(994829768));
				}
			}
			else
			{
				UpdateState(true, false, StringDecoder.GetString(994832364), StringDecoder.GetString(994829768));
			}
			// Runs after UpdateState, so a ReadOnly owner disables the whole control over any
			// per-child state set above.
			if (propertyItem.GetOwner() == ColumnMode.ReadOnly)
			{
				IsEnabled = false;
			}
			else
			{
				IsEnabled = true;
			}
		}

		private void ActionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (propertyItem == null)
			{
				return;
			}
			// The count and snapshot are taken before any action, so whatever the action adds can
			// be rolled back or merged below.
			int count = PrilaFens.WinMain.Building.GetHistory().GetCount();
			Snapshot snapshot = PrilaFens.WinMain.Building.GetHistory().CreateSnapshot();
			try
			{
				if (actionList.SelectedItem == editItem)
				{
					ItemPickerWindow itemPickerWindow = new ItemPickerWindow(PrilaFens.WinMain.Building, propertyItem.GetHost(), propertyItem.GetCalcer(), propertyItem);
					itemPickerWindow.Owner = Window.GetWindow(this);
					// Only the outermost dialog sets and clears IsInSubDialogs; a nested picker
					// leaves the flag as it found it.
					if (PrilaFens.WinMain.IsInSubDialogs)
					{
						itemPickerWindow.ShowDialog();
					}
					else
					{
						PrilaFens.WinMain.IsInSubDialogs = true;
						itemPickerWindow.ShowDialog();
						PrilaFens.WinMain.IsInSubDialogs = false;
					}
					// A cancelled picker or an empty choice rolls the history back to the
					// snapshot.
					if (!itemPickerWindow.IsConfirmed || itemPickerWindow.GetSelectedItem() == null)
					{
						PrilaFens.WinMain.Building.GetHistory().Restore(snapshot);
					}
					else
					{
						itemPickerWindow.GetSelectedItem().WriteTo(propertyItem.GetHost(), propertyItem.GetCalcer());
					}
				}
				else if (actionList.SelectedItem == clearItem)
				{
					if (propertyItem.IsLocked())
					{
						propertyItem.GetHost().IsEnabled(propertyItem.GetCalcer());
					}
				}
				else if (actionList.SelectedItem == removeItem)
				{
					if (!(propertyItem.GetHost() is CompositeCalcer))
					{
						if (propertyItem.GetHost() is CalcerKeys2 calcerKeys)
						{
							// The remove entry acts only on a non-composite host that is a
							// CalcerKeys2, using its StatusColumn items.
							new ItemActionCommand(calcerKeys.GetItems(ConvertedValue.StatusColumn, false), ConvertedValue.StatusColumn);
						}
					}
				}
				else if (actionList.SelectedItem == assignItem)
				{
					// A composite host propagates the change itself. Otherwise the host's current
					// value from TryGetValue2 is passed to one dynamic member; without a value,
					// the calcer's DefaultValue is passed to the other.
					CompositeCalcer compositeCalcer = propertyItem.GetHost() as CompositeCalcer;
					if (compositeCalcer != null)
					{
						compositeCalcer.PropagateChange(propertyItem.GetCalcer());
					}
					else if (propertyItem.GetHost().TryGetValue2(propertyItem.GetCalcer(), out object value))
					{
						// The site is created on first use and cached in a static field, so every
						// editor reuses it.
						if (DynamicSites.assignCallSite == null)
						{
							DynamicSites.assignCallSite = CreateCallSite(StringDecoder.GetString(994806008));
						}
						DynamicSites.assignCallSite.Target(DynamicSites.assignCallSite, propertyItem.GetHost(), propertyItem.GetCalcer(), false, value);
					}
					else
					{
						if (DynamicSites.removeCallSite == null)
						{
							DynamicSites.removeCallSite = CreateCallSite(StringDecoder.GetString(994805901));
						}
						DynamicSites.removeCallSite.Target(DynamicSites.removeCallSite, propertyItem.GetHost(), propertyItem.GetCalcer(), false, propertyItem.GetCalcer().DefaultValue);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure is shown to the user, and the history is restored to the snapshot.
				Activation.ErrorDialog.ShowError(ex.ToString(), StringDecoder.GetString(994805894));
				PrilaFens.WinMain.Building.GetHistory().Restore(snapshot);
			}
			// Example: if the count was 5 and the action left 8 entries, the entries after 5 are
			// collapsed into one and renamed with a prefix and the item header.
			if (PrilaFens.WinMain.Building.GetHistory().GetCount() > count)
			{
				PrilaFens.WinMain.Building.GetHistory().Collapse(count);
				PrilaFens.WinMain.Building.GetHistory().Rename(StringDecoder.GetString(994805923) + propertyItem.GetHeader());
			}
			// Commit runs on every path, including after a restore.
			PrilaFens.WinMain.Building.GetHistory().Commit(count);
			// Clearing the selection lets the same entry be picked again.
			actionList.SelectedItem = null;
			dropDown.IsOpen = false;
			RefreshState();
		}

		/// <summary>
		/// The first argument info describes the receiver, which is the host. The others describe
		/// the calcer, the constant bool and the value; only the value uses its runtime type, so it
		/// drives member resolution. The result is discarded.
		/// </summary>
		private static CallSite<Action<CallSite, ICalcerHost, Calcer, bool, object>> CreateCallSite(string memberName)
		{
			return CallSite<Action<CallSite, ICalcerHost, Calcer, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, memberName, null, typeof(PropertyItemEditor), new CSharpArgumentInfo[]
			{
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
			}));
		}

		/// <summary>
		/// Shared by all editors, so each dynamic binding is built on first use and then reused.
		/// </summary>
		private static class DynamicSites
		{

			public static CallSite<Action<CallSite, ICalcerHost, Calcer, bool, object>> assignCallSite;

			public static CallSite<Action<CallSite, ICalcerHost, Calcer, bool, object>> removeCallSite;
		}
	}

}
