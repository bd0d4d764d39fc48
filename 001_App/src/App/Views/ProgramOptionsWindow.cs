using System.Windows;
using System.Windows.Controls;
using PrilaFens.UI;

namespace App.Views
{
    /// <summary>
    /// The program options dialog of the main window's options handler: the ProgramOptions page
    /// with OK and Cancel; Accepted is true only after OK, and only then does the caller write the
    /// values back to the registry.
    /// </summary>
    internal sealed class ProgramOptionsWindow : Window
    {
        internal bool Accepted;

        internal ProgramOptionsWindow(ProgramOptions options, string title)
        {
            Title = title;
            Width = 520;
            Height = 560;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var root = new DockPanel { Margin = new Thickness(8) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            var ok = new Button { Content = "OK", Width = 80, IsDefault = true };
            var cancel = new Button { Content = "Cancel", Width = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            ok.Click += (s, e) => { Accepted = true; Close(); };
            cancel.Click += (s, e) => { Accepted = false; Close(); };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(new UC_Properties2 { DataContext = options });
            Content = root;
        }
    }
}
