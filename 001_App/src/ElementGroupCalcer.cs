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

    internal abstract IEnumerable<PropertyBag> GetFooterItems(ICalcerHost host);
}
