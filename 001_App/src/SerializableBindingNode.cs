/*
 * A serializable binder node that forwards its arguments to BinderBase and produces BoundChildNode
 * items linked back to itself.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class SerializableBindingNode : BinderBase
{
    /// <summary>
    /// Inserts a fixed false as the base constructor's fifth argument, so callers cannot set it.
    /// </summary>
    internal SerializableBindingNode(NodeContext context, AnnotationToolCommand command, bool firstFlag, bool secondFlag, CalcerDescriptor descriptor, params ICalcerHost[] hosts)
        : base(context, command, firstFlag, secondFlag, false, descriptor, hosts)
    {
    }
    internal override BaseNode CreateItem(NodeContext context, AnnotationToolCommand command)
    {
        // Each child gets this node plus an empty host array; the constructor's hosts are not
        // passed on.
        return new BoundChildNode(context, command, this, Array.Empty<ICalcerHost>());
    }
}
