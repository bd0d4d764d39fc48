using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>A named group of elements made as a copy of another group; it adds footer rows to its report.</summary>
[Serializable]
internal abstract class ElementGroupCalcer : CalcerBase
{
    internal ElementGroupCalcer(CalcerNode owner, AnnotationToolCommand command, string name, CalcerBase source, params ICalcerHost[] hosts) : base(owner, command, name, source, hosts)
    {
    }

    /// <summary>The group's name, as ColumnSummary/NamedItem4 give theirs.</summary>
    internal string ToText()
    {
        return GetName();
    }

    /// <summary>The base has no footer items of its own (Contour adds its rows after them).</summary>
    internal virtual IEnumerable<PropertyBag> GetFooterItems(ICalcerHost host)
    {
        return new PropertyBag[0];
    }
}
