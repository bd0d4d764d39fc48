using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The scale choice of a choice parameter (ChoiceParameter's Scale), as the value of a key: the
/// code holds no table of the choices, so the catalogue holds the ones made (each by its
/// name, made once and kept, the same entry handed out again), and the scale selector offers
/// what it holds (GetValues).
/// </summary>
[Serializable]
internal sealed class AlignOptions : IEquatable<AlignOptions>
{
    private static readonly List<AlignOptions> held = new List<AlignOptions>();

    private readonly string name;

    private AlignOptions(string name)
    {
        this.name = name;
    }

    /// <summary>The choice named <paramref name="name"/>; one not held yet is made and kept.</summary>
    internal static AlignOptions Find(string name)
    {
        lock (held)
        {
            AlignOptions found = held.FirstOrDefault(entry => entry.name == name);
            if (found == null)
            {
                found = new AlignOptions(name);
                held.Add(found);
            }
            return found;
        }
    }

    /// <summary>The choices held, in the order they were made.</summary>
    internal static AlignOptions[] GetValues()
    {
        lock (held)
        {
            return held.ToArray();
        }
    }

    public bool Equals(AlignOptions other)
    {
        return other != null && other.name == name;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as AlignOptions);
    }

    public override int GetHashCode()
    {
        return name == null ? 0 : name.GetHashCode();
    }

    public override string ToString()
    {
        return name;
    }
}
