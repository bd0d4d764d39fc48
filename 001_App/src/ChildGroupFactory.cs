/*
 * A binder that hands its settings to BinderBase with the fifth flag fixed to false, and builds
 * ChildGroupNode items that reference this binder and get no hosts.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class ChildGroupFactory : BinderBase
{
    internal ChildGroupFactory(ModelDocument document, AnnotationToolCommand command, bool isVisible, bool isExpanded, CalcerDescriptor descriptor, params ICalcerHost[] hosts)
        : base(document, command, isVisible, isExpanded, false, descriptor, hosts)
    {
    }

    internal override BaseNode CreateItem(ModelDocument document, AnnotationToolCommand command)
    {
        return new ChildGroupNode(document, command, this, Array.Empty<ICalcerHost>());
    }
}
