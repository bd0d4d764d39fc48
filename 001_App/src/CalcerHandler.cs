using System;
using System.Collections.Generic;

/// <summary>The load nature of a load pattern (EntityRecord.HandlerCalcer), as the value of a key (compared by its mode).</summary>
[Serializable]
internal sealed class CalcerHandler : IEquatable<CalcerHandler>
{
    internal CalcerHandler(LoadMode2 value)
    {
        Mode = value;
    }

    internal LoadMode2 Mode { get; }

    /// <summary>The name the load pattern is exported with (the nature's name).</summary>
    internal string GetTypeName() => Mode.ToString();

    public bool Equals(CalcerHandler other)
    {
        return other != null && EqualityComparer<LoadMode2>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CalcerHandler);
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
