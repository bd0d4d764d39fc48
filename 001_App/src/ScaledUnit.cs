/*
 * Unit binding that passes its base unit, name, symbol and factor unchanged.
 */
using System;

[Serializable]
internal sealed class ScaledUnit : VariableBinding
{
    internal ScaledUnit(BaseUnit unit, string name, string symbol, double factor) : base(unit, name, symbol, factor)
    {
    }
}
