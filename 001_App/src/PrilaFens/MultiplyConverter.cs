/*
 * Multiplies the bound values that are doubles, ignoring any other type, and returns the product
 * as a WPF multi-value converter result; ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrilaFens
{
    public class MultiplyConverter : IMultiValueConverter
    {
        public MultiplyConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Starting at 1.0 makes empty or all-non-double input return 1.0; values {2.0, "x",
            // 3.0} give 6.0.
            double result = 1.0;
            for (int i = 0; i < values.Length; i++)
                if (values[i] is double value)
                    result *= value;

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new Exception("Not implement");
    }
}
