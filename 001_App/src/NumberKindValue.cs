using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The number kind of a model sheet's Dates column (ModelSheet.Dates): compared by its kind, the choices
/// are every kind (agfp()).
/// </summary>
[Serializable]
internal sealed class NumberKindValue : IEquatable<NumberKindValue>
{
    internal NumberKindValue(NumberKind value)
    {
        Kind = value;
    }

    internal NumberKind Kind { get; }

    internal static NumberKindValue[] agfp()
    {
        return Enum.GetValues(typeof(NumberKind)).Cast<NumberKind>().Select(v => new NumberKindValue(v)).ToArray();
    }

    public bool Equals(NumberKindValue other)
    {
        return other != null && EqualityComparer<NumberKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj) => Equals(obj as NumberKindValue);

    public override int GetHashCode() => Kind.GetHashCode();

    public override string ToString() => Kind.ToString();
}
