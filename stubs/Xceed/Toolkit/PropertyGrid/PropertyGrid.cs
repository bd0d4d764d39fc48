// Stand-in for the property grid of Xceed.Wpf.Toolkit (namespaces Xceed.Wpf.Toolkit.PropertyGrid and its
// .Attributes, .Converters, .Editors), which no registry serves here. 001_App imports these namespaces
// (ScriptNode.cs, ToggleState.cs) and uses none of their types: PropertyGrid is a plain WPF control, and each
// sub-namespace holds one internal marker so that the import resolves.
namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyGrid : System.Windows.Controls.Control
    {
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    internal static class NamespaceMarker
    {
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Converters
{
    internal static class NamespaceMarker
    {
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    internal static class NamespaceMarker
    {
    }
}
