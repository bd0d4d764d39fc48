/*
 * Shows a data item's label with an optional 12-pixel colour square beside it. Each time the
 * DataContext changes to a non-null value, the label's flow direction is chosen from the item's
 * string form. The square's column is widened only when the item is an ICalcerMetadata whose
 * colour exists, is marked shown and converts to a colour. The ShowLabel setter binds the label
 * text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace App.Views;

/// <summary>
/// Interaction logic for ColorSwatchView.xaml
/// </summary>
public sealed partial class ColorSwatchView : UserControl
{
    private bool showLabel;
    public ColorSwatchView()
    {
        InitializeComponent();
        // A null DataContext leaves direction, alignment and column width as the previous item set
        // them.
        DataContextChanged += (b, e) =>
        {
            if (DataContext != null)
            {
                // Text whose string form matches the primary pattern flows right to left;
                // alignment is right in both branches.
                if (ScriptDetector.MatchesPrimaryPattern(DataContext.ToString()))
                {
                    this.LabelText.FlowDirection = FlowDirection.RightToLeft;
                    this.LabelText.TextAlignment = TextAlignment.Right;
                }
                else
                {
                    this.LabelText.FlowDirection = FlowDirection.LeftToRight;
                    this.LabelText.TextAlignment = TextAlignment.Right;
                }
                var atxr = DataContext as CalcerContracts.ICalcerMetadata;
                if (atxr != null)
                {
                    if (atxr.GetColor().HasValue && atxr.IsColorShown())
                    {
                        var colorTuple = atxr.GetColor();
                        var cnp = BrushProvider.ToColor(colorTuple);
                        // Whenever no colour can be drawn, the column stays at 0 pixels so the
                        // label takes the full width.
                        if (cnp.HasValue)
                        {
                            this.ColorSwatch.Background = BrushProvider.ToBrush(colorTuple);
                            IconColumn.Width = new GridLength(12, GridUnitType.Pixel);
                        }
                        else
                        {
                            IconColumn.Width = new GridLength(0, GridUnitType.Pixel);
                        }
                    }
                    else
                    {
                        IconColumn.Width = new GridLength(0, GridUnitType.Pixel);
                    }
                }
                else
                {
                    IconColumn.Width = new GridLength(0, GridUnitType.Pixel);
                }
            }
        };
    }

    /// <summary>
    /// Write-only. True binds the label's Text with a path from StringDecoder; false only stores
    /// the flag and leaves any binding already set.
    /// </summary>
    public bool ShowLabel
    {
        set
        {
            showLabel = value;
            if (showLabel)
            {
                LabelText.SetBinding(TextBlock.TextProperty, new Binding(StringDecoder.GetString(994807348)));
            }
        }
    }
}
