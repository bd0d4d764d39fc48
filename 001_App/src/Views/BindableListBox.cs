/*
 * Three WPF user controls wrap controls declared in their markup and expose dependency properties
 * for binding. StateSelector shows a selection value as one of four toggles, and a click on a
 * toggle writes a new selection back. HorizontalScrollEditor binds an inner text box and text
 * block to a value object, and keeps a separate horizontal scroll bar in step with a scroll
 * viewer. BindableListBox passes ItemsSource to an inner list and mirrors single and multiple
 * selection both ways between its own properties and that list. In all three, a static
 * property-changed callback raises a plain instance event, and the constructor subscribes to that
 * event to do the syncing.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Views
{
	public sealed partial class StateSelector : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Two-way by default with the PropertyChanged trigger, so a plain binding on SelectedItem
		/// writes each click's new selection to the source at once, without Mode=TwoWay in markup.
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(StateSelector), new FrameworkPropertyMetadata(null, OnSelectedItemPropertyChanged)
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});

		/// <summary>
		/// Set by UpdateSentinelSelection: true only while SelectedItem is SelectionSentinels.None.
		/// </summary>
		private bool sentinelSelected;

		/// <summary>
		/// Reached only through GetSuppressUpdates and SetSuppressUpdates rather than a property,
		/// so it cannot be a binding target.
		/// </summary>
		private bool suppressUpdates;

		public StateSelector()
		{
			this.InitializeComponent();
			// Runs after every change of the SelectedItem value, whether it comes from the setter,
			// a binding or a style. A value that is not a SelectionItem leaves the toggles as they
			// were. A SelectionItem whose Kind matches no case leaves all four cleared, because
			// ClearToggles runs before the switch.
			SelectedItemChanged += delegate(object sender, PropertyChangedEventArgs e)
			{
				if (this.SelectedItem is SelectionItem item)
				{
					this.ClearToggles();
					switch (item.Kind)
					{
					case SelectionKind.Three:
						this.StateThreeToggle.IsChecked = true;
						break;
					case SelectionKind.Zero:
						this.StateZeroToggle.IsChecked = true;
						break;
					case SelectionKind.One:
						this.StateOneToggle.IsChecked = true;
						break;
					case SelectionKind.Two:
						this.StateTwoToggle.IsChecked = true;
						break;
					}
				}
			};
		}

		public bool GetSuppressUpdates()
		{
			return this.suppressUpdates;
		}

		public void SetSuppressUpdates(bool b)
		{
			this.suppressUpdates = b;
		}

		/// <summary>
		/// Has the PropertyChangedEventHandler signature, so it can be attached to
		/// SelectedItemChanged. Only SelectionSentinels.None sets the flag, and any other value
		/// clears it.
		/// </summary>
		private void UpdateSentinelSelection(object sender, PropertyChangedEventArgs e)
		{
			if (this.SelectedItem == SelectionSentinels.None)
			{
				this.sentinelSelected = true;
				return;
			}
			this.sentinelSelected = false;
		}

		public object SelectedItem
		{
			get
			{
				return base.GetValue(SelectedItemProperty);
			}
			set
			{
				// Setter logic runs only for code assignments and the click handlers; bound
				// updates reach the SelectedItemChanged handler in the constructor instead, which
				// also clears the others before it sets the matching toggle.
				if (value is SelectionItem)
				{
					// Here ClearToggles runs only inside a matching case, so an unmatched Kind
					// keeps the current toggles until the change callback clears them.
					switch ((value as SelectionItem).Kind)
					{
					case SelectionKind.Three:
						this.ClearToggles();
						this.StateThreeToggle.IsChecked = true;
						break;
					case SelectionKind.Zero:
						this.ClearToggles();
						this.StateZeroToggle.IsChecked = true;
						break;
					case SelectionKind.One:
						this.ClearToggles();
						this.StateOneToggle.IsChecked = true;
						break;
					case SelectionKind.Two:
						this.ClearToggles();
						this.StateTwoToggle.IsChecked = true;
						break;
					}
				}
				// SetValue invokes OnSelectedItemPropertyChanged only when the value differs from
				// the current one. That callback runs the constructor's handler, which sets the
				// same toggle a second time.
				base.SetValue(SelectedItemProperty, value);
			}
		}

		/// <summary>
		/// Unchecks all four toggles. Callers then check the one that matches the kind, so at most
		/// one stays checked.
		/// </summary>
		private void ClearToggles()
		{
			this.StateThreeToggle.IsChecked = false;
			this.StateZeroToggle.IsChecked = false;
			this.StateOneToggle.IsChecked = false;
			this.StateTwoToggle.IsChecked = false;
		}

		public event PropertyChangedEventHandler SelectedItemChanged;

		/// <summary>
		/// Turns the dependency-property change into the instance SelectedItemChanged event. The
		/// event carries only the property name, not the old or new value.
		/// </summary>
		private static void OnSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StateSelector selector = d as StateSelector;
			if (selector.SelectedItemChanged != null)
			{
				selector.SelectedItemChanged(selector, new PropertyChangedEventArgs("SelectedItem"));
			}
		}

		private void OnStateThreeClick(object sender, RoutedEventArgs e)
		{
			// A new SelectionItem is created on every click, so the property change callback fires
			// even when the same state is clicked again.
			this.SelectedItem = new SelectionItem(SelectionKind.Three);
		}

		/// <summary>
		/// Like OnStateThreeClick, it assigns through the setter, so the toggle updates at once and
		/// the value flows out through the two-way binding.
		/// </summary>
		private void OnStateZeroClick(object sender, RoutedEventArgs e)
		{
			this.SelectedItem = new SelectionItem(SelectionKind.Zero);
		}

		private void OnStateOneClick(object sender, RoutedEventArgs e)
		{
			this.SelectedItem = new SelectionItem(SelectionKind.One);
		}

		private void OnStateTwoClick(object sender, RoutedEventArgs e)
		{
			this.SelectedItem = new SelectionItem(SelectionKind.Two);
		}
	}
	public partial class HorizontalScrollEditor : System.Windows.Controls.UserControl
	{
		public HorizontalScrollEditor()
		{
			this.InitializeComponent();
			// Selecting all on focus means typing replaces the whole value.
			this.InputTextBox.GotFocus += delegate(object sender, RoutedEventArgs e)
			{
				this.InputTextBox.SelectAll();
			};
			// While the box is unfocused, the mouse-down is marked handled, so the text box does
			// not place the caret and collapse the selection. Focus then raises GotFocus, which
			// selects all. Clicks made while the box is focused pass through and place the caret
			// normally.
			this.InputTextBox.PreviewMouseDown += delegate(object sender, MouseButtonEventArgs e)
			{
				if (!this.InputTextBox.IsKeyboardFocusWithin)
				{
					e.Handled = true;
					this.InputTextBox.Focus();
				}
			};
			// Any new DoubleForUI object scrolls the view back to its start.
			this.DoubleForUIChanged += this.OnDoubleForUIChanged;
			// The path goes through DoubleForUI, so the binding re-reads from each new object.
			// LostFocus writes the typed text to LimitedDouble only when the box loses focus, not
			// on every keystroke. NotifyOnValidationError raises Validation.Error on the box when
			// the text is rejected.
			System.Windows.Data.Binding binding = new System.Windows.Data.Binding("DoubleForUI.LimitedDouble");
			binding.Source = this;
			binding.Mode = BindingMode.TwoWay;
			binding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
			binding.NotifyOnValidationError = true;
			this.InputTextBox.SetBinding(System.Windows.Controls.TextBox.TextProperty, binding);
			// Display only: DispDouble flows one way into the text block, and nothing typed
			// returns through this binding.
			System.Windows.Data.Binding binding2 = new System.Windows.Data.Binding("DoubleForUI.DispDouble");
			binding2.Source = this;
			binding2.Mode = BindingMode.OneWay;
			binding2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			this.DisplayText.SetBinding(System.Windows.Controls.TextBlock.TextProperty, binding2);
		}

		public static readonly DependencyProperty DoubleForUIProperty = DependencyProperty.Register("DoubleForUI", typeof(MelteRen.UI.PropertyItemValue.IDoubleForUI), typeof(HorizontalScrollEditor), new FrameworkPropertyMetadata(null, OnDoubleForUIPropertyChanged));

		/// <summary>
		/// Registered under the name that StringLookup.Get returns rather than a literal, with a
		/// default of 1.0.
		/// </summary>
		public static readonly DependencyProperty DaBorderThicknessProperty = DependencyProperty.Register(StringLookup.Get(-684934734), typeof(double), typeof(HorizontalScrollEditor), new FrameworkPropertyMetadata(1.0));

		public MelteRen.UI.PropertyItemValue.IDoubleForUI DoubleForUI
		{
			get
			{
				return (MelteRen.UI.PropertyItemValue.IDoubleForUI)base.GetValue(DoubleForUIProperty);
			}
			set
			{
				base.SetValue(DoubleForUIProperty, value);
			}
		}

		public event PropertyChangedEventHandler DoubleForUIChanged;

		/// <summary>
		/// Same pattern as StateSelector: the callback raises DoubleForUIChanged, which
		/// OnDoubleForUIChanged handles.
		/// </summary>
		private static void OnDoubleForUIPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HorizontalScrollEditor editor = d as HorizontalScrollEditor;
			if (editor.DoubleForUIChanged != null)
			{
				editor.DoubleForUIChanged(editor, new PropertyChangedEventArgs("DoubleForUI"));
			}
		}

		public double DaBorderThickness
		{
			get
			{
				return (double)base.GetValue(DaBorderThicknessProperty);
			}
			set
			{
				base.SetValue(DaBorderThicknessProperty, value);
			}
		}

		private void FocusInputOnMouseDown(object sender, MouseButtonEventArgs e)
		{
			this.InputTextBox.Focus();
		}

		/// <summary>
		/// Copies the viewer offset into the bar. Setting Value from code does not raise
		/// ScrollBar.Scroll, so this does not loop back through OnHorizontalScrollBarScroll.
		/// </summary>
		private void OnScrollHostScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			this.HorizontalScrollBar.Value = e.HorizontalOffset;
		}

		private void OnHorizontalScrollBarScroll(object sender, ScrollEventArgs e)
		{
			this.ScrollHost.ScrollToHorizontalOffset(e.NewValue);
		}

		/// <summary>
		/// Uses the DesiredSize values from the last measure pass. For example, content 500 wide,
		/// control 300 and scroll host 280 give Maximum 220 and ViewportSize 280, so bar values 0
		/// to 220 match the host's offsets. If the content fits the control, the bar collapses.
		/// </summary>
		private void OnContentBorderSizeChanged(object sender, SizeChangedEventArgs e)
		{
			double width = this.ContentPanel.DesiredSize.Width;
			double width2 = base.DesiredSize.Width;
			double width3 = this.ScrollHost.DesiredSize.Width;
			if (width > width2)
			{
				this.HorizontalScrollBar.Maximum = width - width3;
				this.HorizontalScrollBar.ViewportSize = width3;
				this.HorizontalScrollBar.Visibility = Visibility.Visible;
				return;
			}
			this.HorizontalScrollBar.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Leaving the control returns the view to the left edge, so the start of the text shows
		/// when not editing.
		/// </summary>
		private void OnRootLostFocus(object sender, RoutedEventArgs e)
		{
			this.ScrollHost.ScrollToHorizontalOffset(this.HorizontalScrollBar.Minimum);
		}

		private void OnDoubleForUIChanged(object sender, PropertyChangedEventArgs e)
		{
			this.ScrollHost.ScrollToHorizontalOffset(this.HorizontalScrollBar.Minimum);
		}
	}
	public sealed partial class BindableListBox : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Holds the latest ItemsSource value, set in OnItemsSourcePropertyChanged.
		/// ToObservableCollection reads this field rather than the property.
		/// </summary>
		private object itemsSourceCache;

		public BindableListBox()
		{
			this.InitializeComponent();
			this.DataContextChanged += this.OnDataContextChanged;
			// The property's change callback, not the ItemsSource setter, keeps itemsSourceCache,
			// so values set by a binding or style reach ToObservableCollection too.
			this.ItemsSourceChanged += delegate(object sender, PropertyChangedEventArgs e)
			{
				// Assigns only when the references differ, so the inner list is not handed the
				// same source again.
				if (this.InnerList.ItemsSource != this.ItemsSource)
				{
					this.InnerList.ItemsSource = this.ItemsSource;
				}
			};
			this.SelectedItemChanged += this.OnSelectedItemChanged;
			this.SelectedItemsChanged += delegate(object sender, PropertyChangedEventArgs e)
			{
				// Without this check, the round trip from SelectionChanged would keep rebuilding
				// the inner selection.
				if (this.SelectedItems == this.InnerList.SelectedItems)
				{
					return;
				}
				// Clearing raises SelectionChanged, which writes InnerList.SelectedItems back into
				// SelectedItems; the reference check above is what ends that round trip. The new
				// list is therefore read before the clear.
				IList selectedItems = this.SelectedItems;
				this.InnerList.SelectedItems.Clear();
				if (selectedItems != null)
				{
					foreach (object obj in selectedItems)
					{
						this.InnerList.SelectedItems.Add(obj);
					}
				}
			};
			// Selections the user makes in the inner list flow out to SelectedItem and
			// SelectedItems through this handler.
			this.InnerList.SelectionChanged += this.OnInnerListSelectionChanged;
		}

		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(BindableListBox), new FrameworkPropertyMetadata(null, OnItemsSourcePropertyChanged));

		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(BindableListBox), new FrameworkPropertyMetadata(null, OnSelectedItemPropertyChanged)
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});

		/// <summary>
		/// Typed as IList, so a bound list can be copied into the inner selection item by item.
		/// </summary>
		public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList), typeof(BindableListBox), new FrameworkPropertyMetadata(null, OnSelectedItemsPropertyChanged)
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});

		/// <summary>
		/// The reference check ends the round trip: an inner change sets SelectedItem, whose
		/// callback arrives here and finds both already equal.
		/// </summary>
		private void OnSelectedItemChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this.InnerList.SelectedItem != this.SelectedItem)
			{
				this.InnerList.SelectedItem = this.SelectedItem;
			}
		}

		/// <summary>
		/// SelectedItems receives the inner list's own SelectedItems object, so the
		/// SelectedItemsChanged handler sees the same reference and stops. Later changes assign
		/// that same object again, so the property value does not change and its callback does not
		/// fire. Bound code then sees later selections only through that list's contents.
		/// </summary>
		private void OnInnerListSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.SelectedItem = this.InnerList.SelectedItem;
			this.SelectedItems = this.InnerList.SelectedItems;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Builds a new collection on every call. Each element is cast to ListEntry, so an element
		/// of any other type throws InvalidCastException. A null or non-enumerable cache gives an
		/// empty collection.
		/// </summary>
		internal ObservableCollection<ListEntry> ToObservableCollection()
		{
			ObservableCollection<ListEntry> observableCollection = new ObservableCollection<ListEntry>();
			IEnumerable enumerable = this.itemsSourceCache as IEnumerable;
			if (enumerable != null)
			{
				foreach (ListEntry item in enumerable)
				{
					observableCollection.Add(item);
				}
			}
			return observableCollection;
		}

		public IEnumerable ItemsSource
		{
			get
			{
				return (IEnumerable)base.GetValue(ItemsSourceProperty);
			}
			set
			{
				base.SetValue(ItemsSourceProperty, value);
			}
		}

		public event PropertyChangedEventHandler ItemsSourceChanged;

		private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BindableListBox listBox = d as BindableListBox;
			// The cache is set before the event is raised, so a handler that calls
			// ToObservableCollection already sees the new items.
			listBox.itemsSourceCache = e.NewValue;
			if (listBox.ItemsSourceChanged != null)
			{
				listBox.ItemsSourceChanged(listBox, new PropertyChangedEventArgs("ItemsSource"));
			}
		}

		public object SelectedItem
		{
			get
			{
				return base.GetValue(SelectedItemProperty);
			}
			set
			{
				base.SetValue(SelectedItemProperty, value);
			}
		}

		public event PropertyChangedEventHandler SelectedItemChanged;

		private static void OnSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BindableListBox listBox = d as BindableListBox;
			if (listBox.SelectedItemChanged != null)
			{
				listBox.SelectedItemChanged(listBox, new PropertyChangedEventArgs("SelectedItem"));
			}
		}

		public IList SelectedItems
		{
			get
			{
				return (IList)base.GetValue(SelectedItemsProperty);
			}
			set
			{
				base.SetValue(SelectedItemsProperty, value);
			}
		}

		public event PropertyChangedEventHandler SelectedItemsChanged;

		/// <summary>
		/// Raises SelectedItemsChanged, whose constructor handler copies the new list into the
		/// inner selection.
		/// </summary>
		private static void OnSelectedItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BindableListBox listBox = d as BindableListBox;
			if (listBox.SelectedItemsChanged != null)
			{
				listBox.SelectedItemsChanged(listBox, new PropertyChangedEventArgs("SelectedItems"));
			}
		}
	}
}
