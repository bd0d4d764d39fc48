/*
 * Supplies a summary dialog's points as a calculated value, reading them on each evaluation and
 * always reporting success.
 */
using System;

[Serializable]
internal sealed class SummaryDialogCalcer : ValueSourceBase
{
    private SummaryDialog summaryDialog;

    internal SummaryDialogCalcer(CalcerNode owner, CalcerKey context, SummaryDialog dialog)
        : base(owner, context, false, StringDecoder.GetString(994725065))
    {
        summaryDialog = dialog;
    }

    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        bool __result;
        // Points are fetched at evaluation time, so later changes in the dialog show up.
        result = summaryDialog.GetPoints();
        __result = true;
        return __result;
    }
}
