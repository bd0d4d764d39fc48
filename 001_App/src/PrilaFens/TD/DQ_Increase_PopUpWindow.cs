using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PrilaFens.TD
{
    /// <summary>
    /// The pier dialog the plan and 3D views open on a wall pier's right-click: it names the pier
    /// (story and label), lists the lateral load cases to choose from and the locations of the
    /// pier's result rows (none when no pier results are loaded). OK keeps the chosen cases.
    /// </summary>
    internal sealed class DQ_Increase_PopUpWindow : Window
    {
        private readonly ListBox caseList;

        internal bool Confirmed;

        internal DQ_Increase_PopUpWindow(PierLabel pier, string[] cases, string[] locations)
        {
            Pier = pier;
            Title = pier.ToString();
            Width = 360;
            Height = 420;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            caseList = new ListBox { SelectionMode = SelectionMode.Multiple, ItemsSource = cases ?? new string[0], Margin = new Thickness(4) };
            ListBox locationList = new ListBox { ItemsSource = locations ?? new string[0], Margin = new Thickness(4), IsEnabled = locations != null };
            Button okButton = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            okButton.Click += (sender, e) =>
            {
                Confirmed = true;
                SelectedCases = caseList.SelectedItems.Cast<string>().ToArray();
                Close();
            };
            Button cancelButton = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(caseList, 0);
            Grid.SetRow(locationList, 1);
            Grid.SetRow(buttons, 2);
            grid.Children.Add(caseList);
            grid.Children.Add(locationList);
            grid.Children.Add(buttons);
            Content = grid;
        }

        /// <summary>The pier the dialog is for.</summary>
        internal PierLabel Pier { get; }

        /// <summary>The cases chosen when OK was clicked (none before).</summary>
        internal IReadOnlyList<string> SelectedCases { get; private set; } = new string[0];
    }
}
