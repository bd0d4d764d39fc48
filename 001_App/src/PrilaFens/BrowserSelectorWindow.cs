using System.Windows;
using System.Windows.Controls;
using PrilaFens.UI;

namespace PrilaFens
{
    /// <summary>
    /// The program options (btn_Options_Click): the ProgramOptions page of the main window (the
    /// auto-save folder and the ETABS executable, each with its folder browser), made on first use
    /// as WinMain does elsewhere.
    /// </summary>
    internal sealed class BrowserSelectorWindow : Window
    {
        internal BrowserSelectorWindow()
        {
            Title = "Options";
            Width = 560;
            Height = 420;
            var main = WinMain.winMainThis;
            Owner = main;
            if (main.data_ProgramOptions == null)
            {
                main.data_ProgramOptions = new ProgramOptions(WinMain.building);
            }
            var root = new DockPanel { Margin = new Thickness(8) };
            var close = new Button { Content = "Close", Width = 80, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0), IsCancel = true };
            close.Click += (s, e) => Close();
            DockPanel.SetDock(close, Dock.Bottom);
            root.Children.Add(close);
            root.Children.Add(new UC_Properties2 { DataContext = main.data_ProgramOptions });
            Content = root;
        }
    }
}
