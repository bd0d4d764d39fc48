using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The column section group of a column block, as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class GroupInfo : IEquatable<GroupInfo>
{
    internal GroupInfo(NTSectionColumn value)
    {
        Kind = value;
    }

    internal NTSectionColumn Kind { get; }

    internal static GroupInfo[] GetAll()
    {
        return Enum.GetValues(typeof(NTSectionColumn)).Cast<NTSectionColumn>().Select(v => new GroupInfo(v)).ToArray();
    }

    /// <summary>The choices NTColumn's column offers (its only caller passes them as the item source).</summary>
    internal static GroupInfo[] GetDefault() => GetAll();

    internal string GetName()
    {
        return Kind.ToString();
    }

    internal NTSectionColumn GetKind()
    {
        return Kind;
    }

    public bool Equals(GroupInfo other)
    {
        return other != null && EqualityComparer<NTSectionColumn>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as GroupInfo);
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
