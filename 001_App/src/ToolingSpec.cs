using System;
using System.Collections.Generic;

/// <summary>The argument kind a design object is tooled with (DesignObjectBase.ToolingLiteral; PanelElement hands LayerKind to the new panel, RegionProfile keeps it), as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ToolingSpec : IEquatable<ToolingSpec>
{
    internal ToolingSpec(ArgKind value)
    {
        LayerKind = value;
    }

    internal ArgKind LayerKind { get; }

    public bool Equals(ToolingSpec other)
    {
        return other != null && EqualityComparer<ArgKind>.Default.Equals(LayerKind, other.LayerKind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ToolingSpec);
    }

    public override int GetHashCode()
    {
        return LayerKind.GetHashCode();
    }

    public override string ToString()
    {
        return LayerKind.ToString();
    }
}
