using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The orientation of a floor cover (ArgSet.ScaleProperty), written out as Resolve().GetResult(): compared
/// by its value, the choices are every value.
/// </summary>
[Serializable]
internal sealed class OrientationResult : IEquatable<OrientationResult>
{
    internal OrientationResult(Orientation2 value)
    {
        Value = value;
    }

    internal Orientation2 Value { get; }

    internal static OrientationResult[] GetItemSource()
    {
        return Enum.GetValues(typeof(Orientation2)).Cast<Orientation2>().Select(v => new OrientationResult(v)).ToArray();
    }

    /// <summary>The value this stands for (itself: a plain value resolves to itself).</summary>
    internal OrientationResult Resolve() => this;

    internal Orientation2 GetResult() => Value;

    public bool Equals(OrientationResult other)
    {
        return other != null && EqualityComparer<Orientation2>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj) => Equals(obj as OrientationResult);

    public override int GetHashCode() => Value.GetHashCode();

    public override string ToString() => Value.ToString();
}
