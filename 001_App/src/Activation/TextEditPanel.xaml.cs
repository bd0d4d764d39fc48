using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;

namespace Activation
{
    public sealed partial class ColorPickerWindow : Window, IF.AUDD
    {
        internal bool Accepted;

        internal ColorPickerWindow(string first, string second, string third, Color color, string title)
        {
            InitializeComponent();
            TitleBlock.Text = title;
            FirstTextBox.Text = first;
            SecondTextBox.Text = second;
            ThirdTextBox.Text = third;
            PaletteColorPicker.AvailableColorsSortingMode = ColorSortingMode.HueSaturationBrightness;
            var colors = new ObservableCollection<ColorItem>();
            for (int red = 0; red <= 256; red += 83)
            {
                for (int green = 0; green <= 256; green += 83)
                {
                    for (int blue = 0; blue <= 256; blue += 83)
                    {
                        colors.Add(new ColorItem(Color.FromRgb(red >= 256 ? (byte)255 : (byte)red, green >= 256 ? (byte)255 : (byte)green, blue >= 256 ? (byte)255 : (byte)blue), red.ToString() + "," + green.ToString() + "," + blue.ToString()));
                    }
                }
            }
            PaletteColorPicker.AvailableColors = colors;
            PaletteColorPicker.SelectedColor = color;
        }

        bool IF.AUDD.IsAccepted()
        {
            return Accepted;
        }

        void OnOkClick(object sender, RoutedEventArgs e)
        {
            Accepted = true;
            Close();
        }

        void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Accepted = false;
            Close();
        }
    }
}
