using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The tie layout chosen for a column design, as the value of its result cell (compared by its
/// layout kind); the drop-down offers one value per kind.
/// </summary>
[Serializable]
internal sealed class CacheOptions : IEquatable<CacheOptions>
{
    internal CacheOptions(LayoutKind layout)
    {
        TieLayout = layout;
    }

    internal LayoutKind TieLayout { get; }

    internal static CacheOptions[] GetValues()
    {
        return Enum.GetValues(typeof(LayoutKind)).Cast<LayoutKind>().Select(v => new CacheOptions(v)).ToArray();
    }

    public bool Equals(CacheOptions other)
    {
        return other != null && EqualityComparer<LayoutKind>.Default.Equals(TieLayout, other.TieLayout);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CacheOptions);
    }

    public override int GetHashCode()
    {
        return TieLayout.GetHashCode();
    }

    public override string ToString()
    {
        return TieLayout.ToString();
    }
}
