// Stand-in for GongSolutions.Wpf.DragDrop (DragDrop, IDropTarget), which no registry serves here: the drop handler
// is an attached property that holds what it is given; nothing is dragged or dropped. 001_App also imports
// GongSolutions.Wpf.DragDrop.Utilities and uses none of its types: it holds one internal marker so that the
// import resolves.
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
    }

    public static class DragDrop
    {
        public static readonly DependencyProperty DropHandlerProperty =
            DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop), new PropertyMetadata(null));

        public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

        public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);
    }
}

namespace GongSolutions.Wpf.DragDrop.Utilities
{
    internal static class NamespaceMarker
    {
    }
}
