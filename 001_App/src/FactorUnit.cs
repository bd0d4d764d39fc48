/*
 * Passes a unit, name, symbol and factor unchanged to VariableBinding, adding no behavior.
 */
using System;

[Serializable]
sealed class FactorUnit : VariableBinding
{
    internal FactorUnit(BaseUnit unit, string name, string symbol, double factor) : base(unit, name, symbol, factor)
    {
    }
}
