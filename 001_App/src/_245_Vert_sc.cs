/*
 * Binder whose created items are SummaryCalcer nodes linked back to this binder and given no
 * hosts.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class _245_Vert_sc : BinderBase
{
    internal _245_Vert_sc(CalcerNode b, AnnotationToolCommand e, bool i, bool m, CalcerDescriptor p, params ICalcerHost[] r) : base(b, e, i, m, true, p, r) { }

    internal override BaseNode CreateItem(CalcerNode b, AnnotationToolCommand e)
    {
        return new SummaryCalcer(b, e, this, Array.Empty<ICalcerHost>());
    }
}
