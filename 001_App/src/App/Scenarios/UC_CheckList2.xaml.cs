/*
 * A user control that shows one checkbox per item of ItemsSource and edits SelectedItems, a
 * sequence of (key, list) tuples with one list per group. A box is checked when its item is in
 * every group's list, unchecked when it is in none, and indeterminate when the groups disagree. A
 * click adds the item to or removes it from every list. Shift-click applies a range from the last
 * clicked box (the anchor, drawn blue): Shift alone adds, Ctrl+Shift removes. Each change assigns
 * a new SelectedItems, whose change event rebuilds the boxes through update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace App.Scenarios {
    public sealed partial class UC_CheckList2 : UserControl {
        /// <summary>
        /// Blocks re-entry into update while the panel is being rebuilt.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// Set while a Shift range click is being applied, so another range click cannot start in
        /// the middle of it.
        /// </summary>
        private bool isRangeSelecting;
        /// <summary>
        /// The anchor box for range selection. It is replaced on every rebuild by the new box whose
        /// Tag is the same object.
        /// </summary>
        private CheckBox lastClicked = null;
        public UC_CheckList2() {
            InitializeComponent();
            // Both change events route to update, so the boxes are rebuilt whenever either
            // property is assigned, once both are non-null.
            ItemsSourceChanged += UC_CheckList2_ItemsSourceChanged;
            SelectedItemsChanged += UC_CheckList2_SelectedItemsChanged;
        }
        /// <summary>
        /// The metadata callback turns each effective change of the dependency property into the
        /// ItemsSourceChanged event.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(UC_CheckList2), new FrameworkPropertyMetadata(null, (a, b) => (a as UC_CheckList2).ItemsSourceChanged?.Invoke(a, new System.ComponentModel.PropertyChangedEventArgs(nameof(ItemsSource)))));
        public object ItemsSource {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public event System.ComponentModel.PropertyChangedEventHandler ItemsSourceChanged;
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(nameof(SelectedItems), typeof(object), typeof(UC_CheckList2), new FrameworkPropertyMetadata(null, (a, b) => (a as UC_CheckList2).SelectedItemsChanged?.Invoke(a, new System.ComponentModel.PropertyChangedEventArgs(nameof(SelectedItems)))));
        public object SelectedItems {
            get { return GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }
        public event System.ComponentModel.PropertyChangedEventHandler SelectedItemsChanged;
        private void UC_CheckList2_ItemsSourceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // Nothing is drawn until both properties are set.
            if(ItemsSource != null && SelectedItems != null) update();
        }

        private void UC_CheckList2_SelectedItemsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if(ItemsSource != null && SelectedItems != null) update();
        }

        /// <summary>
        /// The first pass removes group entries that are no longer in ItemsSource. If it finds any,
        /// it assigns a pruned SelectedItems and returns, and that assignment runs update again
        /// with consistent data.
        /// </summary>
        private void update() {
            if(isUpdating) return;
            isUpdating = true;
            IEnumerable _itemsSource = ItemsSource as IEnumerable;
            List<object> _itemsSource2 = new List<object>();
            foreach(var _s in _itemsSource) _itemsSource2.Add(_s);
            foreach(ValueTuple<object, IList> _s in (SelectedItems as IEnumerable)) {
                foreach(var _ss in _s.Item2) if(!_itemsSource2.Contains(_ss)) {
                        List<ValueTuple<object, IList>> _s2 = new List<ValueTuple<object, IList>>();
                        foreach(ValueTuple<object, IList> _sl in SelectedItems as IList) {
                            List<object> _s3 = new List<object>();
                            foreach(var _slj in _sl.Item2) if(_itemsSource2.Contains(_slj)) _s3.Add(_slj);
                            _s2.Add(new ValueTuple<object, IList>(_sl.Item1, _s3));
                        }
                        // Cleared before the assignment so that the change event's update call is
                        // not blocked by the guard.
                        isUpdating = false;
                        SelectedItems = _s2;
                        return;
                    }
            }
            ItemsPanel.Children.Clear();

            // The old anchor is kept so the rebuilt box for the same item can inherit the anchor
            // role. Tags are compared by reference.
            var oldC = lastClicked; lastClicked = null;
            foreach(var _s in _itemsSource) {
                // The tri-state value is derived across groups. With A={x,y} and B={x}: x is
                // checked (true, true), y is indeterminate (true, false), z is unchecked. With no
                // groups at all, every box stays indeterminate.
                bool? chck = null; bool first = true;
                foreach(ValueTuple<object, IList> _ss in (SelectedItems as IList)) {
                    var b = _ss.Item2.Contains(_s);
                    if(first) chck = b;
                    else {
                        if(chck != b) chck = null;
                    }
                    first = false;
                }
                var checkBox = new CheckItem();
                checkBox.SetText(_s.ToString());
                checkBox.Click += C_Click;
                checkBox.Tag = _s;
                checkBox.IsChecked = chck;
                if(oldC != null && oldC.Tag == _s) {
                    lastClicked = checkBox;

                    checkBox.Foreground = Brushes.Blue;
                }
                ItemsPanel.Children.Add(checkBox);
            }
            isUpdating = false;
        }

        private void C_Click(object sender, RoutedEventArgs e) {
            var _self = sender as CheckBox;
            // Both the left and the right modifier keys count.
            var _shiftDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            var _ctrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            var _shiftAndCtrlDown = _shiftDown & _ctrlDown;
            var _shiftDownOnly = _shiftDown && !_ctrlDown;
            // _shiftAndCtrlDown and _shiftDownOnly can never both be true, so this branch runs
            // whenever Shift is held and no range click is already being handled.
            if(!isRangeSelecting && (_shiftAndCtrlDown || _shiftDownOnly) && (_shiftAndCtrlDown != _shiftDownOnly)) {
                isRangeSelecting = true;
                List<CheckBox> _szsAllCheckBox = new List<CheckBox>();
                foreach(CheckBox cb in ItemsPanel.Children) {
                    _szsAllCheckBox.Add(cb);
                }
                var oldCheckBox = lastClicked;
                if(oldCheckBox != null) {
                    // If the anchor is no longer in the panel, index1 is -1 and no range is
                    // applied.
                    int index1 = _szsAllCheckBox.IndexOf(oldCheckBox);
                    int index2 = _szsAllCheckBox.IndexOf(_self);
                    if(index1 != index2 && index1 >= 0) {
                        // The indices are put in ascending order so the loop covers the range
                        // whichever way it was clicked. Example: anchor at 3 and click at 1 gives
                        // indices 1 to 3.
                        if(index1 > index2) {
                            int _index = index1;
                            index1 = index2;
                            index2 = _index;
                        }
                        var selecteds_ = new List<ValueTuple<object, IList>>();
                        foreach(ValueTuple<object, IList> _s in SelectedItems as IEnumerable) selecteds_.Add(_s);
                        for(int i = index1; i <= index2; i++) {
                            List<ValueTuple<object, IList>> selecteds__ = new List<ValueTuple<object, IList>>();
                            var q = _szsAllCheckBox[i].Tag;
                            foreach(ValueTuple<object, IList> __s in selecteds_) {
                                var vvL = new List<object>();
                                foreach(var __ss in __s.Item2 as IEnumerable<object>) vvL.Add(__ss);
                                // With Ctrl+Shift each item in the range is removed from every
                                // list that has it. With Shift alone it is added to every list
                                // that lacks it. Each pass copies the lists, so the original
                                // SelectedItems is never changed in place.
                                if(vvL.Contains(_szsAllCheckBox[i].Tag) && !_shiftDownOnly) vvL.Remove(q);
                                else if(!vvL.Contains(_szsAllCheckBox[i].Tag) & _shiftDownOnly) vvL.Add(q);
                                selecteds__.Add(new ValueTuple<object, IList>(__s.Item1, vvL));
                            }
                            selecteds_ = new List<ValueTuple<object, IList>>(selecteds__);
                        }
                        foreach(CheckBox cbk in ItemsPanel.Children) cbk.Foreground = Brushes.Black;
                        _self.Foreground = Brushes.Blue;
                        lastClicked = _self;
                        isUpdating = false;
                        // The assignment fires SelectedItemsChanged, which rebuilds the panel. The
                        // clicked box is then no longer a child, so the check after this block
                        // skips a second update.
                        SelectedItems = selecteds_.ToArray();
                    }
                }

                isRangeSelecting = false;
                // With no anchor, or on the anchor itself, nothing changes, so the boxes are redrawn
                // from SelectedItems.
                if(ItemsPanel.Children.Contains(_self) && ItemsSource != null && SelectedItems != null) update();
            } else {
                // A plain click only moves the blue highlight and the anchor to this box.
                foreach(CheckBox cb in ItemsPanel.Children) cb.Foreground = Brushes.Black;
                _self.Foreground = Brushes.Blue;
                if(!isRangeSelecting) {
                    var ss2 = (sender as CheckBox).Tag;
                    List<ValueTuple<object, IList>> mySelectes = new List<ValueTuple<object, IList>>();
                    foreach(ValueTuple<object, IList> _s in SelectedItems as IEnumerable) {
                        var vvL = new List<object>();
                        foreach(var _s2 in _s.Item2 as IEnumerable<object>) vvL.Add(_s2);
                        // The box's new IsChecked decides the edit, and an indeterminate value
                        // counts as unchecked. Each group's list is copied, then the item is
                        // removed from or added to it, so after the rebuild the box is either
                        // checked or unchecked, never mixed.
                        if(vvL.Contains(_self.Tag) && (_self.IsChecked ?? false) == false) vvL.Remove(ss2);
                        if(!vvL.Contains(_self.Tag) && (_self.IsChecked ?? false) == true) vvL.Add(ss2);
                        mySelectes.Add(new ValueTuple<object, IList>(_s.Item1, vvL));
                    }
                    lastClicked = _self;
                    isUpdating = false;
                    SelectedItems = mySelectes.ToArray();
                }
            }
        }
    }
}
