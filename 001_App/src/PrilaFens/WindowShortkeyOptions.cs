using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PrilaFens
{
    /// <summary>
    /// The shortcut options (btn_ShortKeys_Click): the user's shortcuts (WinMain.shortKeys: command,
    /// key, modifiers) in a list; Remove drops the selected ones. The main window writes the
    /// dictionary to the registry when it closes.
    /// </summary>
    internal sealed class WindowShortkeyOptions : Window
    {
        private readonly ListBox shortcutList = new ListBox { SelectionMode = SelectionMode.Extended };

        internal WindowShortkeyOptions()
        {
            Title = "Shortcut Keys";
            Width = 460;
            Height = 420;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var root = new DockPanel { Margin = new Thickness(8) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            var remove = new Button { Content = "Remove", Width = 80 };
            var close = new Button { Content = "Close", Width = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            remove.Click += (s, e) =>
            {
                foreach (var id in shortcutList.SelectedItems.Cast<ShortcutRow>().Select(row => row.Id).ToArray())
                {
                    WinMain.shortKeys.Remove(id);
                }
                Fill();
            };
            close.Click += (s, e) => Close();
            buttons.Children.Add(remove);
            buttons.Children.Add(close);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(shortcutList);
            Content = root;
            Fill();
        }

        private void Fill()
        {
            shortcutList.ItemsSource = WinMain.shortKeys
                .Select(kvp => new ShortcutRow(kvp.Key, kvp.Value.Item3 + "    " + (kvp.Value.Item2 == System.Windows.Input.ModifierKeys.None ? string.Empty : kvp.Value.Item2 + "+") + kvp.Value.Item1))
                .OrderBy(row => row.Text)
                .ToList();
        }

        private sealed class ShortcutRow
        {
            internal readonly System.Guid Id;

            internal readonly string Text;

            internal ShortcutRow(System.Guid id, string text)
            {
                Id = id;
                Text = text;
            }

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
