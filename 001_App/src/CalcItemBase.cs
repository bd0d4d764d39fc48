/*
 * Base for calculation list items that record a section text and their own position in the owning
 * list, expose a label editor, and sort siblings by that position. Subclasses add their editors by
 * overriding Populate and calling the base first, and do model work in CreateInEtabs, which is
 * empty here.
 */
using PrilaFens;
using static PrilaFens.WinMain;
using CalcerContracts;
using CSiAPIv1;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

[Serializable]
internal class CalcItemBase : CalcerBase, IRankable
{
    /// <summary>
    /// The index is the owner's ItemCount minus one at construction; for example, if ItemCount
    /// returns 3 the item gets index 2, and GetRank later returns that value for sorting.
    /// </summary>
    internal CalcItemBase(CalcerList<CalcItemBase> gS_Project, AnnotationToolCommand command, string Section, params ICalcerHost[] vs) : base(gS_Project, command, vs)
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, Section);
        SetCalcerLiteral(CalcerKeys2.IndexKey, false, gS_Project.ItemCount() - 1);
    }
    protected override void Populate(Dictionary<object, IPropertyItem> tmpPropCopies)
    {
        base.Populate(tmpPropCopies);
        AddPropier(CreateLabelItem());
    }
    internal virtual void CreateInEtabs(cSapModel SapModel, PausableWorker worker, int index)
    { }
    internal AlignmentProperty CreateLabelItem()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.None, false, false, false, false, false, NumericalParameter(), CaseTextSource, ButtonStyle.Default, null, false, null, false, HorizontalAlignment.Left);
    }

    int IRankable.GetRank()
    {
        return ComputeSortKey();
    }

    public int ComputeSortKey()
    {
        return GetCalcerValue(CalcerKeys2.IndexKey);
    }

    List<IRankable> IRankable.GetSortedItems()
    {
        return GetSortedItems();
    }

    public List<IRankable> GetSortedItems()
    {
        // Sorting by the index from ComputeSortKey gives siblings in index order; the cast assumes
        // the owner is the CalcerList of CalcItemBase it was made in.
        return (GetOwnerNode() as CalcerList<CalcItemBase>).Cast<IRankable>().OrderBy(n => n.GetRank()).ToList();
    }

    /// <summary>
    /// Splits on single spaces, skips any token that does not parse as a double (including empty
    /// tokens from repeated spaces), and scales then rounds each remaining value; for example, "1.5
    /// x 2" with morb 10 and decimals 0 gives [15, 20].
    /// </summary>
    protected double[] ParseScaledValues(string str, double morb, int decimals)
    {
        var parts = str.Split(' ');
        var r = new List<double>();
        foreach (var part in parts)
        {
            if (double.TryParse(part, out var part_double))
                r.Add(Math.Round(part_double* morb, decimals));
        }

        return r.ToArray();
    }

    internal virtual void ApplyFlags(ref bool first, ref bool second, ref bool third)
    { }

}
