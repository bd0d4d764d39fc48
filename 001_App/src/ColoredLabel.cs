/*
 * Pairs a display label with an optional tuple of a flag and four bytes, which it returns as its
 * color. Equality and hashing use both the label and the tuple, but ordering uses only the label,
 * so two instances can sort as equal without being equal.
 */
using CalcerContracts;
using CalcerContracts.D.A;
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class ColoredLabel : ICalcerMetadata, IEquatable<ColoredLabel>, IComparable, ItemId
{
    internal readonly string Label;
    internal readonly (bool, byte, byte, byte, byte)? Flags;

    internal ColoredLabel((bool, byte, byte, byte, byte)? flags, string label)
    {
        Flags = flags;
        Label = label;
    }

    public override string ToString()
    {
        return Label;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ColoredLabel);
    }

    public bool Equals(ColoredLabel other)
    {
        // The cast to object keeps this null check out of operator ==, which calls back into this
        // method through the default comparer.
        if ((object)other == null)
        {
            return false;
        }
        return Flags.Equals(other.Flags) && Label == other.Label;
    }

    public override int GetHashCode()
    {
        return 1835847388 + Label.GetHashCode() + Flags.GetHashCode();
    }

    public int CompareTo(object obj)
    {
        ColoredLabel other = obj as ColoredLabel;
        if ((object)other != null)
        {
            return Label.CompareTo(other.Label);
        }
        // Any argument that is not a ColoredLabel, including null, sorts as equal to this one.
        return 0;
    }

    public bool IsColorShown()
    {
        return true;
    }

    public (bool, byte, byte, byte, byte)? GetColor()
    {
        return Flags;
    }

    public ResourceKey GetOwnerKey()
    {
        return null;
    }

    public string GetLabel()
    {
        return Label;
    }

    public static bool operator ==(ColoredLabel left, ColoredLabel right)
    {
        // The default comparer handles null on either side and otherwise calls
        // Equals(ColoredLabel).
        return EqualityComparer<ColoredLabel>.Default.Equals(left, right);
    }

    public static bool operator !=(ColoredLabel left, ColoredLabel right)
    {
        return !(left == right);
    }
}
