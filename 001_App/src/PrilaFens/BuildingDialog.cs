using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using PrilaFens.UI;

namespace PrilaFens
{
    /// <summary>
    /// The common frame of the modal dialogs that WinMain.DialogShow opens over one data object of
    /// the model: a list of the object's items beside the selected item's properties, or the
    /// object's own properties when it is no list; OK accepts, Cancel or closing reports no change,
    /// so DialogShow rolls the dialog's edits back (IsAccepted). A list's rows are duplicated and
    /// deleted by the model's tools and added by the list's own commands.
    /// </summary>
    internal abstract class BuildingDialog : Window, Dialogs.AUDD
    {
        protected readonly AnnotationToolCommand building;

        protected readonly DockPanel root = new DockPanel { Margin = new Thickness(8) };

        protected ListBox itemsList;

        protected readonly UC_Properties2 propertiesPanel = new UC_Properties2();

        protected readonly StackPanel top = new StackPanel();

        protected readonly StackPanel tools = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 8) };

        protected Button delete;

        private bool accepted;

        protected BuildingDialog(AnnotationToolCommand building, object model, string title)
        {
            this.building = building;
            Title = title;
            Width = 760;
            Height = 560;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var ok = new Button { Content = "OK", Width = 80, IsDefault = true };
            var cancel = new Button { Content = "Cancel", Width = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            ok.Click += (s, e) => { accepted = true; Close(); };
            cancel.Click += (s, e) => { accepted = false; Close(); };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            DockPanel.SetDock(top, Dock.Top);
            root.Children.Add(top);
            // The model's tool host runs the commands the buttons send (duplicate, delete, import,
            // export), as on the program's other dialogs.
            building.CM.Attach(this, false);
            // A list (but not a text) is shown item by item; the panel follows the selected item.
            if (model is IEnumerable items && !(model is string))
            {
                itemsList = new ListBox { Width = 240, ItemsSource = items, SelectionMode = SelectionMode.Extended };
                DockPanel.SetDock(itemsList, Dock.Left);
                root.Children.Add(itemsList);
                propertiesPanel.SetBinding(FrameworkElement.DataContextProperty, new Binding("SelectedItem") { Source = itemsList });
                tools.Children.Add(CommandButton("Duplicate", BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate));
                delete = CommandButton("Delete", BuildingDB.Commands.Scenarios.ComDelete.Delete);
                tools.Children.Add(delete);
                // The list's own commands (add ...): each a command of its own, bound here to the
                // list's handlers.
                foreach (ItemCommand command in (model as Dialogs.IEditableCollection)?.GetCommands() ?? new ItemCommand[0])
                {
                    var routed = new RoutedUICommand();
                    CommandBindings.Add(new CommandBinding(routed, command.OnExecuted, command.OnCanExecute));
                    tools.Children.Add(CommandButton(command.GetTitle(), routed));
                }
                top.Children.Add(tools);
            }
            else
            {
                propertiesPanel.DataContext = model;
            }
            root.Children.Add(propertiesPanel);
            Content = root;
        }

        /// <summary>A button that sends the command with the selected rows, which its handlers read.</summary>
        protected Button CommandButton(string text, ICommand command)
        {
            var button = new Button { Content = text, Command = command, Margin = new Thickness(0, 0, 8, 0) };
            button.SetBinding(ButtonBase.CommandParameterProperty, new Binding("SelectedItems") { Source = itemsList });
            return button;
        }

        /// <summary>True only after OK.</summary>
        public bool IsAccepted()
        {
            return accepted;
        }
    }
}
