using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.ComponentModel;
using System.Collections.ObjectModel;


namespace App.Views {
    ///-------------------------------------------------------------------------------------------------
    /// <summary>   Interaction logic for MultiSelectListControl.xaml. </summary>
    ///-------------------------------------------------------------------------------------------------
    public partial class MultiSelectListControl : UserControl {


        #region Dependency Properties

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   The items source property. </summary>
        ///-------------------------------------------------------------------------------------------------
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(StringDecoder.GetString(994805341), typeof(System.Collections.IEnumerable),
                typeof(MultiSelectListControl),
                new FrameworkPropertyMetadata(null, OnItemsSourceChanged));

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   The selected item property. </summary>
        ///-------------------------------------------------------------------------------------------------
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(StringDecoder.GetString(994813753), typeof(object),
                typeof(MultiSelectListControl),
                new FrameworkPropertyMetadata(null, OnSelectedItemChanged)
            { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   The selected items property. </summary>
        ///-------------------------------------------------------------------------------------------------
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(StringDecoder.GetString(994813898), typeof(System.Collections.IList),
                typeof(MultiSelectListControl),
                new FrameworkPropertyMetadata(null, OnSelectedItemsChanged)
            { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        #endregion

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   The items source handle. </summary>
        ///-------------------------------------------------------------------------------------------------
        private object itemsSourceValue;

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Gets or sets the items source. </summary>
        ///
        /// <value> The items source. </value> 
        ///-------------------------------------------------------------------------------------------------
        public System.Collections.IEnumerable ItemsSource {
            // Read from the dependency property; its change callback keeps itemsSourceValue, which
            // ToObservableItems reads, in step with it, however the value is set.
            get => (System.Collections.IEnumerable)GetValue(ItemsSourceProperty);
            set {
                SetValue(ItemsSourceProperty, value);
            }
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Event queue for all listeners interested in ItemsSourceChanged events. </summary>
        ///-------------------------------------------------------------------------------------------------

        public event PropertyChangedEventHandler ItemsSourceChanged;

        //Calls the change event, if assigned
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = d as MultiSelectListControl;
            control.itemsSourceValue = e.NewValue;
            control.ItemsSourceChanged?.Invoke(control,
                new PropertyChangedEventArgs(StringDecoder.GetString(994805341)));
        }

        public MultiSelectListControl() {
            InitializeComponent();
            // These handlers copy each property into the inner ListBox, while
            // OnListSelectionChanged copies the ListBox back into the properties.
            ItemsSourceChanged += SyncItemsSource;
            SelectedItemChanged += SyncSelectedItem;
            SelectedItemsChanged += SyncSelectedItems;
            ItemsListBox.SelectionChanged += OnListSelectionChanged;
        }
        private void SyncSelectedItems(object sender, PropertyChangedEventArgs e) {
            // OnListSelectionChanged stores the ListBox's own collection here. Clearing it would
            // also wipe the live selection, so that case returns early.
            if (SelectedItems == ItemsListBox.SelectedItems) return;
            // The list is rebuilt from SelectedItems, so entries that are not in the items list
            // end up unselected. It is read before Clear, whose SelectionChanged replaces
            // SelectedItems with the ListBox's own (then empty) collection.
            var items = SelectedItems;
            ItemsListBox.SelectedItems.Clear();
            if (items != null) {
                foreach (object o in items) {
                    ItemsListBox.SelectedItems.Add(o);
                }
            }
        }
        private void SyncSelectedItem(object sender, PropertyChangedEventArgs e) {
            // The comparison uses reference equality. It stops the loop back from
            // OnListSelectionChanged. In Extended mode, setting SelectedItem replaces the whole
            // selection with that one item.
            if (ItemsListBox.SelectedItem != SelectedItem) {
                ItemsListBox.SelectedItem = SelectedItem;
            }
        }

        private void SyncItemsSource(object sender, PropertyChangedEventArgs e) {
            // Also a reference comparison, so assigning the same source again does not reset the
            // ListBox.
            if (ItemsListBox.ItemsSource != ItemsSource) {
                ItemsListBox.ItemsSource = ItemsSource;
            }
        }

        /// <summary>
        /// SelectedItem is written first. Its sync finds the values equal and does nothing, so the
        /// multiple selection survives. SelectedItems then receives the live collection, which is
        /// the case the check above skips.
        /// </summary>
        private void OnListSelectionChanged(object sender, SelectionChangedEventArgs e) {
            SelectedItem = ItemsListBox.SelectedItem;
            SelectedItems = ItemsListBox.SelectedItems;
        }

        /// <summary>
        /// Builds a new collection from the cached source, or returns an empty one when nothing was
        /// cached. Each element is cast to ChangeArgs, so an element of any other type throws
        /// InvalidCastException.
        /// </summary>
        internal ObservableCollection<ChangeArgs> ToObservableItems() {
            var items = new ObservableCollection<ChangeArgs>();
            if (itemsSourceValue is System.Collections.IEnumerable source) {
                foreach (ChangeArgs item in source) {
                    items.Add(item);
                }
            }
            return items;
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Gets or sets the selected item. </summary>
        ///
        /// <value> The selected item. </value>
        ///-------------------------------------------------------------------------------------------------
        public object SelectedItem {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Event queue for all listeners interested in SelectedItemChanged events. </summary>
        ///-------------------------------------------------------------------------------------------------
        public event PropertyChangedEventHandler SelectedItemChanged;


        /// <summary>
        /// Forwards the change to the instance event, and SyncSelectedItem handles it.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = d as MultiSelectListControl;
            control.SelectedItemChanged?.Invoke(control, new PropertyChangedEventArgs(StringDecoder.GetString(994813753)));
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Gets or sets the selected items. </summary>
        ///
        /// <value> The selected items. </value>
        ///-------------------------------------------------------------------------------------------------
        public System.Collections.IList SelectedItems {
            get => (System.Collections.IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Event queue for all listeners interested in SelectedItemsChanged events. </summary>
        ///-------------------------------------------------------------------------------------------------

        public event PropertyChangedEventHandler SelectedItemsChanged;

        /// <summary>
        /// Fires only when a different list object is assigned. Adding to or removing from the same
        /// list raises nothing.
        /// </summary>
        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = d as MultiSelectListControl;
            control.SelectedItemsChanged?.Invoke(control, new PropertyChangedEventArgs(StringDecoder.GetString(994813898)));
        }
    }
}
