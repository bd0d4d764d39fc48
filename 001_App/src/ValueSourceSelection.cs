using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Where a page count comes from (PageDrawingsOptions.ValueSourceLiteral): compared by its kind, the
/// choices are every kind.
/// </summary>
[Serializable]
internal sealed class ValueSourceSelection : IEquatable<ValueSourceSelection>
{
    internal ValueSourceSelection(ValueSourceKind value)
    {
        Kind = value;
    }

    internal ValueSourceKind Kind { get; }

    internal static ValueSourceSelection[] GetChoices()
    {
        return Enum.GetValues(typeof(ValueSourceKind)).Cast<ValueSourceKind>().Select(v => new ValueSourceSelection(v)).ToArray();
    }

    public bool Equals(ValueSourceSelection other)
    {
        return other != null && EqualityComparer<ValueSourceKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj) => Equals(obj as ValueSourceSelection);

    public override int GetHashCode() => Kind.GetHashCode();

    public override string ToString() => Kind.ToString();
}
