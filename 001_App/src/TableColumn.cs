using System;
using Dialogs;

/// <summary>
/// The title of a calculated frame (CalcerBase.TitleKey), as its constructor installs it on the
/// title slot: the frame's own name, the one given when it was made (ItemCountKey).
/// </summary>
[Serializable]
internal sealed class TableColumn : ValueSourceBase
{
    private readonly CalcerBase owner;

    internal TableColumn(CalcerNode slot, CalcerKey key, CalcerBase owner)
        : base(slot, key, false, StringDecoder.GetString(994725065))
    {
        this.owner = owner;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        // The name is read through the host first (a pair host carries the current values), then
        // from the frame itself.
        if (host != null && host.TryGetValue2(CalcerKeys2.ItemCountKey, out object name) && name != null)
        {
            value = name.ToString();
            return true;
        }
        value = owner?.GetName() ?? string.Empty;
        return true;
    }
}
