using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>How a column block section is shown, as a value of a key (compared by its type).</summary>
[Serializable]
internal sealed class NTSectionBeam : IEquatable<NTSectionBeam>
{
    internal NTSectionBeam(DisplayMode2 value)
    {
        SectionType = value;
    }

    internal DisplayMode2 SectionType { get; }

    internal static NTSectionBeam[] GetAll()
    {
        return Enum.GetValues(typeof(DisplayMode2)).Cast<DisplayMode2>().Select(v => new NTSectionBeam(v)).ToArray();
    }

    /// <summary>The choices NTColumn's column offers (its only caller passes them as the item source).</summary>
    internal static NTSectionBeam[] GetDefault() => GetAll();

    public bool Equals(NTSectionBeam other)
    {
        return other != null && EqualityComparer<DisplayMode2>.Default.Equals(SectionType, other.SectionType);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as NTSectionBeam);
    }

    public override int GetHashCode()
    {
        return SectionType.GetHashCode();
    }

    public override string ToString()
    {
        return SectionType.ToString();
    }
}
