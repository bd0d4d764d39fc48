using System;
using System.Linq;
using Dialogs;

/// <summary>
/// The hand-entered modifier of a load case that is read from another load case (the node): the
/// case it is taken from, how its rows are set (the state, a RowKind2) and the factor entered.
/// A load case keeps it as the single child of its value holder (LoadCaseElement.ValueHolder).
/// </summary>
[Serializable]
internal sealed class NodeLoadRecord : CalcerBase
{
    internal static readonly CalcerKey NodeKey = Key("Node", typeof(LoadCaseElement));
    internal static readonly CalcerKey StateKey = Key("State", typeof(DynamicResult28));
    internal static readonly CalcerKey AmountKey = Key("Amount", typeof(double));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(NodeLoadRecord), name, valueType);
    }

    internal NodeLoadRecord(CalcerNode owner, AnnotationToolCommand command, LoadCaseElement node, RowKind2 kind, double amount, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(NodeKey, false, node);
        SetCalcerLiteral(StateKey, false, new DynamicResult28(kind));
        SetCalcerLiteral(AmountKey, false, amount);
    }

    internal LoadCaseElement GetNode()
    {
        return GetValue(NodeKey) as LoadCaseElement;
    }

    internal RowKind2 GetKind()
    {
        return GetValue(StateKey) is DynamicResult28 state ? state.Kind : default(RowKind2);
    }

    internal double GetAmount()
    {
        return GetValue(AmountKey) is double amount ? amount : 0d;
    }

    /// <summary>
    /// Run on every pass of the owning case (LoadCaseElement.ApplyState): a node that is no longer a
    /// load case of the model with a dynamic kind is replaced by the first one that is, the same
    /// default the owning case gives a new record; then the values are read again.
    /// </summary>
    internal void Reset()
    {
        AnnotationToolCommand command = GetOwnerCommand();
        LoadCaseElement node = GetNode();
        if (command != null && (node == null || !command.Columns.Contains(node) || !IsDynamic(node)))
        {
            SetCalcerLiteral(NodeKey, false, command.Columns.Where(IsDynamic).FirstOrDefault());
        }
        Invalidate();
    }

    private static bool IsDynamic(LoadCaseElement column)
    {
        return CalcItemHandle.GetDynamicKinds().Contains(new CalcItemHandle(column.GetActionKind()));
    }
}
