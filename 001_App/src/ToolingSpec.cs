using System;
using System.Collections.Generic;

/// <summary>The argument kind a design object is tooled with (DesignObjectBase.ToolingLiteral; PanelElement hands it to the new panel, WinMain sorts RegionProfiles by it), as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ToolingSpec : IEquatable<ToolingSpec>
{
    internal ToolingSpec(ArgKind value)
    {
        Kind = value;
    }

    internal ArgKind Kind { get; }

    /// <summary>The same kind, as PanelElement hands it to the panel it makes.</summary>
    internal ArgKind LayerKind => Kind;

    public bool Equals(ToolingSpec other)
    {
        return other != null && EqualityComparer<ArgKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ToolingSpec);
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
