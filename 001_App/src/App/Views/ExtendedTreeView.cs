using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// The tree of a booklet's parts in Win_Daftarcheh (listView1): a tree view that knows its window and is its own
    /// drop handler (GongSolutions.Wpf.DragDrop.SetDropHandler(listView1, listView1)).
    /// </summary>
    internal sealed class ExtendedTreeView : TreeView, GongSolutions.Wpf.DragDrop.IDropTarget
    {
        internal Window OwnerWindow { get; set; }
    }
}
