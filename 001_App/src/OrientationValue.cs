using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The orientation of a result option (ResultOption.Orientation): compared by its kind, the choices are
/// every kind.
/// </summary>
[Serializable]
internal sealed class OrientationValue : IEquatable<OrientationValue>
{
    internal OrientationValue(OrientationKind value)
    {
        Kind = value;
    }

    internal OrientationKind Kind { get; }

    internal static OrientationValue[] GetOptions()
    {
        return Enum.GetValues(typeof(OrientationKind)).Cast<OrientationKind>().Select(v => new OrientationValue(v)).ToArray();
    }

    public bool Equals(OrientationValue other)
    {
        return other != null && EqualityComparer<OrientationKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj) => Equals(obj as OrientationValue);

    public override int GetHashCode() => Kind.GetHashCode();

    public override string ToString() => Kind.ToString();
}
