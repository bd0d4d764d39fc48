using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// The base of the reinforcement items of a section (longitudinal bar rows ...): a named item
/// whose arc (ArcKey) is calculated from it, and whose children are the details it holds.
/// </summary>
[Serializable]
internal abstract class RebarElementBase : CalcerBase
{
    internal static readonly CalcerKey ArcKey = CalcerKey.Framework(typeof(RebarElementBase), "Arc", typeof(object));

    internal RebarElementBase(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
    }

    /// <summary>The details the item holds.</summary>
    internal virtual IEnumerable<object> GetChildren()
    {
        return new object[0];
    }
}
