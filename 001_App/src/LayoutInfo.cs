using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The layout mode of an arc entity (ArcEntity.ModeKey, DynamicValue.Layout), as the value of a key (compared by its mode).</summary>
[Serializable]
internal sealed class LayoutInfo : IEquatable<LayoutInfo>
{
    internal LayoutInfo(LayoutMode value)
    {
        Mode = value;
    }

    internal LayoutMode Mode { get; }

    internal static LayoutInfo[] GetAll()
    {
        return Enum.GetValues(typeof(LayoutMode)).Cast<LayoutMode>().Select(v => new LayoutInfo(v)).ToArray();
    }

    public bool Equals(LayoutInfo other)
    {
        return other != null && EqualityComparer<LayoutMode>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as LayoutInfo);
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
