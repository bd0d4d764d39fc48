using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// A layer of a drawing or sheet (sections, shapes, model exports ...): a named calculated object
/// that offers groups of commands. Its subclasses name the command-group hook differently; each
/// base hook hands on to the next, so whichever one a subclass overrides is what GetCommandGroups
/// returns.
/// </summary>
[Serializable]
internal abstract class DimensionLayer : CalcerBase
{
    internal static readonly CalcerKey Default = CalcerKey.Framework(typeof(DimensionLayer), "Default", typeof(object));
    internal static readonly CalcerKey FirstLayer = CalcerKey.Framework(typeof(DimensionLayer), "FirstLayer", typeof(object));
    internal static readonly CalcerKey LayerKey = CalcerKey.Framework(typeof(DimensionLayer), "Layer", typeof(object));
    internal static readonly CalcerKey ModelSpec = CalcerKey.Framework(typeof(DimensionLayer), "ModelSpec", typeof(object));
    internal static readonly CalcerKey SectionKey = CalcerKey.Framework(typeof(DimensionLayer), "Section", typeof(object));
    internal static readonly CalcerKey Shape = CalcerKey.Framework(typeof(DimensionLayer), "Shape", typeof(object));
    internal static readonly CalcerKey ShapeKey = CalcerKey.Framework(typeof(DimensionLayer), "ShapeValue", typeof(object));
    internal static readonly CalcerKey ShapeSpec = CalcerKey.Framework(typeof(DimensionLayer), "ShapeSpec", typeof(object));

    internal DimensionLayer(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
    }

    internal virtual IEnumerable<IEnumerable<CommandDescriptor>> GetCommandGroups()
    {
        return GetCommandLists();
    }

    internal virtual IEnumerable<IEnumerable<CommandDescriptor>> GetCommandLists()
    {
        return GetSectionLists();
    }

    internal virtual IEnumerable<IEnumerable<CommandDescriptor>> GetSectionLists()
    {
        return BuildSectionLists();
    }

    internal virtual IEnumerable<IEnumerable<CommandDescriptor>> BuildSectionLists()
    {
        return Enumerable.Empty<IEnumerable<CommandDescriptor>>();
    }
}
