/*
 * Small adapters that fit calculation data into selection, value, ordering, geometry and labelling
 * roles. SelectableItem exposes a descriptor under a key as a pinnable large button. ValueProvider
 * always yields its stored object. The comparer orders items by their after or containment
 * relations. PlanarRegion adds a 2D overlap test to a region, and LengthLabel builds a display
 * name around a length.
 */
using System.Collections.Generic;
using System.Windows.Input;
using devDept.Eyeshot.Entities;
using Dialogs;

internal sealed class SelectableItem : ItemBase, ISelectable, IKeyedItem
{
    private readonly object key;
    private readonly bool isPinned;
    private readonly CalcerDescriptor data;
    private readonly ICommand command;

    internal SelectableItem(object key, CalcerDescriptor data, bool isLeaf)
        : base(true, true)
    {
        this.key = key;
        this.data = data;
        // The leaf flag passed in becomes the pinned state returned by IsPinned.
        isPinned = isLeaf;
    }

    object IKeyedItem.Key => key;

    internal CalcerDescriptor GetItem()
    {
        return data;
    }

    private string GetTitle()
    {
        return data.Title;
    }

    private string GetDescription()
    {
        return data.Description;
    }

    /// <summary>
    /// Display text is the descriptor's category, not its title.
    /// </summary>
    internal string GetDisplayText()
    {
        return data.GetCategory();
    }

    internal bool IsPinned()
    {
        return isPinned;
    }

    internal ButtonStyle GetKind()
    {
        return ButtonStyle.Large;
    }
}

internal sealed class ValueProvider : IValueSource
{
    private object value;

    internal ValueProvider(object value)
    {
        this.value = value;
    }

    public string Name => StringDecoder.GetString(994725065);

    /// <summary>
    /// Evaluation always succeeds and ignores the host.
    /// </summary>
    public bool TryEvaluate(ICalcerHost host, out object result)
    {
        result = value;
        return true;
    }

    public bool IsReadOnly()
    {
        return false;
    }
}

// 比较器：按 IsAfter() 的先后关系比较 SortableItem 对象
internal sealed class SortableItemComparer : IComparer<SortableItem>, IComparer<ColumnDrawingBase>
{
    public SortableItemComparer()
    {

    }

    // 实现 IComparer 的 Compare 方法
    int IComparer<SortableItem>.Compare(SortableItem x, SortableItem y)
    {
        // Returns 0 when neither item is after the other, so unrelated items count as equal.
        if (x.IsAfter(y))
        {
            return 1;
        }

        if (y.IsAfter(x))
        {
            return -1;
        }

        return 0;  // 两者相等
    }

    // The grid drawings (AnnotationToolCommand.Recalculation sorts OrderedSteps before laying them out): a drawing that
    // holds another one comes after it, as DependencyComparer orders the groups by DependsOn.
    int IComparer<ColumnDrawingBase>.Compare(ColumnDrawingBase x, ColumnDrawingBase y)
    {
        if (x.ContainsDescendant(y))
        {
            return 1;
        }

        if (y.ContainsDescendant(x))
        {
            return -1;
        }

        return 0;
    }
}

internal sealed class PlanarRegion : Region
{
    internal PlanarRegion(Region intersectedRegion)
        : base(intersectedRegion)
    {
    }

    internal bool OverlapsWith(Entity intersectedRegion)
    {
        // Passes true along with two null arguments to Intersects2D.
        return Intersects2D(intersectedRegion, true, null, null);
    }
}

internal sealed class LengthLabel : NamedObject
{
    private double length;

    internal LengthLabel(double PrebeamLen)
    {
        length = PrebeamLen;
    }

    internal override string GetDisplayName()
    {
        // Length is formatted with ToString, using the current culture.
        return StringDecoder.GetString(994821557) + length.ToString() +
               StringDecoder.GetString(994821192) + StringDecoder.GetString(994830606);
    }
}
