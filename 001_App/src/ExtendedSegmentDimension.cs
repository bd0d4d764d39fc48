/*
 * A command descriptor subclass that passes its context, command, name, layer and hosts to the
 * base constructor and keeps the base population of property entries unchanged.
 */
using System;
using System.Collections.Generic;

[Serializable] internal class ExtendedSegmentDimension : CommandDescriptor {
    internal ExtendedSegmentDimension(CommandContext context, AnnotationToolCommand command, string name, DimensionLayer layer, bool enabled, params CalcerInterop.ICalcerHost[] hosts) : base(context, command, name, layer, hosts) {
    }
    protected override void Populate(System.Collections.Generic.Dictionary<object, CalcerInterop.IPropertyItem> entries) {
        base.Populate(entries);
    }
}
