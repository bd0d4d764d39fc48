using Dialogs;
using System;

/// <summary>
/// The unit text of a calcer, tied to its command (bound on PhaseSeriesCalcer.UnitText beside
/// EventBinding's label). The text is the description the key's descriptor carries (empty when it
/// has none).
/// </summary>
[Serializable]
internal sealed class FieldBinding : ValueSourceBase
{
    private readonly CalcerKey key;
    private readonly AnnotationToolCommand command;

    internal FieldBinding(CalcerNode slot, CalcerKey key, AnnotationToolCommand command) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
        this.key = key;
        this.command = command;
    }

    internal AnnotationToolCommand GetCommand() => command;

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        value = key.GetDescriptor()?.Description ?? string.Empty;
        return true;
    }
}
