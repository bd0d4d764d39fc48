/*
 * Binder variant that hands its options to the base with one flag fixed to false, and creates
 * Axis2 nodes bound to itself.
 */
using System;

[Serializable]
internal sealed class BoundInvokeSite : BinderBase
{
    internal BoundInvokeSite(SiteContext context, AnnotationToolCommand command, bool firstOption, bool secondOption,
        CalcerDescriptor descriptor, params Dialogs.ICalcerHost[] hosts)
        : base(context, command, firstOption, secondOption, false, descriptor, hosts)
    {
    }

    internal override BaseNode CreateItem(SiteContext context, AnnotationToolCommand command)
    {
        // Each node gets an empty host array, not the hosts given to the constructor.
        return new Axis2(context, command, this, Array.Empty<Dialogs.ICalcerHost>());
    }
}
