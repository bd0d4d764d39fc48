using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The axis a wall or arc is drawn along, as a value of a key (compared by its mode).</summary>
[Serializable]
internal sealed class AxisInfo : IEquatable<AxisInfo>
{
    internal AxisInfo(ArcMode value)
    {
        Mode = value;
    }

    internal ArcMode Mode { get; }

    internal ArcMode ArcMode => Mode;

    internal static AxisInfo[] GetAll()
    {
        return Enum.GetValues(typeof(ArcMode)).Cast<ArcMode>().Select(v => new AxisInfo(v)).ToArray();
    }

    public bool Equals(AxisInfo other)
    {
        return other != null && EqualityComparer<ArcMode>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as AxisInfo);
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
