using System.Windows;
using System.Windows.Controls;

namespace PrilaFens
{
    /// <summary>
    /// The special-items window (btn_SpecialItems_Click): one line for a code. Its caller reads
    /// nothing back, so the window only shows the entry and closes; it grants nothing.
    /// </summary>
    internal sealed class CodeEntryWindow : Window
    {
        internal CodeEntryWindow()
        {
            Title = "Code";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            var root = new StackPanel { Margin = new Thickness(10) };
            var codeBox = new TextBox { Width = 260 };
            root.Children.Add(codeBox);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            var ok = new Button { Content = "OK", Width = 75, IsDefault = true };
            var cancel = new Button { Content = "Cancel", Width = 75, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            ok.Click += (s, e) => Close();
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            root.Children.Add(buttons);
            Content = root;
        }
    }
}
