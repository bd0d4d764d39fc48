using System;

/// <summary>How an edge reference is drawn (EdgeRef.GetStyle), compared by its kind.</summary>
[Serializable]
internal sealed class EdgeStyle : IEquatable<EdgeStyle>
{
    internal EdgeStyle(EdgeStyleKind kind)
    {
        Kind = kind;
    }

    internal EdgeStyleKind Kind { get; }

    public bool Equals(EdgeStyle other) => other != null && Kind == other.Kind;

    public override bool Equals(object obj) => Equals(obj as EdgeStyle);

    public override int GetHashCode() => (int)Kind;

    public override string ToString() => Kind.ToString();
}
