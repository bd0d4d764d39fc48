/*
 * Serializable binder that passes its arguments to BinderBase, with the fifth base argument always
 * false.
 */
using System;

[Serializable]
internal sealed class GenericMethodInstance : BinderBase
{
    internal GenericMethodInstance(BinderScope b, AnnotationToolCommand e, bool i, bool m0, CalcerDescriptor p, params CalcerInterop.ICalcerHost[] r)
        : base(b, e, i, m0, false, p, r)
    {
    }

    internal override BaseNode Rebind(BinderScope b, AnnotationToolCommand e)
    {
        // Each rebind creates a new node that refers back to this instance.
        return new GenericMethodNode(b, e, this);
    }
}
