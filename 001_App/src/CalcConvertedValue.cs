using System;
using System.Collections.Generic;

/// <summary>The cell kind of a building level (BuildingLevel.DynamicFlagKey), as the value of a key (compared by its kind).</summary>
[Serializable]
internal sealed class CalcConvertedValue : IEquatable<CalcConvertedValue>
{
    internal CalcConvertedValue(CalcCellKind value)
    {
        CellKind = value;
    }

    internal CalcCellKind CellKind { get; }

    public bool Equals(CalcConvertedValue other)
    {
        return other != null && EqualityComparer<CalcCellKind>.Default.Equals(CellKind, other.CellKind);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CalcConvertedValue);
    }

    public override int GetHashCode()
    {
        return CellKind.GetHashCode();
    }

    public override string ToString()
    {
        return CellKind.ToString();
    }
}
