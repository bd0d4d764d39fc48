using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The ductility class a frame is designed for, as a value of a key (compared by its zone).</summary>
[Serializable]
internal sealed class FrameDesignType : IEquatable<FrameDesignType>
{
    internal FrameDesignType(ShearZone value)
    {
        Zone = value;
    }

    internal ShearZone Zone { get; }

    internal static FrameDesignType[] GetValues()
    {
        return Enum.GetValues(typeof(ShearZone)).Cast<ShearZone>().Select(v => new FrameDesignType(v)).ToArray();
    }

    internal static FrameDesignType[] GetAll()
    {
        return Enum.GetValues(typeof(ShearZone)).Cast<ShearZone>().Select(v => new FrameDesignType(v)).ToArray();
    }

    public bool Equals(FrameDesignType other)
    {
        return other != null && EqualityComparer<ShearZone>.Default.Equals(Zone, other.Zone);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as FrameDesignType);
    }

    public override int GetHashCode()
    {
        return Zone.GetHashCode();
    }

    public override string ToString()
    {
        return Zone.ToString();
    }
}
