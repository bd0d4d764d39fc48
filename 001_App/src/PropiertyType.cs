using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The selection mode of a selected-object item (SelectedObjectItem.ObjectTypeProperty), handed to
/// ApplySelection: compared by its mode, the choices are every mode.
/// </summary>
[Serializable]
internal sealed class PropiertyType : IEquatable<PropiertyType>
{
    internal PropiertyType(SelectMode value)
    {
        Mode = value;
    }

    internal SelectMode Mode { get; }

    internal static PropiertyType[] All()
    {
        return Enum.GetValues(typeof(SelectMode)).Cast<SelectMode>().Select(v => new PropiertyType(v)).ToArray();
    }

    public bool Equals(PropiertyType other)
    {
        return other != null && EqualityComparer<SelectMode>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj) => Equals(obj as PropiertyType);

    public override int GetHashCode() => Mode.GetHashCode();

    public override string ToString() => Mode.ToString();
}
