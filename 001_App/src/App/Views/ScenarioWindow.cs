namespace App.Views
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Baml2006;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shell;
    using PrilaFens;
    using PrilaFens.UI;
    using DaDB.UI;
    using Fluent;
    using Dialogs;
    using System.Security.Policy;
    using System.Windows.Media.Converters;

    /// <summary>
    /// Interaction logic for UI_ScenarioWindow.xaml
    /// </summary>
    public sealed class ScenarioWindow : Fluent.RibbonWindow, AUDD, IComponentConnector
    {
        internal bool WindowResultOk;

        private AnnotationToolCommand _parentBuilding;

        private string _menuGroupName;

        private IEnumerable<IDisplayable> _menuGroup;

        private CalcerDescriptor _scenarioParameter;

        private PropertyItemCollection _multiSelection;

        internal global::Fluent.Button DeleteButton;

        internal global::Fluent.Button DuplicateButton;

        internal global::Fluent.Button ExportButton;

        internal global::Fluent.Button ImportButton;

        internal global::Fluent.Button CloneButton;

        internal global::Fluent.RibbonGroupBox CommandsGroupBox;

        internal global::Fluent.RibbonGroupBox MenuGroupBox;

        internal global::Fluent.Button HelpButton;

        internal global::PrilaFens.UI.UC_Properties BuildingProperties;

        internal global::System.Windows.Controls.ListBox listBox1;

        internal DynamicDataGrid dataGrid1;

        internal global::PrilaFens.UI.UC_Properties2 PropertiesPanel;

        private bool _contentLoaded;

        internal List<object> _previousItems = new List<object>();

        internal ScenarioWindow(AnnotationToolCommand parentBuilding, object editingObject, CalcerDescriptor ScParam, bool ModeH = true, IEnumerable<IDisplayable> MenuGroup = null, string MenuGroupName = "", object Increment = null, bool Deleteable = true)
        {
            this.InitializeComponent();
            this._scenarioParameter = ScParam;
            ((INotifyCollectionChanged)this.listBox1.Items).CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnItemsCollectionChanged);

            this.DuplicateButton.Command = BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate;

            if (Deleteable)
            {
                this.DeleteButton.Command = BuildingDB.Commands.Scenarios.ComDelete.Delete;
            }
            else
            {
                this.DeleteButton.IsEnabled = false;
            }

            if (Increment != null)
            {
                this.ExportButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Export;
                this.ImportButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Import;
                this.ImportButton.CommandParameter = Increment;
                this.CloneButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Clone;
            }
            else
            {
                this.ExportButton.Visibility = Visibility.Collapsed;
                this.ImportButton.Visibility = Visibility.Collapsed;
                this.CloneButton.Visibility = Visibility.Collapsed;
            }

            this._menuGroup = MenuGroup;
            this._menuGroupName = MenuGroupName;
            this.Title = ScParam.Title;

            this._parentBuilding = parentBuilding;
            this.DataContext = editingObject;
            if (parentBuilding != null)
            {
                 parentBuilding.CM.AttachWindow(this, false);
                this.BuildingProperties.DataContext = parentBuilding.CM;
            }

            if (editingObject is IEditableCollection vec)
            {
                if (vec.GetSource() == ViewMode.Mult)
                {
                    this.dataGrid1.Visibility = Visibility.Visible;
                    this.listBox1.Visibility = Visibility.Collapsed;
                    if (ModeH)
                    {
                        this.dataGrid1.SelectionMode = SelectionMode.Extended;
                    }

                    this.PropertiesPanel.SetBinding(FrameworkElement.DataContextProperty, new Binding("SelectedItem") { Source = this.dataGrid1 });
                    this.DeleteButton.SetBinding(ButtonBase.CommandParameterProperty, new Binding("[ComDeleteParameterOption]") { Source = this.dataGrid1 });
                }
                else
                {
                    if (ModeH)
                    {
                        this.listBox1.SelectionMode = SelectionMode.Extended;
                    }
                }

                var commands = vec.GetCommands();

                foreach (ItemCommand command in commands)
                {
                    CommandButton button = new CommandButton();

                    if (command.GetName() != string.Empty)
                    {
                        button.Icon = ("/PrilaFens;component/Resources/" + command.GetName()) + ".png";
                        button.LargeIcon = ("/PrilaFens;component/Resources/" + command.GetName()) + ".png";
                    }

                    button.CanAddToQuickAccessToolBar = false;
                    button.Header = command.GetTitle();
                    button.HelpKey = command.GetTarget().GetOwner().GetKey().ToString();
                    button.SetTarget(command.GetTarget());

                    if (vec.GetSource() == ViewMode.Mult)
                    {
                        button.SetBinding(FrameworkElement.TagProperty, new Binding("[ComDeleteParameterOption]") { Source = this.dataGrid1, Mode = BindingMode.OneWay });
                    }
                    else
                    {
                        button.SetBinding(FrameworkElement.TagProperty, new Binding("[ComDeleteParameterOption]") { Source = this.listBox1, Mode = BindingMode.OneWay });
                    }

                    var ContextualRibbonCommand = new RoutedUICommand("X", "X", typeof(ScenarioWindow), new InputGestureCollection());
                    button.Command = ContextualRibbonCommand;
                    if (vec.GetSource() == ViewMode.Mult)
                    {
                        button.SetBinding(ButtonBase.CommandParameterProperty, new Binding("[ComDeleteParameterOption]") { Source = this.dataGrid1, Mode = BindingMode.OneWay });
                    }
                    else
                    {
                        button.SetBinding(ButtonBase.CommandParameterProperty, new Binding("[ComDeleteParameterOption]") { Source = this.listBox1, Mode = BindingMode.OneWay });
                    }

                    var ContextualRibbonCommandBinding = new CommandBinding(ContextualRibbonCommand);
                    ContextualRibbonCommandBinding.Executed += command.OnExecuted;
                    ContextualRibbonCommandBinding.CanExecute += command.OnCanExecute;
                    this.CommandBindings.Add(ContextualRibbonCommandBinding);
                    this.CommandsGroupBox.Items.Add(button);
                }

                if (MenuGroup != null)
                {
                    this.MenuGroupBox.Header = MenuGroupName;
                    this.MenuGroupBox.Visibility = Visibility.Visible;

                    foreach (var item in MenuGroup)
                    {
                        FrameworkElementFactory factory, factory2;
                        var editor = ColumnTemplateBuilder.CreateEditor(item, false, null, out factory, out factory2);
                        if (editor != null)
                        {

                           DockPanel dockPanel = new DockPanel();
                            dockPanel.LastChildFill = true;
                            dockPanel.Height = 56;
                            dockPanel.MinWidth = 100;
                            dockPanel.Margin = new Thickness(3);

                            var label = new Label();
                            label.Content = item.GetHeader();
                            label.ToolTip = item.GetDisplayName();
                            label.HorizontalAlignment = HorizontalAlignment.Center;

                            DockPanel.SetDock(label, Dock.Bottom);

                            dockPanel.Children.Add(label);
                            dockPanel.Children.Add(editor);

                            this.MenuGroupBox.Items.Add(dockPanel);
                        }
                    }
                }
            }
        }

        bool AUDD.IsAccepted()
        {
            return this.WindowResultOk;
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IEnumerable<object> newItems = this.listBox1.ItemsSource.Cast<object>().Except(this._previousItems);
            if (newItems.Count() == 1)
            {
                this.listBox1.SelectedItem = newItems.First();
            }

            this._previousItems = new List<object>(this.listBox1.ItemsSource.Cast<object>());
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {

            this.WindowResultOk = true;
            this.Close();
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._multiSelection != null)
            {
                ((IResettable)this._multiSelection).Reset();
            }

            if (this.listBox1.SelectedItems.Count == 0)
            {
                this.PropertiesPanel.DataContext = null;
            }
            else
            if (this.listBox1.SelectedItems.Count == 1)
            {
                this.PropertiesPanel.DataContext = this.listBox1.SelectedItem;
            }
            else if (this.listBox1.SelectedItems.Count > 1)
            {
                this._multiSelection = new PropertyItemCollection(this.listBox1.SelectedItems.Cast<IPropertyEntryList>().ToArray());
                this.PropertiesPanel.DataContext = this._multiSelection;
            }
        }

        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._multiSelection != null)
            {
                ((IResettable)this._multiSelection).Reset();
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                this.PropertiesPanel.DataContext = null;
            }
            else
            if (this.dataGrid1.SelectedItems.Count == 1)
            {
                this.PropertiesPanel.DataContext = this.dataGrid1.SelectedItem;
            }
            else if (this.dataGrid1.SelectedItems.Count > 1)
            {
                this._multiSelection = new PropertyItemCollection(this.dataGrid1.SelectedItems.Cast<IPropertyEntryList>().ToArray());
                this.PropertiesPanel.DataContext = this._multiSelection;
            }
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            RibbonContextMenu.ShowHelpWindow(new string[] { this._scenarioParameter.GetOwner().GetKey().ToString() });
        }
        #region Look Up
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;

            Uri resourceLocator = new Uri("/PrilaFenSv1;component/ui/input/ui_scenariowindow.xaml", UriKind.Relative);

            Application.LoadComponent(this, resourceLocator);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.DeleteButton = (Fluent.Button)target;
                    return;
                case 2:
                    this.DuplicateButton = (Fluent.Button)target;
                    return;
                case 3:
                    this.ExportButton = (Fluent.Button)target;
                    return;
                case 4:
                    this.ImportButton = (Fluent.Button)target;
                    return;
                case 5:
                    this.CloneButton = (Fluent.Button)target;
                    return;
                case 6:
                    this.CommandsGroupBox = (Fluent.RibbonGroupBox)target;
                    return;
                case 7:
                    this.MenuGroupBox = (Fluent.RibbonGroupBox)target;
                    return;
                case 8:
                    this.HelpButton = (Fluent.Button)target;
                    this.HelpButton.Click += new RoutedEventHandler(this.Help_Click);
                    return;
                case 9:
                    this.BuildingProperties = (global::PrilaFens.UI.UC_Properties)target;
                    return;
                case 10:
                    this.listBox1 = (System.Windows.Controls.ListBox)target;
                    this.listBox1.SelectionChanged += new SelectionChangedEventHandler(this.listBox1_SelectionChanged);
                    return;
                case 11:
                    this.dataGrid1 = (DynamicDataGrid)target;
                    return;
                case 12:
                    this.PropertiesPanel = (global::PrilaFens.UI.UC_Properties2)target;
                    return;
                case 13:
                    ((System.Windows.Controls.Button)(target)).Click += new RoutedEventHandler(this.OkButton_Click);
                    return;
                case 14:
                    ((System.Windows.Controls.Button)(target)).Click += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
                    {
                        this.WindowResultOk = false;
                        this.Close();
                    });
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal global::System.Delegate _CreateDelegate(global::System.Type delegateType, string handler)
        {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        #endregion
    }
}
