/*
 * Builds a two-sided results window from a header value and, for each side, a value, a BucketItem
 * and a dictionary of rows. For each side, the largest eighth tuple element is multiplied by that
 * side's drift factor, rounded, and compared with a limit set by the row count; the result picks
 * which pair of decoded text pieces frames the numbers. Each side's panel also shows its rounded
 * value, and its grid lists the rows in reverse order.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for DesignedPier.xaml
    /// </summary>
    public sealed partial class ResultsWindow : Window
    {
        /// <summary>
        /// The parameterless constructor only loads the XAML layout, so the panels and grids stay
        /// empty.
        /// </summary>
        public ResultsWindow()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Each dictionary value is an eight-element tuple whose Rest.Item1 is the eighth element,
        /// the value that the drift factors scale.
        /// </summary>
        internal ResultsWindow(double headerValue, double firstValue, double secondValue, BucketItem firstItem, BucketItem secondItem, RunContext context, System.Collections.Generic.Dictionary<string, System.ValueTuple<string, double, double, double, double, string, int, System.ValueTuple<double>>> firstRows, System.Collections.Generic.Dictionary<string, System.ValueTuple<string, double, double, double, double, string, int, System.ValueTuple<double>>> secondRows)
        {
            this.InitializeComponent();
            double dr1 = firstItem.GetDriftFactor();
            double dr2 = secondItem.GetDriftFactor();
            TopPanel.Children.Add(new TextBlock() { Text = StringDecoder.GetString(994829786) + Math.Round(headerValue, 5).ToString(), Margin = new Thickness(2), FlowDirection = System.Windows.FlowDirection.LeftToRight, FontSize = 12, HorizontalAlignment = System.Windows.HorizontalAlignment.Left });

            // Max throws on an empty firstRows, so at least one row is needed. Example: a largest
            // eighth element of 0.01 and a dr1 of 1.5 give 0.015.
            double dr3 = Math.Round(firstRows.Select(q => q.Value.Rest.Item1).Max() * dr1, 4);
            // More than five rows gives the tighter limit 0.02, otherwise 0.025. With 6 rows and
            // 0.015, 0.015 is not above 0.02, so the second text pair is used.
            double dr4 = firstRows.Count > 5 ? 0.02 : 0.025;
            MiddlePanel.Children.Add(new TextBlock() { Text = StringDecoder.GetString(994829705) + (dr3 > dr4 ?
           dr3.ToString() + StringDecoder.GetString(994829753) + dr4.ToString() + StringDecoder.GetString(994829747) :
           dr3.ToString() + StringDecoder.GetString(994829719) + dr4.ToString() + StringDecoder.GetString(994829736)), Margin = new Thickness(2), FlowDirection = System.Windows.FlowDirection.LeftToRight, FontSize = 12, HorizontalAlignment = System.Windows.HorizontalAlignment.Left });
            double dre = Math.Round(secondRows.Select(q => q.Value.Rest.Item1).Max() * dr2, 4);
            // This limit is taken from the count of secondRows, so each side gets its own limit.
            double drb = secondRows.Count > 5 ? 0.02 : 0.025;
            BottomPanel.Children.Add(new TextBlock() { Text = StringDecoder.GetString(994829705) + (dre > drb ?
           dre.ToString() + StringDecoder.GetString(994829753) + drb.ToString() + StringDecoder.GetString(994829747) :
           dre.ToString() + StringDecoder.GetString(994829719) + drb.ToString() + StringDecoder.GetString(994829736)), Margin = new Thickness(2), FlowDirection = System.Windows.FlowDirection.LeftToRight, FontSize = 12, HorizontalAlignment = System.Windows.HorizontalAlignment.Left });

            // Side values are rounded to one decimal, while the drift ratios are rounded to four.
            MiddlePanel.Children.Add(new TextBlock() { Text = StringDecoder.GetString(994829420) + Math.Round(firstValue, 1).ToString() + StringDecoder.GetString(994829432), Margin = new Thickness(2), FlowDirection = System.Windows.FlowDirection.LeftToRight, FontSize = 12, HorizontalAlignment = System.Windows.HorizontalAlignment.Left });
            BottomPanel.Children.Add(new TextBlock() { Text = StringDecoder.GetString(994829420) + Math.Round(secondValue, 1).ToString() + StringDecoder.GetString(994829432), Margin = new Thickness(2), FlowDirection = System.Windows.FlowDirection.LeftToRight, FontSize = 12, HorizontalAlignment = System.Windows.HorizontalAlignment.Left });
            // Each grid row keeps the raw eighth element and its scaled copy as strings. Reverse
            // shows the rows in the opposite of dictionary enumeration order, and ToArray builds
            // the list once.
            PrimaryGrid.ItemsSource = firstRows.Select(q => new ReportRow(
                 q.Key,
                 q.Value.Item1,
                 q.Value.Item6,
                 (q.Value.Rest.Item1).ToString(),
                 ((dr1) * q.Value.Rest.Item1).ToString(),
                 q.Value.Item2,
                 q.Value.Item3,
                 q.Value.Item4,
                 q.Value.Item5
             )).Reverse().ToArray();

            // Uses the same mapping as the primary grid, but scaled by dr2 from secondItem.
            SecondaryGrid.ItemsSource = secondRows.Select(q => new ReportRow(
                q.Key,
                q.Value.Item1,
                q.Value.Item6,
                (q.Value.Rest.Item1).ToString(),
                ((dr2) * q.Value.Rest.Item1).ToString(),
                q.Value.Item2,
                q.Value.Item3,
                q.Value.Item4,
                q.Value.Item5
            )).Reverse().ToArray();
        }
    }
}
