using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A kind of panel, as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class KindWrapper : IEquatable<KindWrapper>
{
    internal KindWrapper(PanelKind value)
    {
        Kind = value;
    }

    internal PanelKind Kind { get; }

    internal static KindWrapper[] GetOptions()
    {
        return Enum.GetValues(typeof(PanelKind)).Cast<PanelKind>().Select(v => new KindWrapper(v)).ToArray();
    }

    public bool Equals(KindWrapper other)
    {
        return other != null && EqualityComparer<PanelKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as KindWrapper);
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
