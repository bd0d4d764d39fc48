// Stand-in for the colour picker of Xceed.Wpf.Toolkit (ColorPicker, ColorItem, ColorMode, ColorSortingMode), which
// no registry serves here: a plain WPF control whose properties hold what they are given; no colour is picked.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public enum ColorMode
    {
        ColorPalette
    }

    public enum ColorSortingMode
    {
        HueSaturationBrightness
    }

    public class ColorItem
    {
        public ColorItem(Color? color, string name)
        {
            Color = color;
            Name = name;
        }

        public Color? Color { get; set; }

        public string Name { get; set; }
    }

    public class ColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(nameof(SelectedColor), typeof(Color?), typeof(ColorPicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        // A change of SelectedColor raises SelectedColorChanged (MainWindow.xaml's background colour pickers).
        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(SelectedColorChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        public static readonly DependencyProperty ColorModeProperty =
            DependencyProperty.Register(nameof(ColorMode), typeof(ColorMode), typeof(ColorPicker), new FrameworkPropertyMetadata(ColorMode.ColorPalette));

        public static readonly DependencyProperty AvailableColorsProperty =
            DependencyProperty.Register(nameof(AvailableColors), typeof(ObservableCollection<ColorItem>), typeof(ColorPicker), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty AvailableColorsSortingModeProperty =
            DependencyProperty.Register(nameof(AvailableColorsSortingMode), typeof(ColorSortingMode), typeof(ColorPicker), new FrameworkPropertyMetadata(ColorSortingMode.HueSaturationBrightness));

        public static readonly DependencyProperty ShowDropDownButtonProperty =
            DependencyProperty.Register(nameof(ShowDropDownButton), typeof(bool), typeof(ColorPicker), new FrameworkPropertyMetadata(true));

        public Color? SelectedColor { get => (Color?)GetValue(SelectedColorProperty); set => SetValue(SelectedColorProperty, value); }

        public ColorMode ColorMode { get => (ColorMode)GetValue(ColorModeProperty); set => SetValue(ColorModeProperty, value); }

        public ObservableCollection<ColorItem> AvailableColors
        {
            get => (ObservableCollection<ColorItem>)GetValue(AvailableColorsProperty);
            set => SetValue(AvailableColorsProperty, value);
        }

        public ColorSortingMode AvailableColorsSortingMode
        {
            get => (ColorSortingMode)GetValue(AvailableColorsSortingModeProperty);
            set => SetValue(AvailableColorsSortingModeProperty, value);
        }

        public bool ShowDropDownButton { get => (bool)GetValue(ShowDropDownButtonProperty); set => SetValue(ShowDropDownButtonProperty, value); }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add => AddHandler(SelectedColorChangedEvent, value);
            remove => RemoveHandler(SelectedColorChangedEvent, value);
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((ColorPicker)d).RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>((Color?)e.OldValue, (Color?)e.NewValue, SelectedColorChangedEvent));
    }
}
