using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The named target an equation writes to, as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ExpectedNamed : IEquatable<ExpectedNamed>
{
    internal ExpectedNamed(NamedKind value)
    {
        Kind = value;
    }

    internal NamedKind Kind { get; }

    internal NamedKind Value => Kind;

    internal NamedKind Status => Kind;

    internal static ExpectedNamed[] GetAll()
    {
        return Enum.GetValues(typeof(NamedKind)).Cast<NamedKind>().Select(v => new ExpectedNamed(v)).ToArray();
    }

    /// <summary>The kind's name, as the equation filters compare it.</summary>
    internal string GetKind()
    {
        return Kind.ToString();
    }

    internal string GetLabel()
    {
        return Kind.ToString();
    }

    internal string GetPath()
    {
        return Kind.ToString();
    }

    public bool Equals(ExpectedNamed other)
    {
        return other != null && EqualityComparer<NamedKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ExpectedNamed);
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
