/*
 * Shows a text block whose reading direction follows the bound object's text, with an optional
 * colored swatch column beside it. Each time the data context changes to a non-null object, the
 * handler sets the flow direction using RtlDetector on the object's string form. It then sizes the
 * swatch column from the object's color when the object implements IColorSource. BindToName can
 * also bind the text to DialogContext.Name.
 */
using System.Windows.Controls;

namespace App.Scenarios
{
    /// <summary>
    /// Interaction logic for AddBridgeToolBar.xaml
    /// </summary>
    public sealed partial class SwatchControl : UserControl
    {
        private bool bindToName;

        public SwatchControl()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        public bool BindToName
        {
            set
            {
                bindToName = value;
                // Setter-only property: a true value binds the text to the Name property of the
                // data context, while false just stores the field and leaves any existing binding
                // in place.
                if (bindToName) tbxDefinition.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(DialogContext.Name)));
            }
        }

        private void OnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // When the new data context is null nothing here runs, so the previous flow direction
            // and swatch width remain.
            if (DataContext != null)
            {
                if (RtlDetector.IsRightToLeft(DataContext.ToString()))
                {
                    tbxDefinition.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                    tbxDefinition.TextAlignment = System.Windows.TextAlignment.Right;
                }
                else
                {
                    tbxDefinition.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                    tbxDefinition.TextAlignment = System.Windows.TextAlignment.Right;
                }

                IColorSource colorSource = DataContext as IColorSource;
                if (colorSource != null)
                {
                    if (colorSource.GetColor() != null && colorSource.IsColorShown())
                    {
                        var color = colorSource.GetColor();
                        // The swatch column is 12 pixels wide only when a color exists, is marked
                        // shown and converts to a color; every other path collapses it to 0
                        // pixels.
                        if (App.Views.BrushProvider.ToColor(color) != null)
                        {
                            bdLbl.Background = App.Views.BrushProvider.ToBrush(color);
                            cdRndLbl.Width = new System.Windows.GridLength(12, System.Windows.GridUnitType.Pixel);
                        }
                        else
                        {
                            cdRndLbl.Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                        }

                    }
                    else
                    {
                        cdRndLbl.Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                    }
                }
                else
                {
                    cdRndLbl.Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                }
            }
        }
    }
}
