/*
 * Builds a ribbon dialog and a user control that each show a collection's items, show the selected
 * item's properties, and turn the collection's actions into command buttons. ScenarioDialog sets
 * all of this up in its constructor. The collection's source mode picks either a data grid or a
 * list, and each action's execute and can-execute handlers are wired to a new routed command whose
 * parameter is bound to the current selection. Selection handlers point the details panel at
 * nothing, one item, or a MultiSelection over several items. OK and Cancel record the result that
 * IsAccepted reports. ScenarioPanel rebuilds its buttons whenever its DataContext changes,
 * grouping actions into split buttons and showing one of three views.
 */
namespace Views
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using PrilaFens.UI;

    public sealed partial class ScenarioDialog : Fluent.RibbonWindow, IF.AUDD
    {
        /// <summary>
        /// Set only by the OK and Cancel handlers, so closing the window any other way leaves it
        /// false.
        /// </summary>
        internal bool DialogAccepted;
        private ColorPalette obj;
        private string valuesHeader;
        private IEnumerable<IF.IDisplayable> valuesToSelect;
        private AnalysisOptions currentUI;
        /// <summary>
        /// Holds the MultiSelection built for the last selection of two or more items. Each
        /// selection change calls Reset on it before the details panel is reassigned.
        /// </summary>
        private MultiSelection su;
        /// <summary>
        /// Snapshot of the list's ItemsSource from the last item change.
        /// listBox1_SelectedItems_CollectionChanged compares against it to find newly added items.
        /// </summary>
        internal List<object> PreviousItems = new List<object>();
        /// <summary>
        /// Nothing is shown until the window is displayed; DialogAccepted stays false unless OK is
        /// clicked. info must not be null because its Title is read unconditionally, and goAction
        /// reads it again later. Action buttons, value pickers and the grid layout are built only
        /// when dataContext is an IF.IEditableCollection.
        /// </summary>
        internal ScenarioDialog(ColorPalette context, object dataContext, AnalysisOptions info, bool multiSelect = true, IEnumerable<IF.IDisplayable> valuesToSelect = null, string valuesHeader = "", object ioParameter = null, bool canDelete = true)
        {
            // Must run first so that the named elements used below exist.
            InitializeComponent();
            // Kept for goAction, which reads the help id from it. The handler subscribed next is
            // attached before DataContext is assigned, so item changes that follow from that
            // assignment are observed.
            currentUI = info;
            ((INotifyCollectionChanged)ScenarioList.Items).CollectionChanged += listBox1_SelectedItems_CollectionChanged;

            DuplicateButton.Command = BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate;
            // When deletion is not allowed, the button gets no command and is disabled rather than
            // hidden.
            if (canDelete)
                DeleteButton.Command = BuildingDB.Commands.Scenarios.ComDelete.Delete;
            else
                DeleteButton.IsEnabled = false;

            // A non-null ioParameter is the only switch for the export, import and clone buttons;
            // without it all three are collapsed.
            if (ioParameter != null)
            {
                ExportButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Export;
                ImportButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Import;

                // Only Import receives ioParameter; Export and Clone get no command parameter
                // here.
                ImportButton.CommandParameter = ioParameter;

                CloneButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Clone;
            }
            else
            {
                ExportButton.Visibility = Visibility.Collapsed;
                ImportButton.Visibility = Visibility.Collapsed;
                CloneButton.Visibility = Visibility.Collapsed;
            }
            this.valuesToSelect = valuesToSelect;
            this.valuesHeader = valuesHeader;
            // Throws if info is null.
            Title = info.Title;
            this.obj = context;
            DataContext = dataContext;

            // With a null context, no attach happens and PropertiesPanel keeps whatever
            // DataContext it inherits.
            if (context != null)
            {
                // The second argument passed to Attach is false here.
                context.CM.Attach(this, false);
                PropertiesPanel.DataContext = context.CM;
            }

            // Any other dataContext type gets the plain layout with no action buttons, no value
            // pickers and no grid.
            if (dataContext is IF.IEditableCollection cdf)
            {

                // Grid mode: the data grid replaces the list. The details panel and the delete
                // button follow the grid's SelectedItem through bindings, whereas in list mode
                // listBox1_SelectionChanged sets the details panel.
                if (cdf.GetSource() == ViewMode.None)
                {
                    ItemDataGrid.Visibility = Visibility.Visible;
                    ScenarioList.Visibility = Visibility.Collapsed;
                    // When multiSelect is false, the selection mode is not touched here, so the
                    // control keeps its existing mode.
                    if (multiSelect == true)
                        ItemDataGrid.SelectionMode = SelectionMode.Extended;
                    DetailsPanel.SetBinding(DataContextProperty, new Binding("SelectedItem") { Source = ItemDataGrid });
                    DeleteButton.SetBinding(Button.CommandParameterProperty, new Binding("SelectedItem") { Source = ItemDataGrid });

                }
                else if (multiSelect == true)
                    ScenarioList.SelectionMode = SelectionMode.Extended;

                // One ribbon button is created per action the collection returns, and each is
                // added to ScenarioGroupBox in that order.
                foreach (IActionItem flt in cdf.GetCommands())
                {
                    App.Views.CommandButton dd;
                    dd = new App.Views.CommandButton();
                    // The icon path is built from the action's name only when the name is
                    // non-empty; otherwise the button has no icon.
                    if (flt.GetName() != string.Empty)
                    {
                        dd.Icon = @"pack://application:,,,/Resources/" + flt.GetName() + @".bmp";
                        dd.LargeIcon = @"pack://application:,,,/Resources/" + flt.GetName() + @".bmp";
                    }
                    dd.CanAddToQuickAccessToolBar = false;
                    dd.Header = flt.GetTitle();
                    // The help key is the id of the action target's owner, turned into a string.
                    dd.HelpKey = flt.GetTarget().GetOwner().GetId().ToString();
                    dd.SetTarget(flt.GetTarget());

                    // Tag and, below, CommandParameter both track the SelectedItem of whichever
                    // control is visible for the source mode, so the action always receives the
                    // current selection.
                    if (cdf.GetSource() == ViewMode.None)
                        dd.SetBinding(FrameworkElement.TagProperty, new Binding("SelectedItem") { Source = ItemDataGrid, Mode = BindingMode.OneWay });
                    else
                        dd.SetBinding(FrameworkElement.TagProperty, new Binding("SelectedItem") { Source = ScenarioList, Mode = BindingMode.OneWay });

                    // A new RoutedUICommand instance is made for every action. All of them share
                    // the same text, but each CommandBinding matches only its own instance, so a
                    // click reaches just that action's handlers.
                    var command = new RoutedUICommand(ResourceStrings.Get(-684923114), ResourceStrings.Get(-684923114), typeof(ScenarioDialog), new InputGestureCollection());
                    dd.Command = command;

                    if (cdf.GetSource() == ViewMode.None)
                        dd.SetBinding(Button.CommandParameterProperty, new Binding("SelectedItem") { Source = ItemDataGrid, Mode = BindingMode.OneWay });
                    else

                        dd.SetBinding(Button.CommandParameterProperty, new Binding("SelectedItem") { Source = ScenarioList, Mode = BindingMode.OneWay });

                    // The binding is added to the window's CommandBindings, where the routed
                    // command from a button inside the window is resolved.
                    var b1 = new CommandBinding(command);
                    b1.Executed += flt.OnExecuted; ;
                    b1.CanExecute += flt.OnCanExecute; ;
                    CommandBindings.Add(b1);
                    ScenarioGroupBox.Items.Add(dd);
                }
                // Value pickers are shown only when a list was passed; the group's header comes
                // from valuesHeader.
                if (valuesToSelect != null)
                {
                    ItemGroupBox.Header = valuesHeader;
                    ItemGroupBox.Visibility = Visibility.Visible;
                    foreach (var dd in valuesToSelect)
                    {
                        // Value types for which no editor is created (a null result) are skipped,
                        // so the group can hold fewer pickers than valuesToSelect has entries.
                        UIElement xx = ColumnTemplateBuilder.CreateEditor(dd, false, null, out _, out _);
                        if (xx != null)
                        {
                            DockPanel dockPanel = new DockPanel();
                            // The label is docked to the bottom and added first. The editor is
                            // added last, so LastChildFill gives it the rest of the fixed 56-unit
                            // height.
                            dockPanel.LastChildFill = true;
                            dockPanel.Height = 56;
                            dockPanel.MinWidth = 100;
                            dockPanel.Margin = new Thickness(3);

                            Label _label = new Label();
                            _label.Content = dd.GetHeader();
                            _label.ToolTip = dd.GetDisplayName();
                            _label.HorizontalAlignment = HorizontalAlignment.Center;
                            DockPanel.SetDock(_label, Dock.Bottom);

                            dockPanel.Children.Add(_label);
                            dockPanel.Children.Add(xx);
                            ItemGroupBox.Items.Add(dockPanel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports the flag written by btnOK_Click or btnCancel_Click.
        /// </summary>
        bool IF.AUDD.IsAccepted()
        {
            return DialogAccepted;
        }
        private void listBox1_SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // Finds items in ItemsSource that were not in the previous snapshot. For example, with
            // [A, B] before and [A, B, C] now, only C is new, so C becomes selected. If two items
            // arrive at once, or items are only removed, the selection is left alone.
            var addedItems = ScenarioList.ItemsSource.Cast<object>().Except(PreviousItems);
            if (addedItems.Count() == 1)
            {
                ScenarioList.SelectedItem = addedItems.First();
            }
            // The snapshot is retaken after every change, so the next comparison is against the
            // current contents.
            PreviousItems = ScenarioList.ItemsSource.Cast<object>().ToList();

        } 
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before Close so that it is already true when the closing code runs.
            DialogAccepted = true;
            this.Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogAccepted = false;
            this.Close();
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reset is called on the earlier MultiSelection before a new selection is shown. The
            // field is not cleared, so a later change calls Reset on the same object again.
            if (su != null)
                su.Reset();
            // Zero selected clears the details panel, one shows that item directly, and two or
            // more switch to a new MultiSelection.
            if (ScenarioList.SelectedItems.Count == 0)
            {
                DetailsPanel.DataContext = null;
            }
            else if (ScenarioList.SelectedItems.Count == 1)
            {
                DetailsPanel.DataContext = ScenarioList.SelectedItem;
            }
            else if (ScenarioList.SelectedItems.Count > 1)
            {
                // With two or more items selected, DetailsPanel edits one shared MultiSelection
                // instead of a single item. Every selected item must be an IF.IPropertyEntryList, or the cast
                // throws.
                su = new MultiSelection(ScenarioList.SelectedItems.Cast<IF.IPropertyEntryList>().ToArray());
                DetailsPanel.DataContext = su;

            }
        } 
        /// <summary>
        /// Same three-way rule as listBox1_SelectionChanged, applied to the data grid used in grid
        /// mode.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (su != null)
                su.Reset();
            if (ItemDataGrid.SelectedItems.Count == 0)
            {
                DetailsPanel.DataContext = null;
            }
            else if (ItemDataGrid.SelectedItems.Count == 1)
            {
                DetailsPanel.DataContext = ItemDataGrid.SelectedItem;
            }
            else if (ItemDataGrid.SelectedItems.Count > 1)
            {
                // As in list mode, every selected row must be an IF.IPropertyEntryList, or the
                // cast throws.
                su = new MultiSelection(ItemDataGrid.SelectedItems.Cast<IF.IPropertyEntryList>().ToArray());
                DetailsPanel.DataContext = su;

            }
        }
        private void goAction(object sender, RoutedEventArgs e)
        {
            // The help window receives a single-element array holding the id of the options'
            // definition.
            RibbonContextMenu.ShowHelpWindow(new[] { currentUI.GetDefinition().GetId().ToString() });
        }
    }
    public sealed partial class ScenarioPanel : UserControl
    {
        public ScenarioPanel()
        {
            InitializeComponent();
            // Buttons are built only when the DataContext changes, never in the constructor.
            this.DataContextChanged += UC_Properties3_DataContextChanged;
        }

        /// <summary>
        /// Each DataContext change clears the buttons and command bindings of the previous one
        /// before adding those of the new one.
        /// </summary>
        private void UC_Properties3_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing both collections first keeps actions of an earlier DataContext from staying
            // clickable. This also removes any other command bindings on the control.
            ButtonPanel.Children.Clear();
            CommandBindings.Clear();
            if (DataContext is IF.IEditableCollection Data)
            {
                // Actions are grouped by their group name; groups keep the order in which their
                // first member appears.
                var groupedPropGrids = Data.GetCommands().GroupBy(dx => dx.GetGroup());
                foreach (var item in groupedPropGrids)
                {
                    Fluent.SplitButton splitButton = null;
                    Fluent.Button B2;
                    // A split button is made only for a named group with two or more actions.
                    // Unnamed groups and single-action groups yield plain buttons placed directly
                    // in ButtonPanel.
                    if (item.Key != string.Empty)
                        if (item.Count() > 1)
                        {

                            splitButton = new Fluent.SplitButton();
                        }
                    foreach (var flt in item)
                    {
                        // The first action of a split group becomes the split button's own header
                        // and command. It is not repeated as an item, so a group of three gives
                        // one split button with two items inside.
                        if (splitButton != null && splitButton.Header == null)
                        {
                            if (flt.GetName() != string.Empty)
                            {
                                splitButton.Icon = @"pack://application:,,,/Resources/" + flt.GetName() + @".bmp";
                                splitButton.LargeIcon = @"pack://application:,,,/Resources/" + flt.GetName() + @".bmp";
                            }
                            splitButton.Header = flt.GetTitle();

                            var command = new RoutedUICommand(ResourceStrings.Get(-684923114), ResourceStrings.Get(-684923114), typeof(ScenarioPanel), new InputGestureCollection());
                            splitButton.Command = command;
                            if (Data.GetSource() == ViewMode.None)
                            {
                                splitButton.SetBinding(FrameworkElement.TagProperty, new Binding("SelectedItem") { Source = ResultGrid, Mode = BindingMode.OneWay });
                                splitButton.SetBinding(Button.CommandParameterProperty, new Binding("SelectedItem") { Source = ResultGrid, Mode = BindingMode.OneWay });
                            }
                            else if (Data.GetSource() == ViewMode.One)
                            {
                                splitButton.SetBinding(FrameworkElement.TagProperty, new Binding("SelectedItem") { Source = PrimaryList, Mode = BindingMode.OneWay });
                                splitButton.SetBinding(Button.CommandParameterProperty, new Binding("SelectedItem") { Source = PrimaryList, Mode = BindingMode.OneWay });
                            }
                            else
                            {
                                splitButton.SetBinding(FrameworkElement.TagProperty, new Binding("SelectedItem") { Source = SecondaryList, Mode = BindingMode.OneWay });
                                splitButton.SetBinding(Button.CommandParameterProperty, new Binding("SelectedItem") { Source = SecondaryList, Mode = BindingMode.OneWay });
                            }
                            var b1 = new CommandBinding(command);
                            b1.Executed += flt.OnExecuted; ;
                            b1.CanExecute += flt.OnCanExecute; ;
                            CommandBindings.Add(b1);
                            // The split button's font is made two units smaller than its current
                            // size.
                            splitButton.FontSize = splitButton.FontSize - 2;
                            ButtonPanel.Children.Add(splitButton);
                        }
                        else
                        {
                            // A plain button follows the same routing as the split button: a new
                            // command per action, with Tag and CommandParameter bound to the
                            // visible control's SelectedItem.
                            B2 = new Fluent.Button();
                            if (flt.GetName() != string.Empty)
                            {
                                B2.Icon = @"pack://application:,,,/Resources/" + flt.GetName() + @".bmp";
                                B2.LargeIcon = @"pack://application:,,,/Resources/" + flt.GetName() + @".bmp";
                            }
                            B2.Header = flt.GetTitle();

                            var command = new RoutedUICommand(ResourceStrings.Get(-684923114), ResourceStrings.Get(-684923114), typeof(ScenarioPanel), new InputGestureCollection());
                            B2.Command = command;
                            if (Data.GetSource() == ViewMode.None)
                            {
                                B2.SetBinding(FrameworkElement.TagProperty, new Binding("SelectedItem") { Source = ResultGrid, Mode = BindingMode.OneWay });
                                B2.SetBinding(Button.CommandParameterProperty, new Binding("SelectedItem") { Source = ResultGrid, Mode = BindingMode.OneWay });
                            }
                            else if (Data.GetSource() == ViewMode.One)
                            {
                                B2.SetBinding(FrameworkElement.TagProperty, new Binding("SelectedItem") { Source = PrimaryList, Mode = BindingMode.OneWay });
                                B2.SetBinding(Button.CommandParameterProperty, new Binding("SelectedItem") { Source = PrimaryList, Mode = BindingMode.OneWay });
                            }
                            else
                            {
                                B2.SetBinding(FrameworkElement.TagProperty, new Binding("SelectedItem") { Source = SecondaryList, Mode = BindingMode.OneWay });
                                B2.SetBinding(Button.CommandParameterProperty, new Binding("SelectedItem") { Source = SecondaryList, Mode = BindingMode.OneWay });
                            }
                            var b1 = new CommandBinding(command);
                            b1.Executed += flt.OnExecuted;
                            b1.CanExecute += flt.OnCanExecute;
                            CommandBindings.Add(b1);
                            B2.Padding = new Thickness(-3);
                            B2.Margin = new Thickness(6);
                            // A null splitButton means the action stands alone; otherwise the
                            // button becomes an entry inside the group's split button.
                            if (splitButton == null)
                                ButtonPanel.Children.Add(B2);
                            else
                                splitButton.Items.Add(B2);
                        }



                    }
                }
                // Source mode None shows ResultGrid, One shows PrimaryList, and any other mode
                // shows SecondaryList. If DataContext is not an IF.IEditableCollection, the
                // visibilities stay as they were.
                if (Data.GetSource() == ViewMode.None)
                {
                    ResultGrid.Visibility = Visibility.Visible;
                    PrimaryList.Visibility = Visibility.Collapsed;
                    SecondaryList.Visibility = Visibility.Collapsed;
                }
                else if (Data.GetSource() == ViewMode.One)
                {
                    ResultGrid.Visibility = Visibility.Collapsed;
                    PrimaryList.Visibility = Visibility.Visible;
                    SecondaryList.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ResultGrid.Visibility = Visibility.Collapsed;
                    PrimaryList.Visibility = Visibility.Collapsed;
                    SecondaryList.Visibility = Visibility.Visible;
                }
            }

        }

    }
}
