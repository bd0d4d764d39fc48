using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// A sheet item holding a list of value holders (ValueHolder2): the resolvers pick from Items the one
/// with the lowest count (FirstByKeyResolver, FirstSheetRegionsEvaluator); its child pages skip it
/// (ValueHolder2) and NamedItem3 gives it no detail cells.
/// </summary>
[Serializable]
internal sealed class SpecialMarker : NamedItem3
{
    internal readonly CalcerList<ValueHolder2> Items;

    internal SpecialMarker(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command, null, name, false)
    {
        Items = new CalcerList<ValueHolder2>(this, true, GetContext());
    }

    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        if (Items == null)
        {
            return new ICalcerHost[0];
        }
        return Items;
    }

    internal override void RefreshValues() { }
}
