/*
 * A WPF user control that wraps a list box, exposing its items as DaSource and its selection as
 * DaList. A change to DaSource is forwarded to the list box's ItemsSource by a property-changed
 * callback. Every change to DaList raises DaListChanged. Matching entries are only marked selected
 * in the DaList CLR setter, so bindings, which call SetValue directly, never reach that code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace App.Views {
	public sealed partial class ListPicker : UserControl {
		public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
			StringDecoder.GetString(994806445),
			typeof(IEnumerable<object>),
			typeof(ListPicker),
			new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnDaListChanged)));

		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
			StringDecoder.GetString(994806432),
			typeof(IEnumerable<object>),
			typeof(ListPicker),
			new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnDaSourceChanged)));

		public ListPicker() {
			InitializeComponent();
		}

		public event PropertyChangedEventHandler DaListChanged;

		public IEnumerable<object> DaList {
			get {
				return (IEnumerable<object>)GetValue(SelectedItemsProperty);
			}
			set {
				SetValue(SelectedItemsProperty, value);
				// A null list clears the selection. Otherwise only marks matching items as selected;
				// items already selected stay selected.
				if (value == null) {
					listBox.UnselectAll();
					return;
				}
				foreach (object entry in listBox.Items) {
					var item = entry as ListBoxItem;
					// ListBoxItem entries are matched by their Content, other entries by
					// themselves, using default equality.
					if (value.Contains(item != null ? item.Content : entry)) {
						if (item != null) {
							item.IsSelected = true;
						} else if (listBox.SelectionMode == SelectionMode.Single) {
							listBox.SelectedItem = entry;
						} else if (!listBox.SelectedItems.Contains(entry)) {
							listBox.SelectedItems.Add(entry);
						}
					}
				}
			}
		}

		public IEnumerable<object> DaSource {
			get {
				return (IEnumerable<object>)GetValue(ItemsSourceProperty);
			}
			set {
				SetValue(ItemsSourceProperty, value);
			}
		}

		private static void OnDaSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			var picker = (ListPicker)sender;
			// A null source leaves the list box with no items.
			picker.listBox.ItemsSource = (IEnumerable<object>)e.NewValue;
		}

		private static void OnDaListChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			var picker = sender as ListPicker;
			picker.DaListChanged?.Invoke(picker, new PropertyChangedEventArgs(StringDecoder.GetString(994806445)));
		}
	}
}
