using System;
using Dialogs;

/// <summary>
/// One line of a load-factor set (SecondaryModel): a load case and its factor. Made with the set's
/// Children as owner, it joins that list.
/// </summary>
[Serializable]
internal sealed class FactorEntry : CalcerBase
{
    internal static readonly CalcerKey TargetKey = CalcerKey.Framework(typeof(FactorEntry), "Target", typeof(LoadCaseElement));

    internal static readonly CalcerKey FactorKey = CalcerKey.Framework(typeof(FactorEntry), "Factor", typeof(double));

    internal FactorEntry(CalcerNode owner, AnnotationToolCommand command, SecondaryModel model, LoadCaseElement target, double factor, params ICalcerHost[] hosts)
        : base(owner, command, hosts)
    {
        SetCalcerLiteral(TargetKey, false, target);
        SetCalcerLiteral(FactorKey, false, factor);
    }
}
