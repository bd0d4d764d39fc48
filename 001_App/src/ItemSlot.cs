using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The category of an item, as the value of a key (compared by its category).</summary>
[Serializable]
internal sealed class ItemSlot : IEquatable<ItemSlot>
{
    internal ItemSlot(ItemCategory value)
    {
        Category = value;
    }

    internal ItemCategory Category { get; }

    internal static ItemSlot[] GetAll()
    {
        return Enum.GetValues(typeof(ItemCategory)).Cast<ItemCategory>().Select(v => new ItemSlot(v)).ToArray();
    }

    internal static ItemSlot[] GetOptions()
    {
        return GetAll();
    }

    public bool Equals(ItemSlot other)
    {
        return other != null && EqualityComparer<ItemCategory>.Default.Equals(Category, other.Category);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ItemSlot);
    }

    public override int GetHashCode()
    {
        return Category.GetHashCode();
    }

    public override string ToString()
    {
        return Category.ToString();
    }
}
