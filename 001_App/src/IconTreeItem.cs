/*
 * A tree view item that also holds an Image in a field.
 */
using System.Windows.Controls;

internal sealed class IconTreeItem : TreeViewItem
{
    internal Image Icon;
}
