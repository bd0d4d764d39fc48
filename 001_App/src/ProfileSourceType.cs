using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Where a profile outline comes from, as a value of a key (compared by its kind).</summary>
[Serializable]
internal sealed partial class ProfileSourceType : IEquatable<ProfileSourceType>
{
    internal ProfileSourceType(ProfileSourceKind value)
    {
        Kind = value;
    }

    internal ProfileSourceKind Kind { get; }

    /// <summary>The kind read as the support condition it stands for (same order of values).</summary>
    internal SupportKind SupportKind => (SupportKind)(int)Kind;

    /// <summary>The kind read as the profile state it stands for (same order of values).</summary>
    internal ProfileState State => (ProfileState)(int)Kind;

    internal static ProfileSourceType[] GetOptions()
    {
        return Enum.GetValues(typeof(ProfileSourceKind)).Cast<ProfileSourceKind>().Select(v => new ProfileSourceType(v)).ToArray();
    }

    internal static ProfileSourceType[] GetAll()
    {
        return Enum.GetValues(typeof(ProfileSourceKind)).Cast<ProfileSourceKind>().Select(v => new ProfileSourceType(v)).ToArray();
    }

    public bool Equals(ProfileSourceType other)
    {
        return other != null && EqualityComparer<ProfileSourceKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ProfileSourceType);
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
