/*
 * Builds a results report window from precomputed maximum displacement and drift data. The
 * constructor scales each set's largest ratio by a drift factor from its bucket item and checks it
 * against a limit chosen from the entry count. It adds the verdicts and the base shear values as
 * text blocks to the summary, value and range panels, then turns both dictionaries into report
 * rows for the two grids.
 */
using Xceed.Wpf.AvalonDock.Themes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Views
{
    public partial class ResultsWindow : System.Windows.Window
    {
        /// <summary>
        /// Builds only the XAML layout, leaving the panels and grids empty.
        /// </summary>
        public ResultsWindow()
        {
            InitializeComponent();
        }

        internal ResultsWindow(double max_Ratio, double baseShear_weight, double base_Shear, BucketItem modelData, BucketItem DER, RunContext pMatrix, Dictionary<string, (string, double, double, double, double, string, int, double)> maximal_disps, Dictionary<string, (string, double, double, double, double, string, int, double)> maximal_drift)
        {
            InitializeComponent();
            // Displacements scale by the model data's factor and drifts by DER's factor.
            double total_g = modelData.GetDriftFactor();
            double total_g1 = DER.GetDriftFactor();
            TextBlock tb = new TextBlock();
            tb.Text = "Effective Period: " + Math.Round(max_Ratio, 5).ToString();
            tb.Margin = new System.Windows.Thickness(2);
            tb.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            tb.FontSize = 12;
            tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

            this.SummaryPanel.Children.Add(tb);
            // Takes the largest eighth tuple element (reached through Rest.Item1), multiplies it
            // by total_g and rounds to 4 decimals, so a max of 0.003 with a factor of 5 gives
            // 0.015; Max throws if maximal_disps is empty.
            double max_ratio_disp = Math.Round(maximal_disps.Select(a => a.Value.Rest.Item1).Max() * total_g, 4);
            // The limit is 0.02 for more than five entries and 0.025 otherwise, so 0.015 against
            // 0.02 prints the "ok" text.
            double drift_max = maximal_disps.Count > 5 ? 0.02 : 0.025;

            TextBlock tb2 = new TextBlock();
            tb2.Text = "D/C = " + (max_ratio_disp > drift_max ? max_ratio_disp.ToString() + "*cd/5 > " + drift_max.ToString() + ". Thus not ok." : max_ratio_disp.ToString() + "*cd/5 < " + drift_max.ToString() + ". Thus ok");
            tb2.Margin = new System.Windows.Thickness(2);
            tb2.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            tb2.FontSize = 12;
            tb2.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

            this.ValuePanel.Children.Add(tb2);
            // Same scaling for drift with DER's factor; an empty maximal_drift throws here.
            double max_ratio_dirft = Math.Round(maximal_drift.Select(a => a.Value.Rest.Item1).Max() * total_g1, 4);
            // Uses the same count rule, applied to maximal_disps.
            double drift_max1 = maximal_disps.Count > 5 ? 0.02 : 0.025;

            TextBlock tb3 = new TextBlock();
            tb3.Text = "D/C = " + (max_ratio_dirft > drift_max1 ? max_ratio_dirft.ToString() + "*cd/5 > " + drift_max1.ToString() + ". Thus not ok." : max_ratio_dirft.ToString() + "*cd/5 < " + drift_max1.ToString() + ". Thus ok");
            tb3.Margin = new System.Windows.Thickness(2);
            tb3.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            tb3.FontSize = 12;
            tb3.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

            this.RangePanel.Children.Add(tb3);

            TextBlock tb4 = new TextBlock();
            tb4.Text = "Base Shear(G +0.25PL): " + Math.Round(baseShear_weight, 1) + "(kN or N)";
            tb4.Margin = new System.Windows.Thickness(2);
            tb4.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            tb4.FontSize = 12;
            tb4.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.ValuePanel.Children.Add(tb4);

            TextBlock tb5 = new TextBlock();
            tb5.Text = "Base Shear(G +0.25PL): " + Math.Round(base_Shear, 1) + "(kN or N)";
            tb5.Margin = new System.Windows.Thickness(2);
            tb5.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            tb5.FontSize = 12;
            tb5.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.RangePanel.Children.Add(tb5);

            // Each row holds the key, the first and sixth elements, the raw ratio and the ratio
            // times total_g as strings, then elements two to five; Reverse flips the dictionary's
            // order and ToArray fixes the rows before binding.
            PrimaryGrid.ItemsSource = maximal_disps.Select(pp => new ReportRow(pp.Key, pp.Value.Item1, pp.Value.Item6, (pp.Value.Rest.Item1).ToString(), (total_g * pp.Value.Rest.Item1).ToString(), pp.Value.Item2, pp.Value.Item3, pp.Value.Item4, pp.Value.Item5)).Reverse().ToArray();
            // Same row layout for drift, scaled by total_g1.
            SecondaryGrid.ItemsSource = maximal_drift.Select(pp => new ReportRow(pp.Key, pp.Value.Item1, pp.Value.Item6, (pp.Value.Rest.Item1).ToString(), (total_g1 * pp.Value.Rest.Item1).ToString(), pp.Value.Item2, pp.Value.Item3, pp.Value.Item4, pp.Value.Item5)).Reverse().ToArray();
        }
    }
}
