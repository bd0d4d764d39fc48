/*
 * Small holders: a width/height pair, an abstract document block with an on/off flag, and an
 * indexed node that keeps a list of extra elements beside the one passed to its base.
 */
using System.Collections.Generic;
using Aspose.Words;

internal sealed class Dimensions
{
    internal double Width;
    internal double Height;
    public Dimensions(double width, double height)
    {
        this.Width = width;
        this.Height = height;
    }
}
internal abstract class Block2
{
    private bool enabled;
    internal abstract void ApplyTo(DocumentBuilder builder, BuildContext spec);
    protected Block2(bool enabled)
    {
        this.enabled = enabled;
    }
    public bool IsEnabled()
    {
        return enabled;
    }
    public void SetEnabled(bool enabled)
    {
        this.enabled = enabled;
    }
}
internal class ItemSet<T0> : IndexedNode where T0 : ZeroValueProvider
{
    private List<T0> items;
    /// <summary>
    /// The first element goes only to the base and the list holds the rest, so ItemSet(d, a, b, c)
    /// keeps [b, c].
    /// </summary>
    public ItemSet(FrameSectionDesigner designer, T0 element, params T0[] elements)
        : base(designer, element)
    {
        this.items = new List<T0>(elements);
    }
    public List<T0> GetItems()
    {
        return items;
    }
    public void SetItems(List<T0> items)
    {
        this.items = items;
    }
    /// <summary>
    /// Each element removes only its first match in the list, and elements that are absent are
    /// skipped.
    /// </summary>
    internal void RemoveItems(IEnumerable<T0> elements)
    {
        foreach (T0 element in elements)
        {
            this.items.Remove(element);
        }
    }
}
