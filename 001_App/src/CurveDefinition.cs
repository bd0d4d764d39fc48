using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The shape a frame member's axis takes between its ends (its kind), as the value of the member
/// merger's display key; compared by kind.
/// </summary>
[Serializable]
internal sealed class CurveDefinition : IEquatable<CurveDefinition>
{
    internal CurveDefinition(CurveKind kind)
    {
        Kind = kind;
    }

    internal CurveKind Kind { get; }

    /// <summary>One value per kind (the choices the property row offers).</summary>
    internal static IEnumerable<CurveDefinition> GetAll()
    {
        return Enum.GetValues(typeof(CurveKind)).Cast<CurveKind>().Select(k => new CurveDefinition(k)).ToArray();
    }

    public bool Equals(CurveDefinition other)
    {
        return other != null && Kind == other.Kind;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CurveDefinition);
    }

    public override int GetHashCode()
    {
        return (int)Kind;
    }

    public override string ToString()
    {
        return Kind.ToString();
    }
}
