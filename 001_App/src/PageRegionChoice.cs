using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A choice of where the report puts its page header text, as the value of a key (compared by its region).</summary>
[Serializable]
internal sealed class PageRegionChoice : IEquatable<PageRegionChoice>
{
    internal PageRegionChoice(PageRegion value)
    {
        Value = value;
    }

    internal PageRegion Value { get; }

    internal static PageRegionChoice[] GetValues()
    {
        return Enum.GetValues(typeof(PageRegion)).Cast<PageRegion>().Select(v => new PageRegionChoice(v)).ToArray();
    }

    public bool Equals(PageRegionChoice other)
    {
        return other != null && EqualityComparer<PageRegion>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PageRegionChoice);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
