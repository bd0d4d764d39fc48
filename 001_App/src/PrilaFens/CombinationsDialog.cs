using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dialogs;

namespace PrilaFens
{
    /// <summary>
    /// The editor of one of the model's data tables (load cases, combinations, mass sources,
    /// diaphragms, spectra, design parameters...), opened through WinMain.DialogShow: the table's
    /// rows beside the selected row's properties. menuGroup (with menuGroupName as its caption) are
    /// extra items shown above the list, e.g. the default mass source; increment, when given, is the
    /// parameter of the import command; deleteable enables Delete; withLegend shows the colour map
    /// choice ColorMapBox (the caller selects the model's colour map in it before showing the dialog).
    /// </summary>
    internal sealed class CombinationsDialog : BuildingDialog
    {
        internal readonly ComboBox ColorMapBox = new ComboBox { Margin = new Thickness(0, 0, 0, 8) };

        internal CombinationsDialog(AnnotationToolCommand building, object editingObject, CalcerDescriptor descriptor, bool multiSelect, IEnumerable<IDisplayable> menuGroup, string menuGroupName, object increment, bool deleteable, bool withLegend)
            : base(building, editingObject, descriptor.Title)
        {
            if (itemsList != null && !multiSelect)
            {
                itemsList.SelectionMode = SelectionMode.Single;
            }
            if (menuGroup != null && menuGroup.Any())
            {
                top.Children.Insert(0, new GroupBox { Header = menuGroupName, Content = new ItemsControl { ItemsSource = menuGroup.ToList() }, Margin = new Thickness(0, 0, 0, 8) });
            }
            if (delete != null && !deleteable)
            {
                delete.Command = null;
                delete.IsEnabled = false;
            }
            if (increment != null)
            {
                tools.Children.Add(CommandButton("Export", BuildingDB.Commands.Scenarios.Com_IO.Export));
                tools.Children.Add(new Button { Content = "Import", Command = BuildingDB.Commands.Scenarios.Com_IO.Import, CommandParameter = increment });
            }
            if (withLegend)
            {
                ColorMapBox.ItemsSource = new[] { building.GetColorMap() };
                top.Children.Add(ColorMapBox);
            }
            DataContext = editingObject;
        }
    }
}
