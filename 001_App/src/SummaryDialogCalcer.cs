using System;

[Serializable]
internal sealed class SummaryDialogCalcer : dje_z9WQ357XG2DBKSEDY57CRMZ6DFZ28BSWZ6MK4LUZENHNFB6A_ejd
{
    private SummaryDialog summaryDialog;

    internal SummaryDialogCalcer(dje_zNNQJ2RN52T922H73CVB7PX882ZTD43SCAQ_ejd owner, dje_z3ZLL8GK4MLEY46HXYU8XPFPJ4EZUS8Z8XHBYFA5B_ejd context, SummaryDialog dialog)
        : base(owner, context, false, StringDecoder.GetString(994725065))
    {
        summaryDialog = dialog;
    }

    /// <summary>
    /// Always succeeds and ignores host; the result is whatever aofo returns on the bound dialog at
    /// call time.
    /// </summary>
    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        bool __result;
        result = summaryDialog.GetPoints();
        __result = true;
        return __result;
    }
}
