// Stand-in for OxyPlot.Wpf (PlotViewBase, PlotView), the WPF view of the served OxyPlot.Core, which is not served
// here: a plain WPF control holding the OxyPlot.PlotModel bound to Model; nothing is drawn.
using System.Windows;
using System.Windows.Controls;
using OxyPlot;

namespace OxyPlot.Wpf
{
    public abstract class PlotViewBase : Control
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register(nameof(Model), typeof(PlotModel), typeof(PlotViewBase), new FrameworkPropertyMetadata(null));

        public PlotModel Model { get => (PlotModel)GetValue(ModelProperty); set => SetValue(ModelProperty, value); }
    }

    public class PlotView : PlotViewBase
    {
    }
}
