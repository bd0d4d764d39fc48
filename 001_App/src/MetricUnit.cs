/*
 * Declares a serializable unit type built from a base unit, name, symbol and factor.
 */
using System;

[Serializable]
internal sealed class MetricUnit : VariableBinding
{
    internal MetricUnit(BaseUnit baseUnit, string name, string symbol, double factor) : base(baseUnit, name, symbol, factor)
    {
    }
}
