/*
 * A serializable BinderBase node that passes its constructor arguments to the base, always
 * inserting false as the fifth.
 */
using System;

[Serializable]
internal sealed class FrameNode : BinderBase
{
    internal FrameNode(CalcerNode context,
        AnnotationToolCommand command, bool primary, bool marked,
        CalcerDescriptor descriptor, params Dialogs.ICalcerHost[] hosts)
        : base(context, command, primary, marked, false, descriptor, hosts)
    { }
    /// <summary>
    /// Each item created here is a ChildFrame that is given this node along with the context and
    /// command.
    /// </summary>
    internal override BaseNode CreateItem(
        CalcerNode context, AnnotationToolCommand command)
    { return new ChildFrame(context, command, this); }
}
