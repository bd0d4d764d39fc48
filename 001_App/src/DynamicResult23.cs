using System;

/// <summary>
/// A result source, as the value of a target key (compared by the source it refers to). Sources
/// are made at run time, so the key offers no fixed choices.
/// </summary>
[Serializable]
internal sealed class DynamicResult23 : IEquatable<DynamicResult23>
{
    internal DynamicResult23(ResultSource value)
    {
        Value = value;
    }

    internal ResultSource Value { get; }

    internal static DynamicResult23[] GetAllOptions()
    {
        return new DynamicResult23[0];
    }

    public bool Equals(DynamicResult23 other)
    {
        return other != null && Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResult23);
    }

    public override int GetHashCode()
    {
        return Value == null ? 0 : Value.GetHashCode();
    }

    public override string ToString()
    {
        return Value == null ? string.Empty : Value.ToString();
    }
}
