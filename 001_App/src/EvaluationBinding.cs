using Dialogs;
using System;

/// <summary>
/// Binds an item's value slot (EvaluatedItem.ValueKey, which ElementFlag binds without a command)
/// to the item itself: reading the key gives the evaluated item that owns the slot.
/// </summary>
[Serializable]
internal sealed class EvaluationBinding : ValueSourceBase
{
    private readonly CalcerNode slot;

    internal EvaluationBinding(CalcerNode slot, CalcerKey key) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
        this.slot = slot;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        value = slot.GetOwnerNode();
        return value != null;
    }
}
