/*
 * A serializable calcer bound to a column drawing owner; it registers its hosts and literal when
 * built, and returns zero bounds unless a subclass overrides them.
 */
using devDept.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

[Serializable]
internal class ValueCalcer : CalcerBase
{
    protected ColumnDrawingBase Owner;
    /// <summary>
    /// The host from command.GetKey06() goes first; Union then appends the caller's hosts and drops
    /// any that repeat it or each other.
    /// </summary>
    internal ValueCalcer(CalcerNode holder, AnnotationToolCommand command, string literal, ColumnDrawingBase owner, params ICalcerHost[] hosts) : base(holder, command, new ICalcerHost[1] { command.GetKey06() }.Union(hosts).ToArray())
    {
        Owner = owner;
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, literal);
    }
    internal ColumnDrawingBase GetOwner()
    {
        return Owner;
    }
    protected override void FillValues(Dictionary<object, PropertyEntry> values)
    {
        base.FillValues(values);
    }
    /// <summary>
    /// This base version ignores both arguments and returns (0, 0).
    /// </summary>
    internal virtual (double, double) ComputeBounds(FrameAnalysis analysis, ICalcerHost host)
    {
        return (0, 0);
    }
    internal virtual (double, double) GetDefaultBounds()
    {
        return (0, 0);
    }
}
