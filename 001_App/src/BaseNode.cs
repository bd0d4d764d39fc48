using System;
using Dialogs;

/// <summary>
/// An item of a binder (BinderBase): a calculated object numbered by its place in the binder's
/// list (ItemIndex, kept contiguous from 0 by the binder on every insert, move and removal).
/// </summary>
[Serializable]
internal class BaseNode : CalcerBase
{
    internal static readonly CalcerKey ItemIndex = CalcerKey.Framework(typeof(BaseNode), "ItemIndex", typeof(int));

    internal static readonly CalcerKey SortIndex = CalcerKey.Framework(typeof(BaseNode), "SortIndex", typeof(int));

    private readonly BinderBase binder;

    internal BaseNode(CalcerNode owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        this.binder = binder;
    }

    internal BinderBase GetBinder()
    {
        return binder;
    }

    /// <summary>The item's place in its binder (0 for the first).</summary>
    internal int GetNumber()
    {
        return GetValue(ItemIndex) is int number ? number : 0;
    }

    /// <summary>The item's place for sorting: its sort index where one is set, else its number.</summary>
    internal int GetSortIndex()
    {
        return GetValue(SortIndex) is int index && index != 0 ? index : GetNumber();
    }

    internal int GetOrder() => GetSortIndex();

    internal override int GetIndex() => GetNumber();

    /// <summary>A new item of the same kind made with the owner, command and binder given (null where the kind cannot be copied).</summary>
    internal virtual BaseNode CreateItem(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return null;
    }

    /// <summary>Copies this item's settings into the target (each kind adds its own).</summary>
    internal virtual void AttachItems(BaseNode target)
    {
    }

    internal dynamic GetArgument(CalcerKey key)
    {
        return GetValue(key);
    }

    internal dynamic GetProperty(CalcerKey key)
    {
        return GetValue(key);
    }
}
