/*
 * Serializable binder node that passes its settings to the base class and builds Accessor items
 * tied to itself.
 */
using Dialogs;

[System.Serializable]
internal sealed class VariadicCallNode : BinderBase
{
    /// <summary>
    /// The base class's fifth argument is always false; all other values pass through unchanged.
    /// </summary>
    internal VariadicCallNode(
            NodeContext context, AnnotationToolCommand command,
            bool isInitial, bool isMarked, CalcerDescriptor descriptor, params ICalcerHost[] hosts)
        : base(context, command, isInitial, isMarked, false, descriptor, hosts)
    {
    }

    internal override BaseNode CreateItem(
        NodeContext context, AnnotationToolCommand command)
        => new Accessor(context, command, this);
}
