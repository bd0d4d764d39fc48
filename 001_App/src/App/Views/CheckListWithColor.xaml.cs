/*
 * Shows one check box per item of ItemsSource and keeps the boxes in step with SelectedItems,
 * which is a sequence of (tag, list) pairs where each list is one group's selection. A box is
 * checked when its item is in every group's list, unchecked when it is in none, and indeterminate
 * when the groups disagree. A change to either dependency property raises the matching event, and
 * its handler calls _doLayout to rebuild the panel. Clicks go through C_Click, which computes new
 * lists and assigns a new SelectedItems, and that assignment triggers the rebuild in turn.
 * LastClick carries the shift-range anchor across rebuilds by matching the item reference.
 */
using PrilaFens.DB_SettingsData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for CheckListWithColor.xaml
    /// </summary>
    public sealed partial class CheckListWithColor : UserControl
    {
        /// <summary>
        /// Set while C_Click applies a shift range, so that a click arriving in that time only
        /// recolors the boxes and does not start a second update.
        /// </summary>
        bool _UpdatingSelection;
        bool _UpdatingSelectionx;

        /// <summary>
        /// Anchor for shift ranges and the box drawn in blue. After each rebuild it is either a box
        /// in the current panel or null, because _doLayout replaces it with the new box for the
        /// same item.
        /// </summary>
        CheckBox LastClick;

        public CheckListWithColor()
        {
            InitializeComponent();
            // Both events lead to _doLayout, so the panel is rebuilt whenever either property is
            // given a new value. Changes made inside the existing lists raise no property change
            // and are not shown until the next rebuild.
            ItemsSourceChanged += UC_CheckList_WithColor_ItemsSourceChanged;
            SelectedItemsChanged += UC_CheckList_WithColor_SelectedItemsChanged;
        }
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(CheckListWithColor), 
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourcePropertyChanged)));

        private void UC_CheckList_WithColor_ItemsSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Layout waits until both properties are set, so the order in which they are assigned
            // does not matter.
            if (this.ItemsSource != null && this.SelectedItems != null)
            {
                _doLayout();
            }
        }

        private void UC_CheckList_WithColor_SelectedItemsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.ItemsSource != null && this.SelectedItems != null)
            {
                _doLayout();
            }
        }

        private void _doLayout()
        {
            // Any exception during the rebuild is swallowed by the empty catch below, and the
            // panel is left in whatever state it had reached.
            try
            {
                _UpdatingSelectionx = true;
                IEnumerable ienum = this.ItemsSource as IEnumerable;

                // Snapshot of the source items, used for the membership checks in the first pass.
                List<object> tobjsrc = new List<object>();
                foreach (var item in ienum)
                {
                    tobjsrc.Add(item);
                }
                // First pass: if any group lists an item that is not in ItemsSource, every group's
                // list is rebuilt with only source items. The result is assigned to SelectedItems
                // and the method returns, and that assignment calls _doLayout again with the
                // pruned lists. Example: with source {a,b}, the groups (g1,[a,c]) and (g2,[b])
                // become (g1,[a]) and (g2,[b]).
                foreach ((object tg,IList selItems) t in this.SelectedItems as IEnumerable)
                {
                    if (t.selItems != null)
                    {
                        foreach (var selitem in t.selItems)
                        {
                            if (!tobjsrc.Contains(selitem))
                            {
                                List < (object tg, IList selItems) > selitems = new List<(object tg, IList selItems)>();
                                foreach ((object tg, IList selItems) tt in this.SelectedItems as IList)
                                {
                                    List<object> ttlll = new List<object>();
                                    foreach (var itt in tt.selItems)
                                    {
                                        if (tobjsrc.Contains(itt))
                                        {
                                            ttlll.Add(itt);
                                        }
                                    }
                                    selitems.Add((tt.tg, ttlll));
                                }
                                _UpdatingSelectionx = false;
                                SelectedItems = selitems;
                                return;
                            }
                        }
                    }
                }
                // Second pass: the boxes are recreated from scratch, so the old anchor is held in
                // old and restored only if its item is still present.
                checkBoxPanel.Children.Clear();
                var old = LastClick;
                LastClick = null;

                foreach (var item in ienum)
                {
                    // The first group sets corner, and a later group that disagrees turns it to
                    // null. Once null it stays null, since null never equals a bool. Example: an
                    // item in g1 but not in g2 gives true, then null. With no groups at all it
                    // stays null, so every box shows indeterminate.
                    bool? corner = null;
                    bool recolor = true;
                    foreach ((object tg, IList selItems) t in this.SelectedItems as IList)
                    {
                        bool sele = t.selItems != null && t.selItems.Contains(item);
                        if (recolor)
                        {
                            corner = sele;
                        }
                        else
                        {
                            if (corner != sele)
                            {
                                corner = null;
                            }
                        }
                        recolor = false;
                    }

                    CheckBox cb = new DataContextCheckBox();
                    cb.DataContext = item;
                    cb.Click += C_Click;
                    // The item is kept in Tag; click handling and anchor restore compare Tags by
                    // reference.
                    cb.Tag = item;
                    cb.IsChecked = corner;
                    if (old != null)
                    {
                        // This is an object reference comparison, so an equal but distinct item
                        // does not keep the anchor.
                        if (old.Tag == item)
                        {
                            LastClick = cb;
                            cb.Foreground = Brushes.Blue;
                        }
                    }
                    checkBoxPanel.Children.Add(cb);
                }
            }
            catch
            {
            }
        }

        private void C_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = sender as CheckBox;
            bool isshft = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool isctrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            // Shift with Ctrl removes over a range, and Shift alone adds. The two flags are never
            // both true, so the next check only asks that one is set and that no range update is
            // running.
            bool isremove = isshft & isctrl;
            bool isadd = isshft && !isctrl;
            if (!_UpdatingSelection && (isremove | isadd) && isremove != isadd)
            {
                _UpdatingSelection = true;
                // Positions are taken from a copy of the children, so the indices stay usable
                // while SelectedItems is reassigned and the panel rebuilt.
                List<CheckBox> tempchecbxes = new List<CheckBox>();
                foreach (CheckBox item in checkBoxPanel.Children)
                {
                    tempchecbxes.Add(item);
                }
                if (LastClick!=null)
                {
                    int indof = tempchecbxes.IndexOf(LastClick);
                    int indofelement = tempchecbxes.IndexOf(cbx);
                    // A range needs an anchor that is still in the panel and is not the clicked
                    // box. The indices are swapped so the loop runs from low to high. Example:
                    // anchor at 5 and click at 2 give i = 2..5.
                    if (indof != indofelement && indof >= 0)
                    {
                        if (indof > indofelement)
                        {
                            int x = indof;
                            indof = indofelement;
                            indofelement = x;
                        }

                        List<(object tg, IList selItems)> tempselecteditems = new List<(object tg, IList selItems)>();
                        foreach ((object tg, IList selItems) item in this.SelectedItems as IEnumerable)
                        {
                            tempselecteditems.Add((item.tg, item.selItems));
                        }
                        // Each step rebuilds all groups from the previous step's result. In add
                        // mode the box's item is added to every group that lacks it, and in remove
                        // mode it is removed from every group that holds it. Groups already in the
                        // wanted state are left unchanged.
                        for (int i = indof; i <= indofelement; i++)
                        {

                            List<(object tg, IList selItems)> tempselecteditemss = new List<(object tg, IList selItems)>();
                            var thisobj = tempchecbxes[i].Tag;
                            foreach ((object Tg,IList selItems) attt in tempselecteditems)
                            {
                                List<object> tobj = new List<object>();
                                if (attt.selItems != null)
                                foreach (var obj in attt.selItems as IEnumerable<object>)
                                {
                                    tobj.Add(obj);
                                }
                                if (tobj.Contains(tempchecbxes[i].Tag) && (!isadd))
                                {
                                    tobj.Remove(thisobj);
                                }
                                else if (!tobj.Contains(tempchecbxes[i].Tag) & (isadd))
                                {
                                    tobj.Add(thisobj);
                                }
                                tempselecteditemss.Add((attt.Tg, tobj));
                            }

                            tempselecteditems = new List<(object tg, IList selItems)>(tempselecteditemss);
                        }

                        foreach (CheckBox item in checkBoxPanel.Children)
                        {
                            item.Foreground = Brushes.Black;
                        }
                        cbx.Foreground = Brushes.Blue;
                        LastClick = cbx;
                        _UpdatingSelectionx = false;
                        // Assigning a new array fires SelectedItemsChanged, and the rebuild it
                        // starts replaces every box, including cbx. Afterwards cbx is no longer in
                        // the panel.
                        this.SelectedItems = tempselecteditems.ToArray();
                    }
                }
                _UpdatingSelection = false;
                // With no anchor, or on the anchor itself, nothing changes, so the boxes are
                // redrawn from SelectedItems.
                if (checkBoxPanel.Children.Contains(cbx))
                    _doLayout();
                return;
            }
            // A plain click, or a click made while a range update is running: the highlight moves
            // to the clicked box.
            foreach (CheckBox item in checkBoxPanel.Children)
            {
                item.Foreground = Brushes.Black;
            }
            cbx.Foreground = Brushes.Blue;
            if (!_UpdatingSelection)
            {

                // The clicked box's new IsChecked is applied to every group. True adds the item
                // where it is missing, and false or null removes it where it is present. Example:
                // an item only in g1 (indeterminate) that is clicked to checked is added to g2 as
                // well.
                object theitem = (sender as CheckBox).Tag;
                List<(object tg, IList selItems)> selitems = new List<(object tg, IList selItems)>();
                foreach ((object tg, IList selItems) t in this.SelectedItems as IEnumerable)
                {
                    List<object> tobj = new List<object>();
                    if (t.selItems != null)
                    foreach (var obj in t.selItems as IEnumerable<object>)
                    {
                        tobj.Add(obj);
                    }
                    if (tobj.Contains(cbx.Tag))
                    {
                        if (!(cbx.IsChecked == true))
                        {
                            tobj.Remove(theitem);
                        }
                    }
                    if (!(tobj.Contains(cbx.Tag)))
                    {
                        if ((cbx.IsChecked == true))
                        {
                            tobj.Add(theitem);
                        }
                    }
                    selitems.Add((t.tg, tobj));
                }
                // A plain click sets the anchor for the next shift range.
                LastClick = cbx;
                _UpdatingSelectionx = false;
                this.SelectedItems = selitems.ToArray();
            }
        }

        public event PropertyChangedEventHandler ItemsSourceChanged;

        /// <summary>
        /// Passes the static property callback on to the instance's ItemsSourceChanged event.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CheckListWithColor sender = d as CheckListWithColor;
            if (sender.ItemsSourceChanged != null)
                sender.ItemsSourceChanged(sender, new PropertyChangedEventArgs("ItemsSource"));
        }

        public object ItemsSource
        {
            get { return (object)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public event PropertyChangedEventHandler SelectedItemsChanged;

        private static void OnSelectedItemsPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CheckListWithColor sender = d as CheckListWithColor;
            if (sender.SelectedItemsChanged != null)
                sender.SelectedItemsChanged(sender, new PropertyChangedEventArgs("SelectedItems"));
        }

        public object SelectedItems
        {
            get { return (object)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }
        /// <summary>
        /// Typed as object; the code reads it as a sequence of (object, IList) tuples, and in
        /// places casts it to IList.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(object), typeof(CheckListWithColor),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSelectedItemsPropertyChanged)));

    }
}
