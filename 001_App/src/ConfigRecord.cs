using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The shell kind of a calc element (CalcElementBase.LinkedItemsDescriptor), as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class ConfigRecord : IEquatable<ConfigRecord>
{
    internal ConfigRecord(ShellKind value)
    {
        Kind = value;
    }

    internal ShellKind Kind { get; }

    internal static ConfigRecord[] GetAll()
    {
        return Enum.GetValues(typeof(ShellKind)).Cast<ShellKind>().Select(v => new ConfigRecord(v)).ToArray();
    }

    public bool Equals(ConfigRecord other)
    {
        return other != null && EqualityComparer<ShellKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ConfigRecord);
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
