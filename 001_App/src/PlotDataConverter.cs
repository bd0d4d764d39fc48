/*
 * Converts between a CurveData table and an OxyPlot model for WPF bindings, turning each row into
 * one line point and each point back into a row.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using OxyPlot;
using OxyPlot.Series;

internal sealed class PlotDataConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is CurveData curve)
        {
            var model = new PlotModel();
            var series = new LineSeries();
            // Column 0 of each row becomes X and column 1 becomes Y, so row {2, 5} plots at (2,
            // 5).
            series.Points.AddRange(curve.GetRows().Select(row => new DataPoint(row[0], row[1])));
            model.Series.Add(series);
            return model;
        }

        // Binding.DoNothing leaves the bound target unchanged for any value that isn't CurveData,
        // null included.
        return Binding.DoNothing;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is PlotModel model)
        {
            // Only the first series is read back, and only when it is a LineSeries.
            if (model.Series.FirstOrDefault() is LineSeries series)
                return new CurveData(series.Points.Select(point => new double[] { point.X, point.Y }).ToArray());
        }

        return Binding.DoNothing;
    }
}
