using System;
using Dialogs;

/// <summary>
/// An amount in a unit: the entries of the command's unit sources (UnitSource, AltUnitSource) and of a
/// result's Entries, which BuildingSummarySection writes as "amount unit".
/// </summary>
[Serializable]
internal sealed class UnitItem : CalcerBase
{
    internal static readonly CalcerKey AmountKey = CalcerKey.Framework(typeof(UnitItem), "Amount", typeof(double));
    internal static readonly CalcerKey UnitKey = CalcerKey.Framework(typeof(UnitItem), "Unit", typeof(BaseUnit));

    internal UnitItem(CalcerNode owner, AnnotationToolCommand command, double amount, BaseUnit unit, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(AmountKey, false, amount);
        SetCalcerLiteral(UnitKey, false, unit);
    }

    public override string ToString() => GetValue(AmountKey) + " " + (GetValue(UnitKey) as BaseUnit)?.GetDisplayName();
}
