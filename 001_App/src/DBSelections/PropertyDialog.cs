using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dialogs;

namespace DBSelections
{
    /// <summary>
    /// The property editor of one data object of the model, opened through DialogShow (which rolls
    /// its edits back unless OK is clicked): the object's rows, or its items beside the selected
    /// item's rows. It takes the arguments of the main window's table editor (CombinationsDialog) in
    /// the same order, without the colour-map choice: the model, the object edited, the title's
    /// descriptor, whether several items may be selected, the extra items shown above the list with
    /// their caption, the import parameter (none) and whether items may be deleted.
    /// </summary>
    internal sealed class PropertyDialog : PrilaFens.BuildingDialog
    {
        internal PropertyDialog(AnnotationToolCommand building, object editingObject, CalcerDescriptor descriptor, bool multiSelect, IEnumerable<IDisplayable> menuGroup, string menuGroupName, object increment, bool deleteable)
            : base(building, editingObject, descriptor == null ? string.Empty : descriptor.Title)
        {
            if (itemsList != null && !multiSelect)
            {
                itemsList.SelectionMode = SelectionMode.Single;
            }
            var top = new StackPanel();
            if (menuGroup != null && menuGroup.Any())
            {
                top.Children.Add(new GroupBox { Header = menuGroupName, Content = new ItemsControl { ItemsSource = menuGroup.ToList() }, Margin = new Thickness(0, 0, 0, 8) });
            }
            var tools = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 8) };
            var delete = new Button { Content = "Delete", IsEnabled = deleteable, Margin = new Thickness(0, 0, 8, 0) };
            if (deleteable)
            {
                delete.Command = BuildingDB.Commands.Scenarios.ComDelete.Delete;
            }
            tools.Children.Add(delete);
            if (increment != null)
            {
                tools.Children.Add(new Button { Content = "Export", Command = BuildingDB.Commands.Scenarios.Com_IO.Export, Margin = new Thickness(0, 0, 8, 0) });
                tools.Children.Add(new Button { Content = "Import", Command = BuildingDB.Commands.Scenarios.Com_IO.Import, CommandParameter = increment });
            }
            top.Children.Add(tools);
            DockPanel.SetDock(top, Dock.Top);
            root.Children.Insert(0, top);
            DataContext = editingObject;
        }
    }
}
