using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A combination kind (AnnotationFlags), as the value of a key (compared by its flags; the choices are every kind).</summary>
[Serializable]
internal sealed class DynamicResult32 : IEquatable<DynamicResult32>
{
    internal DynamicResult32(AnnotationFlags value)
    {
        Kind = value;
    }

    internal AnnotationFlags Kind { get; }

    internal AnnotationFlags Value => Kind;

    internal static DynamicResult32[] GetAll()
    {
        return Enum.GetValues(typeof(AnnotationFlags)).Cast<AnnotationFlags>().Select(v => new DynamicResult32(v)).ToArray();
    }

    internal static DynamicResult32[] GetValues()
    {
        return GetAll();
    }

    /// <summary>The name of the flags, the text a table row gives for them.</summary>
    internal string GetName()
    {
        return Kind.ToString();
    }

    public bool Equals(DynamicResult32 other)
    {
        return other != null && EqualityComparer<AnnotationFlags>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DynamicResult32);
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
