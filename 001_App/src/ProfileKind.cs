using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The state of a profile sketch, as a value of a key (compared by its category).</summary>
[Serializable]
internal sealed class ProfileKind : IEquatable<ProfileKind>
{
    internal ProfileKind(CalcerStatus value)
    {
        Category = value;
    }

    internal CalcerStatus Category { get; }

    internal static ProfileKind[] GetAll()
    {
        return Enum.GetValues(typeof(CalcerStatus)).Cast<CalcerStatus>().Select(v => new ProfileKind(v)).ToArray();
    }

    internal CalcerStatus GetCategory()
    {
        return Category;
    }

    public bool Equals(ProfileKind other)
    {
        return other != null && EqualityComparer<CalcerStatus>.Default.Equals(Category, other.Category);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ProfileKind);
    }

    public override int GetHashCode()
    {
        return Category.GetHashCode();
    }

    public override string ToString()
    {
        return Category.ToString();
    }
}
