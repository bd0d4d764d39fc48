// Stand-in for the text boxes of Xceed.Wpf.Toolkit (MaskedTextBox, WatermarkTextBox), which no registry serves
// here: plain WPF text boxes; Mask and Watermark are dependency properties that hold what they are given.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class MaskedTextBox : TextBox
    {
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register(nameof(Mask), typeof(string), typeof(MaskedTextBox), new FrameworkPropertyMetadata(string.Empty));

        public string Mask { get => (string)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }
    }

    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register(nameof(Watermark), typeof(object), typeof(WatermarkTextBox), new FrameworkPropertyMetadata(null));

        public object Watermark { get => GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }
    }
}
