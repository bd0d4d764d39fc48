using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// A calculated item of an ordered list (the calculations a model lists and CalculationItemView
/// edits, deletes and moves). Its place in the list is its order literal: the list gives its
/// entries sorted by it, and moving an entry renumbers the entries from zero.
/// </summary>
[Serializable]
internal class CalculationItem : CalcerBase, CalcerContracts.D.B.DB.Indicator
{
    /// <summary>The place of the item in its list (CalcLiterals.Order is the one other items carry).</summary>
    internal static readonly CalcerKey OrderLiteral = CalcerKey.Framework(typeof(CalculationItem), "Order", typeof(int));

    internal CalculationItem(CalcerNode owner, AnnotationToolCommand command, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        // A new item goes after the ones its list holds already.
        SetCalcerLiteral(OrderLiteral, false, Math.Max(0, GetSiblings().Count - 1));
    }

    /// <summary>The document (model history) the item is recorded in.</summary>
    internal CalcerContext GetDocument()
    {
        return GetContext();
    }

    /// <summary>Takes the item out of its list (CalcerNode.Delete), a step of the document's history.</summary>
    internal new void Delete()
    {
        base.Delete();
    }

    /// <summary>
    /// The items of the list holding this one (a plain owner holds none: the item alone), sorted by
    /// their order literal; items without one keep their place after those that have it.
    /// </summary>
    public IList GetSiblings()
    {
        List<object> items = (GetOwnerNode() as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
        if (!items.Contains(this))
        {
            items.Add(this);
        }
        return items.Select((item, position) => (item, position))
            .OrderBy(entry => OrderOf(entry.item, entry.position))
            .ThenBy(entry => entry.position)
            .Select(entry => entry.item)
            .ToList();
    }

    public int GetIndex()
    {
        return GetSiblings().IndexOf(this);
    }

    private static int OrderOf(object item, int position)
    {
        if (item is CalcerKeys2 keys)
        {
            if (keys.HasCalcerLiteral(OrderLiteral))
            {
                return (int)keys.GetCalcerValue(OrderLiteral);
            }
            if (keys.HasCalcerLiteral(CalcLiterals.Order))
            {
                return (int)keys.GetCalcerValue(CalcLiterals.Order);
            }
        }
        return int.MaxValue;
    }
}
