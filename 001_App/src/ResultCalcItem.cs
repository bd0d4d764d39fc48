/*
 * An item in an owner collection that records its name and its position in the owner as calculator
 * values when it is created. That stored position is its rank, and sibling items are sorted by it.
 * Subclasses can override the model-writing and flag hooks and use a helper that turns a
 * space-separated number list into scaled, rounded doubles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Numerics;
using ArrayList = System.Collections.ArrayList;
using MathNet.Symbolics;
using Microsoft.CSharp.RuntimeBinder;
using CalcerContracts;
using Dialogs;

[Serializable]
internal class ResultCalcItem : CalcerBase, IRankable
{
    internal ResultCalcItem(dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<ResultCalcItem> owner, AnnotationToolCommand e, string nom, params ICalcerHost[] hosts)
        : base(owner, e, hosts)
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, nom);
        // The index is owner.Count - 1 at construction time: an owner holding 3 items gives index
        // 2.
        SetCalcerLiteral(CalcerKeys2.IndexKey, false, owner.Count - 1);
    }
    protected override void PopulateParameters(Dictionary<object, IPropertyItem> dv)
    {
        base.PopulateParameters(dv);
        // The base parameters are added first, then the header column built from this item's name.
        AddPropertyItem(CreateColumnDefinition());
    }
    internal virtual void WriteToModel(CSiAPIv1.cSapModel dv, PausableWorker worker, int grateno) { }

    /// <summary>
    /// 表头集合
    /// </summary>
    /// <returns></returns>
    internal AlignmentProperty CreateColumnDefinition() => AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, default(ColumnMode), false, false, false, false, false, GetPropertyContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);


    /// <summary>
    /// 数据集合计数
    /// </summary>
    /// <returns></returns>
    int IRankable.GetRank() { return ComputeRank(); }
    public int ComputeRank()
    {
        // Rank is just the index stored by the constructor.
        return GetValue(CalcerKeys2.IndexKey);
    }
    List<IRankable> IRankable.GetSortedItems() { return GetSortedItems(); }
    public List<IRankable> GetSortedItems()
    {
        // The parent must be the owner collection type; its items are ordered by ascending rank.
        return ((GetParent() as dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<ResultCalcItem>).apes.Cast<IRankable>()).OrderBy(b => b.GetRank()).ToList();
    }
    protected double[] ParseScaledValues(string lastSelectedNodeTag, double m_uc2d, int digits_vec)
    {
        string[] coordinatesStr = lastSelectedNodeTag.Split(' ');
        List<double> _coordinates = new List<double>();
        //foreach循环判断是否可以转换成double类型
        foreach (var item in coordinatesStr)
        {
            double coordinate;
            // Tokens that fail to parse, including empty ones from repeated spaces, are skipped.
            // For example, "1.5 x 2" with scale 10 and 1 digit gives [15, 20].
            if (double.TryParse(item, out coordinate))//coordinatesStr数据转换成double类型成功则划入_coordinates空间
            {
                _coordinates.Add((Math.Round(coordinate * m_uc2d, digits_vec)));
            }
        }
        return _coordinates.ToArray();
    }
    internal virtual void ValidateFlags(ref bool throwTo, ref bool handles) { }
}
