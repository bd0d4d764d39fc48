using System;

/// <summary>
/// A key value the leader export converts a stored value to (LeaderBuilder's SiteObject36), in the form of the other
/// DynamicResult values: one wrapped value, compared by it. Nothing reads a member of it.
/// </summary>
[Serializable]
internal sealed class DynamicResult36 : IEquatable<DynamicResult36>
{
    internal DynamicResult36(int value)
    {
        Value = value;
    }

    internal int Value { get; }

    public bool Equals(DynamicResult36 other)
    {
        return other != null && Value == other.Value;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResult36);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }
}
