using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The kind of value set a value source holds (ValueSource.Descriptor): values, masses or directional
/// values; compared by its kind, the choices are every kind.
/// </summary>
[Serializable]
internal sealed class StateResult : IEquatable<StateResult>
{
    internal StateResult(ValueKind kind)
    {
        Kind = kind;
    }

    internal ValueKind Kind { get; }

    /// <summary>The kind as a number (ChildCalcer tests it against 0, the first kind).</summary>
    internal int KindNumber => (int)Kind;

    internal static StateResult[] GetAllValues()
    {
        return Enum.GetValues(typeof(ValueKind)).Cast<ValueKind>().Select(v => new StateResult(v)).ToArray();
    }

    public bool Equals(StateResult other)
    {
        return other != null && EqualityComparer<ValueKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj) => Equals(obj as StateResult);

    public override int GetHashCode() => Kind.GetHashCode();

    public override string ToString() => Kind.ToString();
}
