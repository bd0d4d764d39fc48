using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// The base of the level items the model's processors hold (LongitudinalRebarItem, made by the
/// add-level tool into the processors): a group calcer named at creation, whose arc (ArcKey) is
/// calculated from it, and whose children are the placements (details) it holds.
/// </summary>
[Serializable]
internal abstract class RebarElementBase : GroupCalcerBase
{
    internal static readonly CalcerKey ArcKey = CalcerKey.Framework(typeof(RebarElementBase), "Arc", typeof(object));

    internal RebarElementBase(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command, name)
    {
    }

    /// <summary>The details the item holds.</summary>
    internal virtual IEnumerable<object> GetChildren()
    {
        return new object[0];
    }

    /// <summary>The placements the group lays out are its details.</summary>
    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        return GetChildren().OfType<ICalcerHost>();
    }
}
