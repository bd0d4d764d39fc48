/*
 * Adds no members; its constructor forwards all four arguments to VariableBinding.
 */
using System;

[Serializable]
sealed class ObjectSelectionOperation : VariableBinding
{
    internal ObjectSelectionOperation(BaseUnit unit, string cs, string sl, double d) : base(unit, cs, sl, d)
    {
    }
}
