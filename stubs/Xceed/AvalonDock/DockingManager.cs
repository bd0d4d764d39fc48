// Stand-in for the docking manager of Xceed.Wpf.AvalonDock, which no registry serves here: a plain WPF control;
// nothing is docked. 001_App also imports Xceed.Wpf.AvalonDock.Controls and .Themes and uses none of
// their types: each holds one internal marker so that the import resolves.
namespace Xceed.Wpf.AvalonDock
{
    public class DockingManager : System.Windows.Controls.Control
    {
    }
}

namespace Xceed.Wpf.AvalonDock.Controls
{
    internal static class NamespaceMarker
    {
    }
}

namespace Xceed.Wpf.AvalonDock.Themes
{
    internal static class NamespaceMarker
    {
    }
}
