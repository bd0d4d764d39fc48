/*
 * Holds one catalog entry: an id, a name, the owning catalog and six numeric values, each with a
 * getter and setter. The id-only constructor fills a new item by copying the fields of the first
 * entry from ItemCatalog.GetAll() whose id matches, using the nested matcher as the Where
 * predicate. Equality compares ids only. ToString joins decoded text with the catalog's name and
 * the item's name.
 */
using System.Linq;

[System.Serializable]
internal sealed class Item
{
    private ItemCatalog _catalog;
    private int _id;
    private string _name;
    private double _minimum;
    private double _peak;
    private double _range;
    private double _scale;
    private double _maxValue;
    private double _offset;
    internal Item(ItemCatalog catalog, int id, string name, double minimum, double peak, double range, double scale, double maxValue, double offset)
    {
        _catalog = catalog;
        _id = id;
        _name = name;
        _minimum = minimum;
        _peak = peak;
        _range = range;
        _scale = scale;
        _maxValue = maxValue;
        _offset = offset;
    }
    /// <summary>
    /// Each field is copied from the matching catalog entry, so later value changes on either
    /// object don't reach the other, though both point to the same catalog. If no entry has this
    /// id, FirstOrDefault returns null and the first field read throws NullReferenceException.
    /// </summary>
    internal Item(int id)
    {
        // The matcher carries the id into the Where predicate through its TargetId field.
        IdMatcher matcher = new IdMatcher();
        matcher.TargetId = id;
        Item source = ItemCatalog.GetAll().Where(matcher.MatchesTargetId).FirstOrDefault();
        _catalog = source._catalog;
        // This equals source._id, because the match required it.
        _id = matcher.TargetId;
        _name = source._name;
        _minimum = source._minimum;
        _peak = source._peak;
        _range = source._range;
        _scale = source._scale;
        _maxValue = source._maxValue;
        _offset = source._offset;
    }
    internal int GetId()
    {
        return _id;
    }
    internal void SetId(int value)
    {
        _id = value;
    }
    internal string GetName()
    {
        return _name;
    }
    internal void SetName(string value)
    {
        _name = value;
    }
    internal double GetMinimum()
    {
        return _minimum;
    }
    internal void SetMinimum(double value)
    {
        _minimum = value;
    }
    internal double GetPeak()
    {
        return _peak;
    }
    internal void SetPeak(double value)
    {
        _peak = value;
    }
    internal double GetRange()
    {
        return _range;
    }
    internal void SetRange(double value)
    {
        _range = value;
    }
    internal double GetScale()
    {
        return _scale;
    }
    internal void SetScale(double value)
    {
        _scale = value;
    }
    internal double GetMaxValue()
    {
        return _maxValue;
    }
    internal void SetMaxValue(double value)
    {
        _maxValue = value;
    }
    internal double GetOffset()
    {
        return _offset;
    }
    internal void SetOffset(double value)
    {
        _offset = value;
    }
    internal ItemCatalog GetCatalog()
    {
        return _catalog;
    }
    internal void SetCatalog(ItemCatalog value)
    {
        _catalog = value;
    }
    public override string ToString()
    {
        // The catalog's GetName is called here, so an item whose catalog is null throws.
        return StringDecoder.GetString(994727131) + _catalog.GetName() + StringDecoder.GetString(994595851) + _name;
    }
    /// <summary>
    /// Only ids are compared. For example, two items with id 5 but different names or values count
    /// as the same, and null gives false.
    /// </summary>
    public bool HasSameId(Item other)
    {
        return other != null && _id == other._id;
    }
    public override bool Equals(object obj)
    {
        // Any object that is not an Item becomes null through the cast, so it never equals an
        // Item.
        return HasSameId(obj as Item);
    }
    private sealed class IdMatcher
    {
        public int TargetId;
        public IdMatcher()
        {
        }
        internal bool MatchesTargetId(Item item)
        {
            return item.GetId() == TargetId;
        }
    }
}
