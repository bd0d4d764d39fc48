using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The curving mode of a layout item (DynamicResult16.Alignment, read back as its Mode: curved,
/// straight or automatic): compared by its mode, the choices are every mode.
/// </summary>
[Serializable]
internal sealed class DynamicResult17 : IEquatable<DynamicResult17>
{
    internal DynamicResult17(LoadMode mode)
    {
        Mode = mode;
    }

    internal LoadMode Mode { get; }

    internal static DynamicResult17[] GetAll()
    {
        return Enum.GetValues(typeof(LoadMode)).Cast<LoadMode>().Select(v => new DynamicResult17(v)).ToArray();
    }

    public bool Equals(DynamicResult17 other)
    {
        return other != null && EqualityComparer<LoadMode>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj) => Equals(obj as DynamicResult17);

    public override int GetHashCode() => Mode.GetHashCode();

    public override string ToString() => Mode.ToString();
}
