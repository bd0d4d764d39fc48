using System;

/// <summary>
/// A unit of mass given by its factor to the registry's mass base unit.
/// </summary>
[Serializable]
internal sealed class RatioUnit : VariableBinding
{
    internal RatioUnit(BaseUnit unit, string name, string symbol, double factor) : base(unit, name, symbol, factor)
    {
    }
}
