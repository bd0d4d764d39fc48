/*
 * Passes unit, name, symbol and factor unchanged to VariableBinding.
 */
using System;

[Serializable]
internal sealed class ReciprocalUnit : VariableBinding
{
    internal ReciprocalUnit(BaseUnit unit, string name, string symbol, double factor)
        : base(unit, name, symbol, factor)
    {
    }
}
