using System.Windows.Media;

namespace App.Views
{
    /// <summary>
    /// Turns an item's colour tuple (preview flag, A, R, G, B) into a WPF colour and brush, by the
    /// rule of ArgbTupleConverter: with the preview flag off (or no tuple) there is no colour.
    /// The licence window's Encrypt/Decrypt calls are the licence gate's, not here.
    /// </summary>
    internal sealed partial class BrushProvider
    {
        internal static Color? ToColor((bool Preview, byte A, byte R, byte G, byte B)? color)
        {
            if (!color.HasValue || !color.Value.Preview) return null;
            return Color.FromArgb(color.Value.A, color.Value.R, color.Value.G, color.Value.B);
        }

        internal static Brush ToBrush((bool Preview, byte A, byte R, byte G, byte B)? color)
        {
            Color? value = ToColor(color);
            return value.HasValue ? new SolidColorBrush(value.Value) : null;
        }
    }
}
