/*
 * Binder whose CreateItem returns a new CallNode on each call, passing itself to the node; its
 * constructor hands every argument to BinderBase, with a fixed false inserted before the
 * descriptor.
 */
using System;

[Serializable]
internal sealed class NodeFactory : BinderBase
{
    internal NodeFactory(NodeContext context, AnnotationToolCommand command, bool firstOption, bool secondOption, CalcerDescriptor descriptor, params CalcerInterop.ICalcerHost[] hosts) : base(context, command, firstOption, secondOption, false, descriptor, hosts)
    {
    }

    internal override BaseNode CreateItem(NodeContext context, AnnotationToolCommand command)
    {
        // The node gets an empty host array, not the hosts given to this factory's constructor.
        return new CallNode(context, command, this, System.Array.Empty<CalcerInterop.ICalcerHost>());
    }
}
