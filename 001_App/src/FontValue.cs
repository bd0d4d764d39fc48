using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A font weight (a FontWeightMode), as the value of a table column's font key (compared by the weight; the choices are every weight).</summary>
[Serializable]
internal sealed class FontValue : IEquatable<FontValue>
{
    internal FontValue(FontWeightMode value)
    {
        Mode = value;
    }

    internal FontWeightMode Mode { get; }

    internal static FontValue[] GetAll()
    {
        return Enum.GetValues(typeof(FontWeightMode)).Cast<FontWeightMode>().Select(v => new FontValue(v)).ToArray();
    }

    internal static FontValue[] GetOptions()
    {
        return GetAll();
    }

    public bool Equals(FontValue other)
    {
        return other != null && EqualityComparer<FontWeightMode>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as FontValue);
    }

    public override int GetHashCode()
    {
        return Mode.GetHashCode();
    }

    public override string ToString()
    {
        return Mode.ToString();
    }
}
