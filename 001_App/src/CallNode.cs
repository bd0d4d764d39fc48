using System;
using Dialogs;

/// <summary>
/// An item of a combination's body (the binder NodeFactory fills): a load case and the factor it
/// is taken with. CompositeMember copies both when it is duplicated; the load passes of
/// RegionBuilder2, HatchFill and DynamicValue spread a member's load over the items' load cases,
/// each share scaled by its factor.
/// </summary>
[Serializable]
internal sealed class CallNode : BaseNode
{
    internal static readonly CalcerKey LoadCaseKey = CalcerKey.Framework(typeof(CallNode), "LoadCase", typeof(LoadCaseElement));

    internal static readonly CalcerKey FactorKey = CalcerKey.Framework(typeof(CallNode), "Factor", typeof(double));

    internal CallNode(CalcerNode owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts) : base(owner, command, binder, hosts)
    {
        // A new item names no load case yet and takes its load case whole.
        SetCalcerLiteral(LoadCaseKey, false, null);
        SetCalcerLiteral(FactorKey, false, 1.0);
    }
}
