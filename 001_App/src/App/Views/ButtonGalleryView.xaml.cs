namespace App.Views {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Controls;
    using Fluent;
    using System.Linq;
    using System.Windows.Media.Media3D;
    using Dialogs;
    using System.Windows.Input;
    
    public sealed partial class ButtonGalleryView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal PropertyItemCollection SelectionGroup;
        
        public static readonly DependencyProperty DaTitleWidthProperty =
                     DependencyProperty.Register(StringDecoder.GetString(994815508), typeof(int), typeof(ButtonGalleryView), 
                                                   new FrameworkPropertyMetadata(50));

        public ButtonGalleryView() {
            InitializeComponent();

            PropertiesView.SetBinding(PrilaFens.UI.UC_Properties.DaTitleWidthProperty, new Binding(StringDecoder.GetString(994815508)) {
                Source = this,
                Mode = BindingMode.OneWay
            });

            if (DataContext is IEnumerable<object> list) {
                ItemsListBox.SelectedItem = list.FirstOrDefault();
            }
            ItemsListBox.SelectionChanged += ItemsListBox_SelectionChanged;
            PropertiesView.DataContext = null;
            this.DataContextChanged+=OnDataContextChanged;
        }
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
                
            ItemsPanel.Children.Clear();
            CommandBindings.Clear();
            if (DataContext is IEnumerable<object> list) {
            ItemsListBox.SelectedItem = list.FirstOrDefault();
        }
        if (DataContext is IEditableCollection modifyTypeVar) {

            var menuList = modifyTypeVar.GetCommands();
            foreach (ItemCommand itemX in menuList) {
                var wpBT = new Fluent.Button();
                if (itemX.GetName()!=string.Empty) {
                    wpBT.Icon = StringDecoder.GetString(994813910)+itemX.GetName()+StringDecoder.GetString(994813945);
                    wpBT.LargeIcon = StringDecoder.GetString(994813910)+itemX.GetName()+StringDecoder.GetString(994813945);
                }
                    
                
                wpBT.Header = itemX.GetTitle();
              
                var routedCommand = new RoutedUICommand(StringDecoder.GetString(994813938), StringDecoder.GetString(994813938),typeof(CommandPanel),new InputGestureCollection());
                wpBT.Command = routedCommand;
                wpBT.SetBinding(FrameworkElement.TagProperty, new Binding(StringDecoder.GetString(994813898)) {
                        Source = ItemsListBox,
                        Mode = BindingMode.OneWay
                    });
                
                wpBT.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandParameterProperty, new Binding(StringDecoder.GetString(994813898)) {
                        Source = ItemsListBox,
                        Mode = BindingMode.OneWay
                    });
                CommandBinding commandBinding = new CommandBinding(routedCommand);
                commandBinding.Executed += itemX.OnExecuted;
                commandBinding.CanExecute += itemX.OnCanExecute;
                CommandBindings.Add(commandBinding);
                wpBT.Margin = new Thickness(2);

                ItemsPanel.Children.Add(wpBT);
            }
        }
        }
        private void ItemsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            
            if (SelectionGroup!=null){
                ((IResettable)SelectionGroup).Reset();
            }
            if (ItemsListBox.SelectedItems.Count==0){
                PropertiesView.DataContext=null;
                return;
            }
            if (ItemsListBox.SelectedItems.Count==1){
                PropertiesView.DataContext=ItemsListBox.SelectedItem;
                return;
            }
            if (ItemsListBox.SelectedItems.Count>1){
                var plst=ItemsListBox.SelectedItems.Cast<IPropertyEntryList>().ToArray();
                SelectionGroup=new PropertyItemCollection(plst);
                PropertiesView.DataContext=SelectionGroup;
                return;
            }
        }
 
        /// <summary>
///     DaTitleWidth - int.  Using a DependencyProperty as the backing store for
///     DaTitleWidth.  This enables animation, styling, binding, etc...
/// </summary>
public int DaTitleWidth {
get {return (int)GetValue(DaTitleWidthProperty);}
set {SetValue(DaTitleWidthProperty, value);}}
    }
}
