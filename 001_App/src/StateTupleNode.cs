/*
 * Serializable value box pairing a resource key with a mutable five-field tuple state.
 */
using System;

[Serializable]
internal sealed class StateTupleNode : ValueBox
{
    internal (bool, byte, byte, byte, byte) State;

    public StateTupleNode(ResourceKey b, (bool, byte, byte, byte, byte) e)
        : base(b)
    {
        State = e;
    }
}
