using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The unit an origin is given in, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class OriginSetting : IEquatable<OriginSetting>
{
    internal OriginSetting(ScaleUnit value)
    {
        Kind = value;
    }

    internal ScaleUnit Kind { get; }

    internal static OriginSetting[] GetOptions()
    {
        return Enum.GetValues(typeof(ScaleUnit)).Cast<ScaleUnit>().Select(v => new OriginSetting(v)).ToArray();
    }

    public bool Equals(OriginSetting other)
    {
        return other != null && EqualityComparer<ScaleUnit>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as OriginSetting);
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
