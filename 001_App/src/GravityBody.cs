/*
 * Binder whose item factory builds a CursorKeys node from the first registered body, the command's
 * first valve and the fixed values 9.81 and 0, with no hosts.
 */
using System;
using System.Linq;
using Dialogs;

[Serializable]
internal sealed class GravityBody : BinderBase
{
    internal GravityBody(ModelContext context, AnnotationToolCommand command, bool isEnabled, bool isVisible, CalcerDescriptor descriptor, params ICalcerHost[] hosts)
        : base(context, command, isEnabled, isVisible, false, descriptor, hosts)
    {
    }

    internal override BaseNode CreateItem(ModelContext context, AnnotationToolCommand command)
    {
        // FirstOrDefault passes null when the registry or the command's valves are empty.
        return new CursorKeys(context, command, this, System.Linq.Enumerable.FirstOrDefault<BodyRegistry>(BodyRegistry.GetItems()), System.Linq.Enumerable.FirstOrDefault<IPathSegment>(command.valves), 9.81, 0d, System.Array.Empty<ICalcerHost>());
    }
}
