using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// An auto-select section of the model: a section whose design picks from a list of other sections
/// (ArgumentPairReader copies ETABS' auto-select list onto it). Like SpecialMarker it has no detail
/// cells (NamedItem3) and is no child page (ValueHolder2).
/// </summary>
[Serializable]
internal sealed class ItemKeys : NamedItem3
{
    /// <summary>The sections the design may choose from (NamedItem3[]).</summary>
    internal static readonly CalcerKey AutoSelectSections = CalcerKey.Framework(typeof(ItemKeys), "AutoSelectSections", typeof(NamedItem3[]));

    /// <summary>The same list, as the table reader (EtabsTableReader) and the region matcher (RegionMatchEvaluator) read it.</summary>
    internal static readonly CalcerKey Items = AutoSelectSections;
    internal static readonly CalcerKey ItemList = AutoSelectSections;

    internal ItemKeys(CalcerNode owner, AnnotationToolCommand command, string name, Dimension material) : base(owner, command, material, name, false)
    {
        SetCalcerLiteral(AutoSelectSections, false, new NamedItem3[0]);
    }

    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        return new ICalcerHost[0];
    }

    internal override void RefreshValues() { }
}
