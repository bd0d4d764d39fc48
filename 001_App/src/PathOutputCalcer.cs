using System;

/// <summary>
/// The output of a measured path segment: the set of measurements it owns, as SummaryDialogCalcer
/// puts out the summary's points for its dialog.
/// </summary>
[Serializable]
internal sealed class PathOutputCalcer : ValueSourceBase
{
    private MeasuredPathSegment segment;

    internal PathOutputCalcer(CalcerNode owner, CalcerKey key, MeasuredPathSegment segment)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        this.segment = segment;
    }

    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        result = segment.GetChildItem();
        return result != null;
    }
}
