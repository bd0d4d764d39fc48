/*
 * Shows a nullable Color as the background of SwatchBorder. Assigning Color raises ColorChanged
 * from the dependency property callback, and the handler wired in the constructor paints a solid
 * brush, or clears the background when the value is null.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace App.Scenarios {
    /// <summary>
    /// Interaction logic for UC_Color.xaml
    /// </summary>
    public sealed partial class ColorSwatchControl : UserControl {
        public ColorSwatchControl() {
            InitializeComponent();
            ColorChanged += UC_Color_ItemsSourceChanged;

        }
        /// <summary>
        /// WPF runs this callback only when the effective value changes, so assigning the same
        /// color again does not repaint.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(nameof(Color), typeof(Color?), typeof(ColorSwatchControl), new FrameworkPropertyMetadata(null, (a, b) => (a as ColorSwatchControl).ColorChanged?.Invoke(a, new PropertyChangedEventArgs(nameof(Color)))));
        private void UC_Color_ItemsSourceChanged(object sender, PropertyChangedEventArgs e) {
            // A null color removes the background brush instead of painting a default colour.
            if(Color.HasValue)
                SwatchBorder.Background = new SolidColorBrush(Color.Value);
            else
                SwatchBorder.Background = null;
        }
        public Color? Color {
            get { return (Color?)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
        public new event PropertyChangedEventHandler ColorChanged;
    }
}
