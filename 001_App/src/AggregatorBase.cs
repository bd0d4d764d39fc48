using System;
using System.Linq;
using Dialogs;

/// <summary>
/// A calculation of a key that combines the values of other sources (sum, product, quotient ...);
/// each operand that is a node tells this one when it changes.
/// </summary>
[Serializable]
internal abstract class AggregatorBase : ValueSourceBase
{
    protected readonly IValueSource[] Operands;

    internal AggregatorBase(CalcerNode owner, CalcerKey key, params IValueSource[] operands) : base(owner, key, false, string.Empty)
    {
        Operands = (operands ?? Array.Empty<IValueSource>()).Where(o => o != null).ToArray();
        foreach (IValueSource operand in Operands)
        {
            (operand as CalcerNode)?.AddDependency(this);
        }
    }

    /// <summary>The operands (the name some files give them).</summary>
    protected IValueSource[] Sources => Operands;

    /// <summary>A value of the combination is computed, never typed over.</summary>
    internal override bool IsReadOnly()
    {
        return true;
    }
}
