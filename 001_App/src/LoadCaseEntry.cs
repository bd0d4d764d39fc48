using System;
using System.Collections.Generic;

using Dialogs;

/// <summary>
/// One line of a mass source (DynamicResult30): a load case and the factor its loads count with
/// in the seismic mass. Made with the source's entry list as owner, it joins that list.
/// </summary>
[Serializable]
internal sealed class LoadCaseEntry : CalcerBase
{
    internal static readonly CalcerKey LoadCaseKey = CalcerKey.Framework(typeof(LoadCaseEntry), "LoadCase", typeof(LoadCaseElement));

    internal static readonly CalcerKey FactorKey = CalcerKey.Framework(typeof(LoadCaseEntry), "Factor", typeof(double));

    private readonly DynamicResult30 source;

    internal LoadCaseEntry(CalcerNode owner, AnnotationToolCommand command, DynamicResult30 source, LoadCaseElement loadCase, double factor, params Dialogs.ICalcerHost[] hosts)
        : base(owner, command, hosts)
    {
        this.source = source;
        SetCalcerLiteral(LoadCaseKey, false, loadCase);
        SetCalcerLiteral(FactorKey, false, factor);
    }

    internal DynamicResult30 GetSource()
    {
        return source;
    }

    internal LoadCaseElement GetLoadCase()
    {
        return GetValue(LoadCaseKey) as LoadCaseElement;
    }

    internal double GetFactor()
    {
        return GetValue(FactorKey) is double factor ? factor : 0.0;
    }

    /// <summary>Whether the entry can be checked: it still names a load case.</summary>
    internal bool CanBeVerified()
    {
        return GetLoadCase() != null;
    }
}
