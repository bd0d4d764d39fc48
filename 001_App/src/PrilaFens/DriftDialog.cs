using System.Windows;
using System.Windows.Controls;
using PrilaFens.UI;

namespace PrilaFens
{
    /// <summary>
    /// Asks for the story drift check's settings (the load cases, directions, levels and limits
    /// held by the given ScenarioCalcer) before WinMain runs CalcDrift; IsConfirmed is true only
    /// after OK, and only then does the caller apply the values.
    /// </summary>
    internal sealed class DriftDialog : Window
    {
        internal bool IsConfirmed;

        internal DriftDialog(ScenarioCalcer data, string title)
        {
            Title = title;
            Width = 520;
            Height = 560;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Owner = Application.Current?.MainWindow;
            var root = new DockPanel { Margin = new Thickness(8) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            var ok = new Button { Content = "OK", Width = 80, IsDefault = true };
            var cancel = new Button { Content = "Cancel", Width = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            ok.Click += (s, e) => { IsConfirmed = true; Close(); };
            cancel.Click += (s, e) => { IsConfirmed = false; Close(); };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(new UC_Properties2 { DataContext = data });
            Content = root;
        }
    }
}
