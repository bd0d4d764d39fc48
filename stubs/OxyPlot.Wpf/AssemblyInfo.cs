// Stand-in for OxyPlot.Wpf, which is not served here: its XAML namespace, for XAML that places a PlotView
// (001_App places it from code).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]
[assembly: XmlnsPrefix("http://oxyplot.org/wpf", "oxy")]
