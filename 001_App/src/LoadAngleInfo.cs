using System;
using System.Collections.Generic;

/// <summary>
/// The wind angle of an area load and the face layer it strikes (a LoadAngleCode), as the value of an AreaLoadRecord key; compared by its AngleCode.
/// </summary>
[Serializable]
internal sealed class LoadAngleInfo : IEquatable<LoadAngleInfo>
{
    internal LoadAngleInfo(LoadAngleCode value)
    {
        AngleCode = value;
    }

    internal LoadAngleCode AngleCode { get; }

    public bool Equals(LoadAngleInfo other)
    {
        return other != null && EqualityComparer<LoadAngleCode>.Default.Equals(AngleCode, other.AngleCode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as LoadAngleInfo);
    }

    public override int GetHashCode()
    {
        return AngleCode.GetHashCode();
    }

    public override string ToString()
    {
        return AngleCode.ToString();
    }
}
