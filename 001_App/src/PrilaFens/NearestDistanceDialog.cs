using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace PrilaFens
{
    /// <summary>
    /// Asks for the distance of the Nearest snap. Distance starts at the current value; OK is
    /// enabled only while the text is a positive number, and IsAccepted is true only after OK.
    /// </summary>
    internal sealed class NearestDistanceDialog : Window
    {
        internal double Distance;

        internal bool IsAccepted;

        private readonly TextBox distanceBox;

        internal NearestDistanceDialog(double distance)
        {
            Distance = distance;
            Title = "Nearest Distance";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var root = new StackPanel { Margin = new Thickness(10) };
            root.Children.Add(new TextBlock { Text = "Distance" });
            distanceBox = new TextBox { Width = 200, Text = distance.ToString(CultureInfo.CurrentCulture) };
            root.Children.Add(distanceBox);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            var ok = new Button { Content = "OK", Width = 75, IsDefault = true };
            var cancel = new Button { Content = "Cancel", Width = 75, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            distanceBox.TextChanged += (s, e) => ok.IsEnabled = TryRead(out _);
            ok.Click += (s, e) =>
            {
                if (!TryRead(out double value)) return;
                Distance = value;
                IsAccepted = true;
                Close();
            };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            root.Children.Add(buttons);
            Content = root;
        }

        private bool TryRead(out double value)
        {
            return double.TryParse(distanceBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) && value > 0;
        }
    }
}
