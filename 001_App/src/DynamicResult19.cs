using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>An element kind, as the value of a tag key (compared by its kind; the choices are every kind).</summary>
[Serializable]
internal sealed class DynamicResult19 : IEquatable<DynamicResult19>
{
    internal DynamicResult19(ElementKindCode value)
    {
        Kind = value;
    }

    internal ElementKindCode Kind { get; }

    internal static DynamicResult19[] GetAll()
    {
        return Enum.GetValues(typeof(ElementKindCode)).Cast<ElementKindCode>().Select(v => new DynamicResult19(v)).ToArray();
    }

    internal static DynamicResult19[] GetValues()
    {
        return GetAll();
    }

    public bool Equals(DynamicResult19 other)
    {
        return other != null && EqualityComparer<ElementKindCode>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResult19);
    }

    public override int GetHashCode()
    {
        return Kind.GetHashCode();
    }

    public override string ToString()
    {
        return Kind.ToString();
    }
}
