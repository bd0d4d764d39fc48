using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>How an item is coloured, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ColorValue : IEquatable<ColorValue>
{
    internal ColorValue(ColorMode value)
    {
        Kind = value;
    }

    internal ColorMode Kind { get; }

    internal static ColorValue[] GetOptions()
    {
        return Enum.GetValues(typeof(ColorMode)).Cast<ColorMode>().Select(v => new ColorValue(v)).ToArray();
    }

    public bool Equals(ColorValue other)
    {
        return other != null && EqualityComparer<ColorMode>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ColorValue);
    }

    public override int GetHashCode()
    {
        return Kind.GetHashCode();
    }

    public override string ToString()
    {
        return Kind.ToString();
    }
}
