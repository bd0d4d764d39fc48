using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A spacing mode, as the value of a load-case key (compared by its mode; the choices are every mode).</summary>
[Serializable]
internal sealed class LoadCaseInfo : IEquatable<LoadCaseInfo>
{
    internal LoadCaseInfo(SpacingMode value)
    {
        Mode = value;
    }

    internal SpacingMode Mode { get; }

    internal static LoadCaseInfo[] GetAll()
    {
        return Enum.GetValues(typeof(SpacingMode)).Cast<SpacingMode>().Select(v => new LoadCaseInfo(v)).ToArray();
    }

    internal static LoadCaseInfo[] GetOptions()
    {
        return GetAll();
    }

    public bool Equals(LoadCaseInfo other)
    {
        return other != null && EqualityComparer<SpacingMode>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as LoadCaseInfo);
    }

    public override int GetHashCode()
    {
        return Mode.GetHashCode();
    }

    public override string ToString()
    {
        return Mode.ToString();
    }
}
