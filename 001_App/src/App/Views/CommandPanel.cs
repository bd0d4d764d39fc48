using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace App.Views
{
    public sealed partial class CommandPanel : UserControl, System.Windows.Markup.IComponentConnector
    {
        public CommandPanel()
        {
            InitializeComponent();
            DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Fluent.SplitButton splitButton;
            Fluent.Button button;
            if (DataContext is Dialogs.IEditableCollection source)
            {
                foreach (IGrouping<string, ItemCommand> group in source.GetCommands().GroupBy(command => command.GetGroup()))
                {
                    splitButton = null;
                    if (group.Key != string.Empty && group.Count() > 1)
                    {
                        splitButton = new Fluent.SplitButton();
                    }
                    foreach (ItemCommand item in group)
                    {
                        if (splitButton is object && splitButton.Header is null)
                        {
                            if (item.GetName() != string.Empty)
                            {
                                splitButton.Icon = StringDecoder.GetString(994813910) + item.GetName() + StringDecoder.GetString(994813945);
                                splitButton.LargeIcon = StringDecoder.GetString(994813910) + item.GetName() + StringDecoder.GetString(994813945);
                            }
                            splitButton.Header = item.GetTitle();
                            var splitCommand = new System.Windows.Input.RoutedUICommand(StringDecoder.GetString(994813938), StringDecoder.GetString(994813938), typeof(CommandPanel), new InputGestureCollection());
                            splitButton.Command = splitCommand;
                            if (source.GetSource() == ViewMode.Grid)
                            {
                                splitButton.SetBinding(TagProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = ModeSelector, Mode = System.Windows.Data.BindingMode.OneWay });
                                splitButton.SetBinding(ButtonBase.CommandParameterProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = ModeSelector, Mode = System.Windows.Data.BindingMode.OneWay });
                            }
                            else if (source.GetSource() == ViewMode.List)
                            {
                                splitButton.SetBinding(TagProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = FirstList, Mode = System.Windows.Data.BindingMode.OneWay });
                                splitButton.SetBinding(ButtonBase.CommandParameterProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = FirstList, Mode = System.Windows.Data.BindingMode.OneWay });
                            }
                            else
                            {
                                splitButton.SetBinding(TagProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = SecondList, Mode = System.Windows.Data.BindingMode.OneWay });
                                splitButton.SetBinding(ButtonBase.CommandParameterProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = SecondList, Mode = System.Windows.Data.BindingMode.OneWay });
                            }
                            var splitBinding = new System.Windows.Input.CommandBinding(splitCommand);
                            splitBinding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(item.OnExecuted);
                            splitBinding.CanExecute += new CanExecuteRoutedEventHandler(item.OnCanExecute);
                            CommandBindings.Add(splitBinding);
                            splitButton.FontSize = splitButton.FontSize - 2d; // Bir tık küçült
                            ButtonHost.Children.Add(splitButton);
                        }
                        else
                        {
                            button = new Fluent.Button();
                            if (item.GetName() != string.Empty)
                            {
                                button.Icon = StringDecoder.GetString(994813910) + item.GetName() + StringDecoder.GetString(994813945);
                                button.LargeIcon = StringDecoder.GetString(994813910) + item.GetName() + StringDecoder.GetString(994813945);
                            }
                            button.Header = item.GetTitle();
                            var buttonCommand = new System.Windows.Input.RoutedUICommand(StringDecoder.GetString(994813938), StringDecoder.GetString(994813938), typeof(CommandPanel), new InputGestureCollection());
                            button.Command = buttonCommand;
                            if (source.GetSource() == ViewMode.Grid)
                            {
                                button.SetBinding(TagProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = ModeSelector, Mode = System.Windows.Data.BindingMode.OneWay });
                                button.SetBinding(ButtonBase.CommandParameterProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = ModeSelector, Mode = System.Windows.Data.BindingMode.OneWay });
                            }
                            else if (source.GetSource() == ViewMode.List)
                            {
                                button.SetBinding(TagProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = FirstList, Mode = System.Windows.Data.BindingMode.OneWay });
                                button.SetBinding(ButtonBase.CommandParameterProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = FirstList, Mode = System.Windows.Data.BindingMode.OneWay });
                            }
                            else
                            {
                                button.SetBinding(TagProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = SecondList, Mode = System.Windows.Data.BindingMode.OneWay });
                                button.SetBinding(ButtonBase.CommandParameterProperty, new System.Windows.Data.Binding(StringDecoder.GetString(994813898)) { Source = SecondList, Mode = System.Windows.Data.BindingMode.OneWay });
                            }
                            var buttonBinding = new System.Windows.Input.CommandBinding(buttonCommand);
                            buttonBinding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(item.OnExecuted);
                            buttonBinding.CanExecute += new CanExecuteRoutedEventHandler(item.OnCanExecute);
                            CommandBindings.Add(buttonBinding);
                            button.Padding = new System.Windows.Thickness(-3d);
                            button.Margin = new System.Windows.Thickness(6d);
                            if (splitButton is null)
                            {
                                ButtonHost.Children.Add(button);
                            }
                            else
                            {
                                splitButton.Items.Add(button);
                            }
                        }
                    }
                }
                if (source.GetSource() == ViewMode.Grid)
                {
                    ModeSelector.Visibility = Visibility.Visible;
                    FirstList.Visibility = Visibility.Collapsed;
                    SecondList.Visibility = Visibility.Collapsed;
                }
                else if (source.GetSource() == ViewMode.List)
                {
                    ModeSelector.Visibility = Visibility.Collapsed;
                    FirstList.Visibility = Visibility.Visible;
                    SecondList.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ModeSelector.Visibility = Visibility.Collapsed;
                    FirstList.Visibility = Visibility.Collapsed;
                    SecondList.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
