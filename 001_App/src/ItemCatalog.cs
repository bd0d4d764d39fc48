using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A named catalogue of items (Item keeps the catalogue it belongs to). Every catalogue made is
/// registered, and GetAll() gives the items of all of them, in the order they were added: the
/// choices of ItemRateCalcer and the lookup of Item(int id).
/// </summary>
[Serializable]
internal sealed class ItemCatalog
{
    private static readonly List<ItemCatalog> catalogs = new List<ItemCatalog>();

    private readonly string name;
    private readonly List<Item> items = new List<Item>();

    internal ItemCatalog(string name)
    {
        this.name = name;
        lock (catalogs)
        {
            catalogs.Add(this);
        }
    }

    internal string GetName() => name;

    /// <summary>Makes an item of this catalogue and adds it.</summary>
    internal Item Add(int id, string itemName, double minimum, double peak, double range, double scale, double maxValue, double offset)
    {
        Item item = new Item(this, id, itemName, minimum, peak, range, scale, maxValue, offset);
        items.Add(item);
        return item;
    }

    internal static Item[] GetAll()
    {
        lock (catalogs)
        {
            return catalogs.SelectMany(c => c.items).ToArray();
        }
    }

    public override string ToString() => name;
}
