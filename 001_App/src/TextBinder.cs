using System;

/// <summary>
/// The text of an object under CalcerBase.DisplayTextKey: the caption it is shown by (the user's caption,
/// else its name). Scene objects and sections build it on that key with themselves as the owner.
/// </summary>
[Serializable]
internal sealed class TextBinder : ValueSourceBase
{
    private readonly CalcerBase owner;

    internal TextBinder(CalcerNode node, CalcerKey key, CalcerBase owner)
        : base(node, key, false, StringDecoder.GetString(994725065))
    {
        this.owner = owner;
    }

    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        result = owner.GetCaptionOrName();
        return true;
    }
}
