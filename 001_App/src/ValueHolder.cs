/*
 * Wraps a ColumnSection as a zero-value provider whose default value is the section's steel
 * quantity, computed with a null argument and no layout kind.
 */
using System.Collections.Generic;

internal sealed class ValueHolder : ZeroValueProvider
{
    private ColumnSection section;

    public ValueHolder(ColumnSection section)
    {
        this.section = section;
    }

    internal ColumnSection GetInner() => section;
    internal void SetInner(ColumnSection value) => section = value;

    public override bool Equals(object obj)
    {
        // Holders are equal when their sections are equal by the default comparer, so two null
        // sections match.
        return obj is ValueHolder other && EqualityComparer<ColumnSection>.Default.Equals(section, other.section);
    }

    public override int GetHashCode()
    {
        return 921400194 + EqualityComparer<ColumnSection>.Default.GetHashCode(section);
    }

    internal override double GetDefaultValue()
    {
        return section.ComputeSteelQuantity(null, LayoutKind.None);
    }
}
