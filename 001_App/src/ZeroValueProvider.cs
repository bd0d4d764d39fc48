/*
 * Supplies zero as the default value; subclasses may override GetDefaultValue.
 */
using MathNet.Numerics.LinearAlgebra;

internal class ZeroValueProvider
{
    internal virtual double GetDefaultValue()
    {
        return 0d;
    }
}
