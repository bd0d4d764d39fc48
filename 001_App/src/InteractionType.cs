using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The interaction kind of a design code (DesignCodeKind.InteractionTypeKey): compared by its kind, the
/// choices are every kind.
/// </summary>
[Serializable]
internal sealed class InteractionType : IEquatable<InteractionType>
{
    internal InteractionType(InteractionKind value)
    {
        Kind = value;
    }

    internal InteractionKind Kind { get; }

    internal static InteractionType[] GetValues()
    {
        return Enum.GetValues(typeof(InteractionKind)).Cast<InteractionKind>().Select(v => new InteractionType(v)).ToArray();
    }

    public bool Equals(InteractionType other)
    {
        return other != null && EqualityComparer<InteractionKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj) => Equals(obj as InteractionType);

    public override int GetHashCode() => Kind.GetHashCode();

    public override string ToString() => Kind.ToString();
}
