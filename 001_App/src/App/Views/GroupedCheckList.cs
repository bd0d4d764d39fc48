/*
 * Draws one check box per item of ItemsSource and keeps the boxes in step with SelectedItems, a
 * set of (key, list) groups. A box is ticked when every group holds its item, clear when none
 * does, and indeterminate when the groups differ. Changing either dependency property raises the
 * matching event, which the constructor routes to RefreshItems to rebuild the panel. Clicks never
 * edit groups in place: C_Click copies every group, applies a single toggle or a shift range to
 * the copies, and assigns them back to SelectedItems, which in turn triggers the rebuild.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace App.Views
{
    public sealed partial class GroupedCheckList : UserControl
    {
        private bool isRefreshing = false;
        /// <summary>
        /// True while C_Click applies a range. A click arriving meanwhile only recolors boxes and
        /// changes no group.
        /// </summary>
        private bool isRangeSelecting = false;

        public GroupedCheckList()
        {
            InitializeComponent();
            ItemsSourceChanged += UC_CheckList2_ItemsSourceChanged;
            SelectedItemsChanged += UC_CheckList2_SelectedItemsChanged;
        }

        /// <summary>
        /// Anchor for shift ranges, drawn in blue. RefreshItems remaps it to the rebuilt box that
        /// carries the same item.
        /// </summary>
        private CheckBox lastClicked = null;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(object), typeof(GroupedCheckList),
            new FrameworkPropertyMetadata(null, OnItemsSourceChanged));

        private PropertyChangedEventHandler itemsSourceChanged;

        private void UC_CheckList2_ItemsSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Nothing is drawn until both properties are set, so whichever property arrives second
            // triggers the first draw.
            if (ItemsSource != null && SelectedItems != null)
            {
                RefreshItems();
            }
        }

        private void UC_CheckList2_SelectedItemsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ItemsSource != null && SelectedItems != null)
            {
                RefreshItems();
            }
        }

        /// <summary>
        /// Runs in two stages: it first drops any selected item no longer present in ItemsSource,
        /// then rebuilds one CheckItem per item. Any exception is swallowed, leaving the panel as
        /// far as it got.
        /// </summary>
        private void RefreshItems()
        {
            try
            {
                isRefreshing = true;


                // ItemsSource is enumerated twice: once into list_Items for the Contains checks,
                // and again later to build the boxes.
                IEnumerable iEnumerable_Items = ItemsSource as IEnumerable;

                List<object> list_Items = new List<object>();
                foreach (var item in iEnumerable_Items)
                {
                    list_Items.Add(item);
                }


                // If any group holds an item missing from ItemsSource, every group is rebuilt with
                // only the items that are present. The result is assigned to SelectedItems, which
                // re-enters RefreshItems through the change event, so this call returns without
                // drawing. Example: items {a, b} with groups A {a, c} and B {b} become A {a} and B
                // {b}.
                foreach ((object, IList) tupe in SelectedItems as IEnumerable)
                {
                    if (tupe.Item2 != null)
                    {
                        foreach (var obj in tupe.Item2)
                        {
                            if (!list_Items.Contains(obj))
                            {
                                List<(object, IList)> vs = new List<(object, IList)>();
                                foreach ((object, IList) tup in SelectedItems as IList)
                                {
                                    List<object> objs = new List<object>();
                                    foreach (var obj2 in tup.Item2)
                                    {
                                        if (list_Items.Contains(obj2))
                                        {
                                            objs.Add(obj2);
                                        }
                                    }
                                    vs.Add((tup.Item1, objs));
                                }
                                isRefreshing = false;
                                SelectedItems = vs;
                                return;
                            }
                        }
                    }
                }


                ItemsPanel.Children.Clear();

                 // The anchor is carried over by item, using reference equality on Tag. The new
                 // box holding the same object becomes lastClicked and turns blue, so shift ranges
                 // keep working after a rebuild. If no item matches, the anchor stays cleared.
                 var lastCheck = lastClicked;
                lastClicked = null;

                foreach (var item in iEnumerable_Items)
                {
                    // Example with groups A {x} and B {x, y}: x is true in both groups, so it is
                    // checked. y is false then true, so it becomes null (indeterminate). z is
                    // false in both, so it is unchecked. With no groups at all the loop never runs
                    // and every box stays indeterminate.
                    bool? ischecked = null;
                    bool firstItem = true;
                    foreach ((object, IList) tupe in SelectedItems as IList)
                    {
                        bool flag = tupe.Item2 != null && tupe.Item2.Contains(item);
                        if (firstItem)
                        {
                            ischecked = (flag);
                        }
                        else if (!(ischecked == flag))
                        {
                            ischecked = null;
                        }

                        firstItem = false;
                    }

                    CheckItem checkBox = new CheckItem();
                    checkBox.SetText(item.ToString());
                    checkBox.Click += C_Click;
                    checkBox.Tag = item;
                    checkBox.IsChecked = ischecked;

                    if (lastCheck != null)
                    {
                        if (lastCheck.Tag == item)
                        {
                            lastClicked = checkBox;
                            checkBox.Foreground = Brushes.Blue;
                        }
                    }

                    ItemsPanel.Children.Add(checkBox);
                }


            }
            catch
            {
            }
        }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// The accessors lock on the instance through MethodImplOptions.Synchronized while they
        /// combine or remove delegates.
        /// </summary>
        public event PropertyChangedEventHandler ItemsSourceChanged
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { itemsSourceChanged = (PropertyChangedEventHandler)Delegate.Combine(itemsSourceChanged, value); }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { itemsSourceChanged = (PropertyChangedEventHandler)Delegate.Remove(itemsSourceChanged, value); }
        }

        /// <summary>
        /// WPF calls this when the stored value changes, and it forwards the change as
        /// ItemsSourceChanged to whoever subscribed.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GroupedCheckList ucCheckList2 = d as GroupedCheckList;
            if (ucCheckList2.itemsSourceChanged != null)
                ucCheckList2.itemsSourceChanged(ucCheckList2, new PropertyChangedEventArgs("ItemsSource"));
        }

        /// <summary>
        /// Expected to hold (object, IList) tuples, one per group. Item1 is carried through
        /// unchanged, and Item2 lists the items chosen in that group.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            "SelectedItems", typeof(object), typeof(GroupedCheckList),
            new FrameworkPropertyMetadata(null, OnSelectedItemsChanged));

        private PropertyChangedEventHandler selectedItemsChanged;

        public object SelectedItems
        {
            get { return GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public event PropertyChangedEventHandler SelectedItemsChanged
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { selectedItemsChanged = (PropertyChangedEventHandler)Delegate.Combine(selectedItemsChanged, value); }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { selectedItemsChanged = (PropertyChangedEventHandler)Delegate.Remove(selectedItemsChanged, value); }
        }

        /// <summary>
        /// WPF invokes this only when the new value differs from the old, so assigning a freshly
        /// built list or array always counts as a change and triggers a rebuild.
        /// </summary>
        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GroupedCheckList ucCheckList2 = d as GroupedCheckList;
            if (ucCheckList2.selectedItemsChanged != null)
                ucCheckList2.selectedItemsChanged(ucCheckList2, new PropertyChangedEventArgs("SelectedItems"));
        }

        private void C_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // Shift with Ctrl removes the range from every group, Shift alone adds it to every
            // group, and neither key means a single toggle.
            bool shiftKeyPressed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool ctrlKeyPressed = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

            bool selectRange = shiftKeyPressed && ctrlKeyPressed;
            bool selectRangeReverce = shiftKeyPressed && !ctrlKeyPressed;

            #region RANGE
            // mutiple selection
            if (!isRangeSelecting && (selectRange || selectRangeReverce))
               if (selectRange != selectRangeReverce)
            {
                isRangeSelecting = true;
                List<CheckBox> checkBoxes = new List<CheckBox>();

                foreach (CheckBox child in ItemsPanel.Children)
                {
                    checkBoxes.Add(child);
                }

                // A range needs an anchor that is still in the panel (index1 >= 0) and differs
                // from the clicked box. Clicking the anchor itself changes nothing.
                var c2 = lastClicked;
                if (c2 != null)
                {
                    int index1 = checkBoxes.IndexOf(c2);
                    int index2 = checkBoxes.IndexOf(checkBox);
                    if (index1 != index2 && index1 >= 0)
                    {
                        // The indices are ordered so the loop runs upward. For example, an anchor
                        // at 5 and a click at 2 give i = 2..5, which covers four boxes including
                        // both ends.
                        if (index1 > index2)
                        {
                            int swap = index1;
                            index1 = index2;
                            index2 = swap;
                        }
                        // The groups are copied so the loop can replace them pass by pass without
                        // touching the current SelectedItems value.
                        List<(object, IList)> tuples = new List<(object, IList)>();
                        foreach ((object, IList) t in SelectedItems as IEnumerable)
                            tuples.Add(t);

                        // Each pass rebuilds every group list from the previous pass's result, so
                        // the edits for all boxes in the range accumulate.
                        for (int i = index1; i <= index2; i++)
                        {
                            List<(object, IList)> del = new List<(object, IList)>();
                            var item = checkBoxes[i].Tag;
                            
                            foreach (var tup in tuples)
                            {
                                var os = tup.Item2 as IEnumerable<object>;
                                List<object> objects = new List<object>();
                                if (os != null)
                                    foreach (var o in os)
                                        objects.Add(o);

                                // With Shift and Ctrl the item is removed from groups that hold
                                // it; with Shift alone it is added to groups that lack it. Other
                                // groups keep their contents.
                                if (objects.Contains(checkBoxes[i].Tag) && !selectRangeReverce)
                                {
                                    objects.Remove(item);
                                }
                                else if (!objects.Contains(checkBoxes[i].Tag) && selectRangeReverce)
                                {
                                    objects.Add(item);
                                }
                                del.Add((tup.Item1, objects));
                            }
                            tuples = new List<(object, IList)>(del);
                        }
                        

                        // Only the clicked box stays blue, because it becomes the new anchor for
                        // the next range.
                        foreach (var t in ItemsPanel.Children)
                        {
                            ((CheckBox)t).Foreground = Brushes.Black;
                        }

                        checkBox.Foreground = Brushes.Blue;
                        lastClicked = checkBox;
                        isRefreshing = false;
                        // This assignment rebuilds the panel synchronously and remaps lastClicked
                        // to the new box for the same item.
                        SelectedItems = tuples.ToArray();
                    }
                }
                // After a successful range the panel has already been rebuilt, so the clicked box
                // is no longer a child and no second refresh runs. Otherwise the redraw undoes the
                // toggle the click applied to that box.
                isRangeSelecting = false;
                // A range click returns even without an anchor. In that case nothing changes, the
                // boxes are redrawn from SelectedItems and the anchor stays unset.
                if (ItemsPanel.Children.Contains(checkBox))
                    RefreshItems();
                return;
            }
            #endregion
            #region SELECT ONE

            //single selection
            foreach (var t in ItemsPanel.Children)
            {
                ((CheckBox)t).Foreground = Brushes.Black;
            }

            checkBox.Foreground = Brushes.Blue;


            // The box's new state is applied to every group uniformly: checked adds the item to
            // groups lacking it, and unchecked removes it from groups holding it.
            if (!isRangeSelecting)
            {
                    // Example: with groups A {x} and B {}, box x shows indeterminate. If the click
                    // leaves it checked, both groups end up holding x.
                    var item = (sender as CheckBox).Tag;

                    List<(object, IList)> tuples = new List<(object, IList)>();
                foreach ((object, IList) tup in SelectedItems as IEnumerable)
                {
                    var os = tup.Item2 as IEnumerable<object>;
                    List<object> objects = new List<object>();
                    if (os != null)
                        foreach (var o in os)
                            objects.Add(o);

                    if (objects.Contains(checkBox.Tag))
                    {
                        if (!(bool)checkBox.IsChecked)
                            objects.Remove(item);
                    }
                    else if (!objects.Contains(checkBox.Tag))
                    {
                        if ((bool)checkBox.IsChecked) objects.Add(item);
                    }
                    tuples.Add((tup.Item1, objects));
                }

                // The assignment below rebuilds the panel, and RefreshItems then moves this anchor
                // onto the new box for the same item.
                lastClicked = checkBox;
                isRefreshing = false;
                SelectedItems = tuples.ToArray();
            }

            #endregion
        }
    }
}
