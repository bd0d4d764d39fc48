/*
 * Converts between a (Preview, A, R, G, B) tuple and a WPF Color for data binding. Forward gives a
 * Color only when Preview is true. Back maps a null or valueless Color to (false, 0, 0, 0, 0).
 */
using System;

public sealed class ArgbTupleConverter : System.Windows.Data.IValueConverter
{
	public ArgbTupleConverter() { }

	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		if (value == null)
		{
			return null;
		}
		// The unboxing cast throws if the bound value is not exactly this five-element tuple type.
		var (preview, a, r, g, b) = ((bool Preview, byte A, byte R, byte G, byte B))value;
		if (preview)
		{
			return System.Windows.Media.Color.FromArgb(a, r, g, b);
		}
		return null;
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		if (value == null)
		{
			return (false, (byte)0, (byte)0, (byte)0, (byte)0);
		}
		var nullable = (System.Nullable<System.Windows.Media.Color>)value;
		if (!nullable.HasValue)
		{
			return (false, (byte)0, (byte)0, (byte)0, (byte)0);
		}
		return (true, nullable.Value.A, nullable.Value.R, nullable.Value.G, nullable.Value.B);
	}
}
