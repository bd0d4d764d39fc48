using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The amount a value is converted to, as a value of a key (compared by the amount).</summary>
[Serializable]
internal sealed class ConvertTarget : IEquatable<ConvertTarget>
{
    internal ConvertTarget(Amount value)
    {
        Amount = value;
    }

    internal Amount Amount { get; }

    internal static IEnumerable<ConvertTarget> GetValues()
    {
        return Enum.GetValues(typeof(Amount)).Cast<Amount>().Select(v => new ConvertTarget(v)).ToArray();
    }

    public bool Equals(ConvertTarget other)
    {
        return other != null && EqualityComparer<Amount>.Default.Equals(Amount, other.Amount);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ConvertTarget);
    }

    public override int GetHashCode()
    {
        return Amount.GetHashCode();
    }

    public override string ToString()
    {
        return Amount.ToString();
    }
}
