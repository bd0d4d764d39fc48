using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A paper size (a PageSizeKind), as the value of a key (compared by the size; the choices are every size).</summary>
[Serializable]
internal sealed class PageSize : IEquatable<PageSize>
{
    internal PageSize(PageSizeKind value)
    {
        Kind = value;
    }

    internal PageSizeKind Kind { get; }

    internal static PageSize[] GetAll()
    {
        return Enum.GetValues(typeof(PageSizeKind)).Cast<PageSizeKind>().Select(v => new PageSize(v)).ToArray();
    }

    public bool Equals(PageSize other)
    {
        return other != null && EqualityComparer<PageSizeKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PageSize);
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
