using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The zone-per-story toggle of a rule (NamedItem3.StrengthSummaryKey, SectionCalcReport), as the value of a key (compared by its mode).</summary>
[Serializable]
internal sealed class Selector : IEquatable<Selector>
{
    internal Selector(ToggleMode value)
    {
        Mode = value;
    }

    internal ToggleMode Mode { get; }

    internal static Selector[] GetAll()
    {
        return Enum.GetValues(typeof(ToggleMode)).Cast<ToggleMode>().Select(v => new Selector(v)).ToArray();
    }

    public bool Equals(Selector other)
    {
        return other != null && EqualityComparer<ToggleMode>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as Selector);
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
