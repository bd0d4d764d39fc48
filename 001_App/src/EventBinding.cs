using Dialogs;
using System;

/// <summary>
/// The label text of a calcer, tied to its command (PhaseSeriesCalcer, ElementFlag, AxisKind and the
/// measure sets bind PhaseSeriesCalcer.LabelText with it). The label is the title the key's
/// descriptor carries, so a label row shows its own title until a value is entered over it.
/// </summary>
[Serializable]
internal sealed class EventBinding : ValueSourceBase
{
    private readonly CalcerKey key;
    private readonly AnnotationToolCommand command;

    internal EventBinding(CalcerNode slot, CalcerKey key, AnnotationToolCommand command) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
        this.key = key;
        this.command = command;
    }

    internal AnnotationToolCommand GetCommand() => command;

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        value = key.GetDisplayName();
        return true;
    }
}
