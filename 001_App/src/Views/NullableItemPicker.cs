/*
 * A user control that wraps an inner selector, ItemPicker, and keeps its own SelectedItem and the
 * picker's selection in step both ways. When IsNullable is set, the control can also offer a
 * NullEntry choice that stands for null. Each dependency property's static callback raises a
 * matching CLR event, and the constructor subscribes handlers to all six. Changes to ItemsSource
 * or IsNullable go to ItemsSourceChange, which rebuilds the picker's list and sizes the browse
 * column. Picks made in the picker flow back through ComboBoxSelectedItemChange. The browse button
 * opens ItemPickerWindow over the full item list.
 */
using PrilaFens;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    public sealed partial class NullableItemPicker : UserControl
    {
        /// <summary>
        /// Set when SelectedItem is SelectionSentinels.Marker; while set, the rebuilt ComboBox list
        /// puts that object first so the ComboBox can still show it.
        /// </summary>
        private bool hasSentinel;
        private bool suppressed;

        /// <summary>
        /// A change raises NullTitleChanged, which the constructor routes to NullPropertyChanged so
        /// an existing null entry is rebuilt with the new text.
        /// </summary>
        public static readonly DependencyProperty NullTitleProperty = DependencyProperty.Register(ResourceStrings.dgn(-684935002), typeof(string), typeof(NullableItemPicker), (PropertyMetadata)new FrameworkPropertyMetadata((object)ResourceStrings.dgn(-684934954), new PropertyChangedCallback(NullableItemPicker.NullTitlePropertyChanged)));

        /// <summary>
        /// Defaults to false, so no null entry is offered until this is set; a change raises
        /// IsNullableChanged, which goes to the same rebuild as ItemsSource.
        /// </summary>
        public static readonly DependencyProperty IsNullableProperty = DependencyProperty.Register(ResourceStrings.dgn(-684934963), typeof(bool), typeof(NullableItemPicker), (PropertyMetadata)new FrameworkPropertyMetadata((object)false, new PropertyChangedCallback(NullableItemPicker.IsNullablePropertyChanged)));

        /// <summary>
        /// Callers supply the raw items here; the picker is given this collection directly only
        /// when it is neither nullable nor showing the marker, and otherwise gets a copied list
        /// with extra leading entries.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(ResourceStrings.dgn(-684947502), typeof(IEnumerable), typeof(NullableItemPicker), (PropertyMetadata)new FrameworkPropertyMetadata((object)null, new PropertyChangedCallback(NullableItemPicker.ItemsSourcePropertyChanged)));

        /// <summary>
        /// Binds two-way with the PropertyChanged trigger, so a pick in the inner picker reaches
        /// the bound source right away instead of waiting for focus to leave.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(ResourceStrings.dgn(-684923229), typeof(object), typeof(NullableItemPicker), (PropertyMetadata)new FrameworkPropertyMetadata((object)null, new PropertyChangedCallback(NullableItemPicker.SelectedItemPropertyChanged))
        {
            BindsTwoWayByDefault = true,
            DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
        });

        /// <summary>
        /// The CLR property below hides the FlowDirection inherited from FrameworkElement; the
        /// constructor copies changes to ItemPicker.FlowDirection.
        /// </summary>
        public static readonly DependencyProperty FlowDirectionProperty = DependencyProperty.Register(ResourceStrings.dgn(-684934918), typeof(FlowDirection), typeof(NullableItemPicker), (PropertyMetadata)new FrameworkPropertyMetadata((object)FlowDirection.LeftToRight, new PropertyChangedCallback(NullableItemPicker.FlowDirectionPropertyChanged))
        {
            BindsTwoWayByDefault = true,
            DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
        });

        /// <summary>
        /// Like FlowDirection, this is copied onto ItemPicker by a constructor handler, not passed
        /// down through inheritance.
        /// </summary>
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register(ResourceStrings.dgn(-684934938), typeof(HorizontalAlignment), typeof(NullableItemPicker), (PropertyMetadata)new FrameworkPropertyMetadata((object)HorizontalAlignment.Left, new PropertyChangedCallback(NullableItemPicker.HorizontalContentAlignmentPropertyChanged))
        {
            BindsTwoWayByDefault = true,
            DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
        });
        public bool IsSuppressed()
        {
            return this.suppressed;
        }
        public void SetSuppressed(bool b)
        {
            this.suppressed = b;
        }
        public NullableItemPicker()
        {
            InitializeComponent();
            // ItemsSource and IsNullable share one handler, because either change alters what the
            // rebuilt list must hold.
            ItemsSourceChanged += new PropertyChangedEventHandler(ItemsSourceChange);
            IsNullableChanged += new PropertyChangedEventHandler(ItemsSourceChange);
            SelectedItemChanged += delegate (object b, PropertyChangedEventArgs e)
            {
                // hasSentinel is recomputed here because a binding updates the value through
                // SetValue and bypasses the CLR setter that would otherwise set it.
                if (SelectedItem == SelectionSentinels.Marker)
                {
                    hasSentinel = true;
                    // The rebuild runs only for the marker, so the marker is in the picker's list
                    // before the selection below points at it; ItemsSourceChange ignores its
                    // event-args argument, so null is passed.
                    ItemsSourceChange(b, null);
                }
                else
                {
                    hasSentinel = false;
                }
                // The NullEntry check stops a loop: when the user picks the null entry,
                // ComboBoxSelectedItemChange sets SelectedItem to null, and this handler then
                // leaves the picker's selection as it is.
                if (IsNullable && SelectedItem == null && !(ItemPicker.SelectedItem is NullEntry))
                {
                    ItemPicker.SelectedItem = new NullEntry(NullTitle);
                    return;
                }
                // With IsNullable false, a null selection leaves the picker's current selection
                // untouched.
                if (SelectedItem == null)
                {
                    return;
                }
                // The == here compares object references, so an equal but distinct instance is
                // still assigned.
                if (ItemPicker.SelectedItem != SelectedItem)
                {
                    ItemPicker.SelectedItem = SelectedItem;
                }
            };
            NullTitleChanged += new PropertyChangedEventHandler(NullPropertyChanged);
            FlowDirectionChanged += delegate (object b, PropertyChangedEventArgs e)
            {
                ItemPicker.FlowDirection = FlowDirection;
            };
            HorizontalContentAlignmentChanged += delegate (object b, PropertyChangedEventArgs e)
            {
                ItemPicker.HorizontalContentAlignment = HorizontalContentAlignment;
            };
            // Before any items arrive, the picker shows a null entry carrying the default title.
            ItemPicker.SelectedItem = new NullEntry(NullTitle);
            // Subscribed only after the assignment above, so that first assignment does not run
            // ComboBoxSelectedItemChange and write null into SelectedItem.
            ItemPicker.SelectionChanged += new SelectionChangedEventHandler(ComboBoxSelectedItemChange);
        }
        /// <summary>
        /// Rebuilds the list so that it holds a NullEntry built from the current NullTitle. Unlike
        /// ItemsSourceChange it returns early when ItemsSource is null and leaves the browse button
        /// alone. When the control is not nullable and shows no marker, nothing in the list carries
        /// the title, so the list is left unchanged.
        /// </summary>
        private void NullPropertyChanged(object b, PropertyChangedEventArgs e)
        {
            if (SelectedItem == SelectionSentinels.Marker)
            {
                hasSentinel = true;
            }
            else
            {
                hasSentinel = false;
            }
            if (ItemsSource == null)
            {
                return;
            }
            if (IsNullable)
            {
                List<object> list = new List<object>();
                if (hasSentinel)
                {
                    list.Add(SelectionSentinels.Marker);
                }
                list.Add(new NullEntry(NullTitle));
                foreach (object obj in ItemsSource)
                {
                    list.Add(obj);
                }
                ItemPicker.ItemsSource = list;
                // When the null choice is selected, or nothing is, a fresh NullEntry is selected
                // so the shown text uses the new title.
                if (ItemPicker.SelectedItem is NullEntry || ItemPicker.SelectedItem == null)
                {
                    ItemPicker.SelectedItem = new NullEntry(NullTitle);
                    return;
                }
            }
            else if (hasSentinel)
            {
                List<object> list2 = new List<object>();
                list2.Add(SelectionSentinels.Marker);
                foreach (object obj2 in ItemsSource)
                {
                    list2.Add(obj2);
                }
                ItemPicker.ItemsSource = list2;
            }
        }
        /// <summary>
        /// Builds the picker's list in a fixed order: marker first if present, then the null entry
        /// if nullable, then the items. For example, with IsNullable true, the marker selected and
        /// ItemsSource holding A and B, the list is Marker, NullEntry, A, B. It also decides
        /// whether the browse button is shown.
        /// </summary>
        private void ItemsSourceChange(object b, PropertyChangedEventArgs e)
        {
            if (SelectedItem == SelectionSentinels.Marker)
            {
                hasSentinel = true;
            }
            else
            {
                hasSentinel = false;
            }
            if (IsNullable)
            {
                List<object> list = new List<object>();
                if (hasSentinel)
                {
                    list.Add(SelectionSentinels.Marker);
                }
                list.Add(new NullEntry(NullTitle));
                // A null ItemsSource still yields a list when nullable, holding the null entry and
                // the marker if present.
                if (ItemsSource != null)
                {
                    foreach (object obj in ItemsSource)
                    {
                        list.Add(obj);
                    }
                }
                ItemPicker.ItemsSource = list;
                // Keeps the null entry selected across a rebuild, since the new list holds a new
                // NullEntry instance.
                if (ItemPicker.SelectedItem is NullEntry || ItemPicker.SelectedItem == null)
                {
                    ItemPicker.SelectedItem = new NullEntry(NullTitle);
                }
            }
            else if (hasSentinel)
            {
                List<object> list2 = new List<object>();
                list2.Add(SelectionSentinels.Marker);
                if (ItemsSource != null)
                {
                    foreach (object obj2 in ItemsSource)
                    {
                        list2.Add(obj2);
                    }
                }
                ItemPicker.ItemsSource = list2;
            }
            else
            {
                // Only in this case does the picker get the caller's collection directly, with no
                // copy.
                ItemPicker.ItemsSource = ItemsSource;
            }
            IEnumerable enumerable = ItemsSource;
            if (enumerable == null)
            {
                BrowseButton.Visibility = Visibility.Collapsed;
                SelectorColumn.Width = new GridLength(0.0, GridUnitType.Pixel);
                return;
            }
            // The count is taken from ItemsSource, not the picker's list, so the null entry and
            // the marker never count toward the threshold.
            List<object> list3 = new List<object>();
            foreach (object obj3 in enumerable)
            {
                list3.Add(obj3);
            }
            // Five or fewer items hide the button and collapse its column to zero width; for
            // example, six items show the button in a 15-pixel column.
            if (list3.Count <= 5)
            {
                BrowseButton.Visibility = Visibility.Collapsed;
                SelectorColumn.Width = new GridLength(0.0, GridUnitType.Pixel);
                return;
            }
            BrowseButton.Visibility = Visibility.Visible;
            SelectorColumn.Width = new GridLength(15.0, GridUnitType.Pixel);
        }
        /// <summary>
        /// Copies the picker's selection into SelectedItem, then rebuilds the list.
        /// </summary>
        private void ComboBoxSelectedItemChange(object b, SelectionChangedEventArgs e)
        {
            // Choosing the null entry clears SelectedItem; the null check avoids a redundant write
            // when it is already null.
            if (ItemPicker.SelectedItem is NullEntry && SelectedItem != null)
            {
                SelectedItem = null;
            }
            else if (!(ItemPicker.SelectedItem is NullEntry) && ItemPicker.SelectedItem != SelectionSentinels.Marker && SelectedItem != ItemPicker.SelectedItem)
            {
                SelectedItem = ItemPicker.SelectedItem;
            }
            // Selecting the marker skips the rebuild; every other change rebuilds the list and
            // rechecks the browse button.
            if (ItemPicker.SelectedItem == SelectionSentinels.Marker)
            {
                return;
            }
            ItemsSourceChange(b, null);
        }
        public string NullTitle
        {
            get
            {
                return (string)GetValue(NullTitleProperty);
            }
            set
            {
                SetValue(NullTitleProperty, value);
            }
        }
        public event PropertyChangedEventHandler NullTitleChanged;
        private static void NullTitlePropertyChanged(DependencyObject b, DependencyPropertyChangedEventArgs e)
        {
            // Every static callback below follows one pattern: cast the sender with as, then raise
            // the matching instance event only if a handler is attached.
            NullableItemPicker nullableItemPicker = b as NullableItemPicker;
            if (nullableItemPicker.NullTitleChanged == null)
            {
                return;
            }
            nullableItemPicker.NullTitleChanged(nullableItemPicker, new PropertyChangedEventArgs(ResourceStrings.dgn(-684935002)));
        }
        public bool IsNullable
        {
            get
            {
                return (bool)GetValue(IsNullableProperty);
            }
            set
            {
                SetValue(IsNullableProperty, value);
            }
        }
        public event PropertyChangedEventHandler IsNullableChanged;
        private static void IsNullablePropertyChanged(DependencyObject b, DependencyPropertyChangedEventArgs e)
        {
            NullableItemPicker nullableItemPicker = b as NullableItemPicker;
            if (nullableItemPicker.IsNullableChanged == null)
            {
                return;
            }
            nullableItemPicker.IsNullableChanged(nullableItemPicker, new PropertyChangedEventArgs(ResourceStrings.dgn(-684934963)));
        }
        public IEnumerable ItemsSource
        {
            get
            {
                return (IEnumerable)GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }
        public event PropertyChangedEventHandler ItemsSourceChanged;
        private static void ItemsSourcePropertyChanged(DependencyObject b, DependencyPropertyChangedEventArgs e)
        {
            NullableItemPicker nullableItemPicker = b as NullableItemPicker;
            if (nullableItemPicker.ItemsSourceChanged == null)
            {
                return;
            }
            nullableItemPicker.ItemsSourceChanged(nullableItemPicker, new PropertyChangedEventArgs(ResourceStrings.dgn(-684947502)));
        }
        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }
            set
            {
                // Flags the marker before SetValue, so the SelectedItemChanged handler that
                // SetValue triggers already sees the right state.
                if (value == SelectionSentinels.Marker)
                {
                    hasSentinel = true;
                }
                else
                {
                    hasSentinel = false;
                }
                SetValue(SelectedItemProperty, value);
            }
        }
        public event PropertyChangedEventHandler SelectedItemChanged;
        private static void SelectedItemPropertyChanged(DependencyObject b, DependencyPropertyChangedEventArgs e)
        {
            NullableItemPicker nullableItemPicker = b as NullableItemPicker;
            if (nullableItemPicker.SelectedItemChanged == null)
            {
                return;
            }
            nullableItemPicker.SelectedItemChanged(nullableItemPicker, new PropertyChangedEventArgs(ResourceStrings.dgn(-684923229)));
        }
        public FlowDirection FlowDirection
        {
            get
            {
                return (FlowDirection)GetValue(FlowDirectionProperty);
            }
            set
            {
                SetValue(FlowDirectionProperty, value);
            }
        }
        public event PropertyChangedEventHandler FlowDirectionChanged;
        private static void FlowDirectionPropertyChanged(DependencyObject b, DependencyPropertyChangedEventArgs e)
        {
            NullableItemPicker nullableItemPicker = b as NullableItemPicker;
            if (nullableItemPicker.FlowDirectionChanged == null)
            {
                return;
            }
            nullableItemPicker.FlowDirectionChanged(nullableItemPicker, new PropertyChangedEventArgs(ResourceStrings.dgn(-684934918)));
        }
        public HorizontalAlignment HorizontalContentAlignment
        {
            get
            {
                return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty);
            }
            set
            {
                SetValue(HorizontalContentAlignmentProperty, value);
            }
        }
        public event PropertyChangedEventHandler HorizontalContentAlignmentChanged;
        private static void HorizontalContentAlignmentPropertyChanged(DependencyObject b, DependencyPropertyChangedEventArgs e)
        {
            NullableItemPicker nullableItemPicker = b as NullableItemPicker;
            if (nullableItemPicker.HorizontalContentAlignmentChanged == null)
            {
                return;
            }
            nullableItemPicker.HorizontalContentAlignmentChanged(nullableItemPicker, new PropertyChangedEventArgs(ResourceStrings.dgn(-684934938)));
        }
        /// <summary>
        /// Opens a modal picker over a copy of ItemsSource, owned by WinMain.winMainThis.
        /// </summary>
        private void button_Click(object b, RoutedEventArgs e)
        {
            List<object> list = new List<object>();
            if (ItemsSource != null)
            {
                foreach (object obj in ItemsSource)
                {
                    list.Add(obj);
                }
            }
            ItemPickerWindow itemPickerWindow = new ItemPickerWindow(list, ResourceStrings.dgn(-684934905), true)
            {
                Owner = WinMain.winMainThis
            };
            itemPickerWindow.ShowDialog();
            if (itemPickerWindow.IsAccepted())
            {
                object obj2 = itemPickerWindow.GetSelectedItem();
                // A null result is ignored, so this dialog can change the selection but never
                // clear it.
                if (obj2 == null)
                {
                    return;
                }
                // Set through the CLR setter, so hasSentinel is reset and the SelectedItemChanged
                // handler moves the inner picker to the chosen item.
                SelectedItem = obj2;
            }
        }
    }
}
