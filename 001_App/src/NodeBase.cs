/*
 * Builds and drives one collapsible filter panel for a named node: the values it lists come from
 * the abstract ResolveValues, which each subclass implements. Populate gathers the distinct,
 * sorted values for all rooms and hands them to BuildPanel. BuildPanel creates the WPF controls
 * only once, then rebinds the list, reusing earlier ChangeArgs so their state carries over. User
 * actions are passed to the owner through the four callbacks given to the constructor.
 * GetDisplayInfo, CollectMatches and CollectMatchingItems later read the bound ChangeArgs to
 * decide how elements are shown or which elements match the selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Concurrent;
using App.Views;

[Serializable()]
abstract partial class NodeBase
{
    internal ResourceKey Context;
    internal Border Container;
    protected CheckBox OptionOneCheckBox;
    protected CheckBox OptionTwoCheckBox;
    internal LabeledButton ClearButton;
    internal LabeledButton SelectAllButton;
    protected MultiSelectListControl ItemList;
    protected SearchTextBox SearchBox;
    String nodeName;
    Boolean isPropertyNode;
    Boolean optionOne;
    Boolean optionTwo;
    /// <summary>
    /// Registry passed to the constructor; ItemSource is only another name for this same reference.
    /// </summary>
    protected ItemRegistry Owner;
    protected ItemRegistry ItemSource => Owner;
    /// <summary>
    /// Memo for GetDisplayInfo, keyed by the (room, element) pair; it is rebuilt whenever a
    /// different RegionBuilder2 is passed in, and it is null after deserialization.
    /// </summary>
    [NonSerialized()]
    ConcurrentDictionary<Tuple<Object, Object>, ChangeArgs> cache;
    [NonSerialized()]
    RegionBuilder2 cachedKey;

    /// <summary>
    /// Invoked with no arguments when item states or the second checkbox change, so the owner can
    /// refresh.
    /// </summary>
    Action changedCallback;
    Action<NodeBase> selectAllCallback;
    /// <summary>
    /// Receives this node, a flag and the affected ChangeArgs; the search box passes true or false
    /// with null args, while item changes pass their own flag and args.
    /// </summary>
    Action<NodeBase, Boolean, ChangeArgs> changedWithFlagsCallback;
    Action<NodeBase> removeCallback;
    /// <summary>
    /// The same collection that BuildPanel binds to ItemList; it is not serialized.
    /// </summary>
    [NonSerialized()]
    internal IEnumerable<object> Items;

    /// <summary>
    /// Stores the name, owner and callbacks, then appends itself to list; the list is not checked
    /// for duplicates, so constructing twice registers twice.
    /// </summary>
    internal NodeBase(ItemRegistry tabControl, List<NodeBase> list, String name, Action refresh, Action<NodeBase> all, Action<NodeBase, bool, ChangeArgs> trigger, Boolean isProperty, Action<NodeBase> remove)
    {
        nodeName = name;
        Owner = tabControl;
        isPropertyNode = isProperty;

        this.changedCallback = refresh;
        this.selectAllCallback = all;
        this.changedWithFlagsCallback = trigger;
        this.removeCallback = remove;

        list.Add(this);
    }
    /// <summary>
    /// Copies the checkbox states into the plain fields; a checkbox that has not been built yet
    /// counts as false, and reading .Value requires the checkbox to hold true or false rather than
    /// null.
    /// </summary>
    internal void RefreshCheckStates()
    {
        if (OptionOneCheckBox != null)
        {
            this.optionOne = OptionOneCheckBox.IsChecked.Value;
        }
        else
        {
            this.optionOne = false;
        }

        if (OptionTwoCheckBox != null)
        {
            this.optionTwo = OptionTwoCheckBox.IsChecked.Value;
        }
        else
        {
            this.optionTwo = false;
        }
    }
    internal Boolean GetOptionOne() => this.optionOne;
    internal void SetOptionOne(Boolean b) => this.optionOne = b;
    internal Boolean GetOptionTwo() => this.optionTwo;
    internal void SetOptionTwo(Boolean b) => this.optionTwo = b;

    override public String ToString() => nodeName;
    protected abstract IEnumerable<Object> ResolveValues(ViewDisplayState p0, Object p1, RegionBuilder2 p2, Object p3, Boolean p4);
    internal abstract Object FindValue(String p0, RegionBuilder2 p1);
    /// <summary>
    /// Resolves the values for every room and concatenates them; rooms that return null are
    /// skipped. For example, rooms giving [2,1] and [1,3] produce [2,1,1,3], then Distinct gives
    /// [2,1,3] and Sort gives [1,2,3].
    /// </summary>
    internal void Populate(ViewDisplayState doc, IEnumerable<Object> allRooms, StackPanel treeViewItem_Parent, RegionBuilder2 document_Name, ItemGroup dre)
    {
        List<Object> items = new List<Object>();
        foreach (Object room in allRooms)
        {
            IEnumerable<Object> items2 = this.ResolveValues(doc, room, document_Name, null, false);
            if (items2 != null)
            {
                items.AddRange(items2);
            }
        }
        items = new List<Object>(items.Distinct());
        // List.Sort uses the default comparer, so the resolved values must be mutually comparable
        // or Sort throws InvalidOperationException.
        items.Sort();
        BuildPanel(treeViewItem_Parent, document_Name, dre, new IEnumerable<Object>[] { items });
    }
    /// <summary>
    /// Creates the controls only while Container is null; later calls skip the whole block and only
    /// rebind the list from arrays, so the controls and their handlers are attached once per node.
    /// </summary>
    protected void BuildPanel(StackPanel treeViewItem_Parent, RegionBuilder2 document_ElementIdReference, ItemGroup dre, IEnumerable<Object>[] arrays)
    {
        if (this.Container == null)
        {
            StackPanel treeViewItem_Child = new StackPanel() { Orientation = Orientation.Vertical, Margin = new Thickness(2), MinWidth = 150 };

            OptionOneCheckBox = new CheckBox();
            OptionOneCheckBox.Click += TreeViewItem_CheckBox_All_Loaded;
            OptionOneCheckBox.Content = "全选";
            OptionOneCheckBox.Height = 25;

            OptionTwoCheckBox = new CheckBox();
            OptionTwoCheckBox.Click += TreeViewItem_CheckBox_Auto_Loaded;
            OptionTwoCheckBox.Content = "自动";
            OptionTwoCheckBox.Height = 25;

            // When an ItemGroup is given, the checkboxes start from the saved ItemState whose
            // label equals Context's text; Context must therefore be set before this runs with a
            // non-null dre.
            if (dre != null)
            {
                ItemState element_Is_Checked_I = dre.GetItems().Where(i => i.GetLabel() == Context.GetText().ToString()).FirstOrDefault();
                if (element_Is_Checked_I != null)
                {
                    OptionOneCheckBox.IsChecked = element_Is_Checked_I.GetIsDefault();
                    OptionTwoCheckBox.IsChecked = element_Is_Checked_I.GetIsEnabled();
                }
            }

            SearchBox = new SearchTextBox();
            // The search box actions report to the owner through changedWithFlagsCallback, with
            // true for the primary action and false for the secondary one, and no ChangeArgs.
            SearchBox.SetPrimaryAction(() =>
            {
                this.changedWithFlagsCallback?.Invoke(this, true, null);
            });

            SearchBox.SetSecondaryAction(() =>
            {
                this.changedWithFlagsCallback?.Invoke(this, false, null);
            });

            SearchBox.Text = "选择列表中含有该文字的对象！";

            ItemList = new MultiSelectListControl();

            treeViewItem_Child.Children.Add(OptionOneCheckBox);
            treeViewItem_Child.Children.Add(OptionTwoCheckBox);
            treeViewItem_Child.Children.Add(SearchBox);
            treeViewItem_Child.Children.Add(ItemList);

            Container = new Border { BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(4), BorderBrush = Brushes.Black, Margin = new Thickness(2, 0, 2, 0) };
            // The grid has three columns (1*, 1*, 20 px) and two rows (0.8*, 1*); at 90 px height
            // the rows get 40 and 50 px. The two buttons and the remove icon sit in the top row,
            // and the drop-down spans all three columns of the bottom row.
            Grid grid_L = new Grid();
            Container.Child = grid_L;
            System.Windows.Controls.ColumnDefinition columnDefinition = new ColumnDefinition();
            columnDefinition.Width = new GridLength(1, GridUnitType.Star);
            grid_L.ColumnDefinitions.Add(columnDefinition);
            System.Windows.Controls.ColumnDefinition columnDefinition_1 = new ColumnDefinition();
            columnDefinition_1.Width = new GridLength(1, GridUnitType.Star);
            grid_L.ColumnDefinitions.Add(columnDefinition_1);
            System.Windows.Controls.ColumnDefinition columnDefinition_2 = new ColumnDefinition();
            columnDefinition_2.Width = new GridLength(20, GridUnitType.Pixel);
            grid_L.ColumnDefinitions.Add(columnDefinition_2);
            System.Windows.Controls.RowDefinition rowDefinition = new RowDefinition();
            rowDefinition.Height = new GridLength(0.8, GridUnitType.Star);
            grid_L.RowDefinitions.Add(rowDefinition);
            System.Windows.Controls.RowDefinition rowDefinition_1 = new RowDefinition();
            rowDefinition_1.Height = new GridLength(1, GridUnitType.Star);
            grid_L.RowDefinitions.Add(rowDefinition_1);

            DropDownButton treeViewItem = new DropDownButton();
            grid_L.Children.Add(treeViewItem);
            treeViewItem.Closed += TreeViewItem_Closed;
            treeViewItem.Opened += TreeViewItem_Opened;
            treeViewItem.BorderThickness = new Thickness(0);
            treeViewItem.Background = Brushes.Orange;
            treeViewItem.Content = nodeName;

            treeViewItem.DropDownContent = treeViewItem_Child;
            treeViewItem.Margin = new Thickness(1);
            Grid.SetColumn(treeViewItem, 0);
            Grid.SetColumnSpan(treeViewItem, 3);
            Grid.SetRow(treeViewItem, 1);

            // The button stored in ClearButton is wired to OnClearClicked, and the one stored in
            // SelectAllButton to OnSelectAllClicked.
            ClearButton = new LabeledButton();


            grid_L.Children.Add(ClearButton);
            ClearButton.GetActionButton().Content = "全选树内";
            ClearButton.ToolTip = "全选树形控件中的所有对象！";
            ClearButton.Margin = new Thickness(1);
            ClearButton.Padding = new Thickness(1);
            Grid.SetColumn(ClearButton, 0);
            Grid.SetRow(ClearButton, 0);
            ClearButton.ActionButton.Click += OnClearClicked;

            SelectAllButton = new LabeledButton();
            grid_L.Children.Add(SelectAllButton);
            SelectAllButton.GetActionButton().Content = "全选树外";
            SelectAllButton.ToolTip = "全选CAD中未被树形控件选中的对象！";
            SelectAllButton.Margin = new Thickness(1);
            SelectAllButton.Padding = new Thickness(1);
            Grid.SetColumn(SelectAllButton, 1);
            Grid.SetRow(SelectAllButton, 0);
            SelectAllButton.ActionButton.Click += OnSelectAllClicked;

            Button treeViewItem_Remove = new Button();
            treeViewItem_Remove.ToolTip = "将项目移除工具且恢复为默认状态！";
            grid_L.Children.Add(treeViewItem_Remove);
            treeViewItem_Remove.Background = Brushes.Transparent;
            treeViewItem_Remove.BorderThickness = new Thickness(0);
            Uri iconUri = new Uri(@"Resources\Gif\close.png", UriKind.Relative);
            Image image = new Image();
            image.Source = new BitmapImage(iconUri);
            image.Width = 18;
            image.Height = 18;
            image.HorizontalAlignment = HorizontalAlignment.Right;
            image.VerticalAlignment = VerticalAlignment.Top;
            treeViewItem_Remove.Content = image;
            treeViewItem_Remove.VerticalAlignment = VerticalAlignment.Stretch;
            treeViewItem_Remove.HorizontalAlignment = HorizontalAlignment.Stretch;
            treeViewItem_Remove.HorizontalContentAlignment = HorizontalAlignment.Right;
            treeViewItem_Remove.VerticalContentAlignment = VerticalAlignment.Top;
            Grid.SetColumn(treeViewItem_Remove, 2);
            Grid.SetRow(treeViewItem_Remove, 0);
            treeViewItem_Remove.Click += treeViewItem_Remove_Click;

            // The border is added to the caller's panel only on first build;
            // treeViewItem_Remove_Click later detaches it from that same panel.
            treeViewItem_Parent.Children.Add(Container);
        }

        // Flattens all non-null arrays in order; a null entry inside arrays is skipped, and a null
        // arrays argument leaves the current binding untouched.
        if (arrays != null)
        {
            ObservableCollection<Object> totalArray = new ObservableCollection<Object>();
            foreach (IEnumerable<Object> array in arrays)
            {
                if (array != null)
                {
                    foreach (Object item in array)
                    {
                        totalArray.Add(item);
                    }
                }
            }
            ObservableCollection<ChangeArgs> oData = new ObservableCollection<ChangeArgs>();
            // Casts the current source back to ObservableCollection<ChangeArgs>; before the first
            // bind it is null and every item gets a fresh ChangeArgs.
            ObservableCollection<ChangeArgs> oldData = (ObservableCollection<ChangeArgs>)ItemList.ItemsSource;
            foreach (var item in totalArray)
            {
                //比对数据，顺延之前的状态
                if (oldData != null)
                {
                    // An existing ChangeArgs whose Data Equals the new value is refreshed and
                    // reused, so its check and display state carries over; new values get a
                    // ChangeArgs wired to changedCallback and OnItemChanged.
                    ChangeArgs e = oldData.Where(i => i.Data.Equals(item)).FirstOrDefault();
                    if (e != null)
                    {
                        e.Refresh();
                        oData.Add(e);
                        continue;
                    }
                }
                oData.Add(new ChangeArgs(item, this.changedCallback, OnItemChanged, dre));
            }

            ItemList.ItemsSource = oData;
            Items = oData;
            // When nothing is selected and the list is not empty, the first item is assigned as
            // the selection and then cleared again, which leaves SelectedItem null.
            if (ItemList.SelectedItem == null)
            {
                if (oData.Any())
                {
                    ItemList.SelectedItem = oData.FirstOrDefault();
                    ItemList.SelectedItem = null;
                }
            }
        }
        UpdateButtonStates();
    }

    private void TreeViewItem_Opened(object sender, RoutedEventArgs e) { }
    private void TreeViewItem_Closed(object sender, RoutedEventArgs e)
    {
        UpdateButtonStates();
    }
    /// <summary>
    /// Enables ClearButton only if at least one list item is selected, and SelectAllButton only if
    /// some bound item is still unchecked; the buttons must already exist, so this relies on
    /// BuildPanel having built the controls.
    /// </summary>
    void UpdateButtonStates() {
        Boolean item_Selected = false;//当前是否选中(不包含非选中)
        Boolean item_NotALlSelected = false;//树外是否选中
        if (ItemList != null)
        {
            IEnumerable<ChangeArgs> items = ItemList.ItemsSource as IEnumerable<ChangeArgs>;
            if (items != null)
            {
                if (items.Any(b => !b.IsChecked))
                {
                    item_NotALlSelected = true;
                }
            }
        }
        if (ItemList != null)
        {
            IEnumerable selectedItems = ItemList.SelectedItems;
            if (selectedItems != null)
            {
                // Looking at the first selected entry is enough to set the flag, so the loop
                // breaks right away.
                foreach (object item in selectedItems)
                {
                    _ = (ChangeArgs)item;
                    item_Selected = true;
                    break;
                }
            }
        }
        ClearButton.IsEnabled = item_Selected;
        SelectAllButton.IsEnabled = item_NotALlSelected;
    }
    /// <summary>
    /// Clears the list selection, unchecks both checkboxes and then notifies the owner through
    /// selectAllCallback; OptionOneCheckBox must already exist.
    /// </summary>
    public void OnClearClicked(Object sender, RoutedEventArgs e)
    {
        if(ItemList!=null)
            ItemList.SelectedItems = null;

        OptionOneCheckBox.IsChecked = false;
        OptionTwoCheckBox.IsChecked = false;

        this.selectAllCallback?.Invoke(this);
        UpdateButtonStates();
    }
    /// <summary>
    /// Checks and notifies every bound item one by one, then fires changedCallback once for the
    /// whole batch rather than once per item.
    /// </summary>
    public void OnSelectAllClicked(Object sender, RoutedEventArgs e)
    {
        if (ItemList != null)
        {
            IEnumerable<ChangeArgs> items = ItemList.ItemsSource as IEnumerable<ChangeArgs>;
            if (items != null)
            {
                foreach (ChangeArgs item in items)
                {
                    item.IsChecked = true;
                    item.NotifyChanged();
                }
                this.changedCallback?.Invoke();
            }
        }
        UpdateButtonStates();
    }
    /// <summary>
    /// Detaches the border from its parent panel and then tells the owner through removeCallback;
    /// Container itself stays set, so a later BuildPanel call would not rebuild it.
    /// </summary>
    private void treeViewItem_Remove_Click(object sender, RoutedEventArgs e) {
        if (Container != null)
        {
            StackPanel stackPanel = this.Container.Parent as StackPanel;
            if (stackPanel != null)
            {
                stackPanel.Children.Remove(this.Container);
            }
        }
        this.removeCallback?.Invoke(this);
    }
    /// <summary>
    /// Re-reads every bound ChangeArgs via Refresh and then recomputes which buttons are enabled.
    /// </summary>
    internal void RefreshItems()
    {
        if (ItemList != null)
        {
            IEnumerable<ChangeArgs> items = ItemList.ItemsSource as IEnumerable<ChangeArgs>;
            if (items != null)
            {
                foreach (ChangeArgs item in items)
                {
                    item.Refresh();
                }
            }
        }
        UpdateButtonStates();
    }
    /// <summary>
    /// Passed to every ChangeArgs so that item-level changes reach the owner with this node
    /// attached.
    /// </summary>
    void OnItemChanged(Boolean flag, ChangeArgs args)
    {
        if (this.changedWithFlagsCallback != null)
        {
            this.changedWithFlagsCallback.Invoke(this, flag, args);
        }
    }

    private void TreeViewItem_CheckBox_Auto_Loaded(object sender, RoutedEventArgs e) { this.changedCallback?.Invoke(); }
    private void TreeViewItem_CheckBox_All_Loaded(object sender, RoutedEventArgs e) { this.selectAllCallback?.Invoke(this); }

    /// <summary>
    /// Writes the checkbox only when the value differs; setting IsChecked in code does not raise
    /// Click, so this does not call back into selectAllCallback.
    /// </summary>
    internal void SyncOptionOne(Boolean b)
    {
        if (OptionOneCheckBox.IsChecked.Value != b)
        {
            OptionOneCheckBox.IsChecked = b;
        }
    }
    /// <summary>
    /// Returns the visibility flag, colour and text for one element in a room. The flag is true
    /// only when no bound item whose Data is among the room's values has IsShow false; colour and
    /// text come from the item matching the element's own values.
    /// </summary>
    internal (Boolean flag, System.Drawing.Color c, String[] ss) GetDisplayInfo(ViewDisplayState document, Object room, RegionBuilder2 document_ElementIdReference, Object element)
    {
        IEnumerable<Object> elements = this.ResolveValues(document, room, document_ElementIdReference, null, false);
        IEnumerable<Object> elements2 = this.ResolveValues(document, room, document_ElementIdReference, element, true);

        // A new RegionBuilder2 invalidates every cached pair, because the resolved values depend
        // on it.
        if (cachedKey != document_ElementIdReference)
        {
            cache = new ConcurrentDictionary<Tuple<Object, Object>, ChangeArgs>();
            cachedKey = document_ElementIdReference;
        }
        ChangeArgs found = null;
        // A cached null entry fails the v != default test and is computed again below. A cached
        // item that is no longer in the list falls through and returns its own IsShow, Color and
        // Text.
        if (cache.TryGetValue(new Tuple<Object, Object>(room, element), out var v) && v != default)//缓存提升效率
        {
            found = v;
            var cachedData = ItemList?.ToObservableItems();
            if (cachedData != null && cachedData.Contains(found))
            {
                return (!cachedData.Where(b => elements.Contains(b.Data)).Any(z => !z.IsShow), found.Color, new[] { found.Text });
            }
        }
        else if (ItemList != null)
        {
            var oldData = ItemList.ToObservableItems();
            if (oldData != null)
            {
                var all = oldData.Where(b => elements.Contains(b.Data));
                found = oldData.Where(b => elements2.Contains(b.Data)).FirstOrDefault();
                // Null is stored as well, so a later call knows this pair was already looked up
                // and recomputes it.
                cache[new Tuple<Object, Object>(room, element)] = found;//也许是空的值，也需要赋值，加快速度
                if (found != default)
                {
                    return (!all.Any(z => !z.IsShow), found.Color, new[] { found.Text });
                }
            }
        }

        // When no bound item matches, a detached ChangeArgs is built from the first value of
        // elements2 (null if there is none) and cached, so this pair gets the same defaults every
        // time.
        if (found == default)
        {
            found = new ChangeArgs(elements2.FirstOrDefault(), null, OnItemChanged, null);
            cache[new Tuple<Object, Object>(room, element)] = found;
        }
        return (found.IsShow, found.Color, new[] { found.Text });
    }

    internal bool HasSelection() => this.ItemList != null && this.ItemList.SelectedItems != null && this.ItemList.SelectedItems.Count != 0;
    /// <summary>
    /// If e is given, only its Data is returned; otherwise the Data of all selected items is
    /// returned. Either way the result is empty when ItemList or its SelectedItems is null.
    /// </summary>
    internal List<Object> GetSelectedData(ChangeArgs e)
    {
        List<Object> list_SelectItem = new List<Object>();
        if (this.ItemList != null)
        {
            if (this.ItemList.SelectedItems != null)
            {
                if (e != default)
                {
                    list_SelectItem.Add(e.Data);
                }
                else
                {
                    foreach (ChangeArgs item in this.ItemList.SelectedItems)
                    {
                        list_SelectItem.Add(item.Data);
                    }
                }
            }
        }
        return list_SelectItem;
    }
    /// <summary>
    /// Keeps each element whose own resolved values contain any selected value; datam, when not
    /// null, replaces the selection. For example, with selected [1], an element resolving to [1,3]
    /// is kept and one resolving to [2] is not. ResolveValues runs once per element per selected
    /// value.
    /// </summary>
    internal HashSet<Object> CollectMatches(ViewDisplayState document, IEnumerable<Object> allElements, RegionBuilder2 document_ElementIdReference, ChangeArgs selected, List<Object> datam)
    {
        //"树外"
        List<Object> selectItems = datam == null ? GetSelectedData(selected) : datam;
        HashSet<Object> hashSet = new HashSet<Object>();
        foreach (Object item in allElements.Where(s => selectItems.Any(j => this.ResolveValues(document, s, document_ElementIdReference, null, false).Contains(j))))
        {
            hashSet.Add(item);
        }
        return hashSet;
    }
    /// <summary>
    /// Works in the opposite direction to CollectMatches: it resolves each chosen value j and keeps
    /// the elements contained in that result.
    /// </summary>
    internal HashSet<Object> CollectMatchingItems(ViewDisplayState document, String cn, IEnumerable<Object> allElements, RegionBuilder2 document_ElementIdReference, ChangeArgs selected)
    {
        List<Object> selectItems = new List<Object>();
        if (this.ItemList != null)
        {
            if (this.ItemList.SelectedItems != null)
            {
                // Without a specific item, every bound item whose Data is an ItemId labelled cn is
                // taken, whether or not it is selected, but only while SelectedItems is not null.
                if (selected != default)
                {
                    selectItems.Add(selected.Data);
                }
                else
                {
                    foreach (ChangeArgs item in this.ItemList.ItemsSource)
                    {
                        if (item.Data is CalcerContracts.D.A.ItemId z && z.GetLabel() == cn)
                        {
                            selectItems.Add(item.Data);
                        }
                    }
                }
            }
        }
        HashSet<Object> hashSet = new HashSet<Object>();
        foreach (Object item in allElements.Where(s => selectItems.Any(j => this.ResolveValues(document, j, document_ElementIdReference, null, false).Contains(s))))
        {
            hashSet.Add(item);
        }
        return hashSet;
    }

    /// <summary>
    /// NumericValue items are shown by their Value; any other item uses its ToString, so a null
    /// item throws.
    /// </summary>
    internal String GetItemText(Object item)
    {
        if (item is NumericValue s)
        {
            return s.Value.ToString();
        }
        return item.ToString();
    }
}
