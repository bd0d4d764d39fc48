/*
 * Rebuilds and copies the components of Annotation2 objects, and builds the sorted list views
 * behind the command's buttons. AttachAreaNodes walks an annotation's cells and, for a node tied
 * to a matching column record, adds a component for a point node anchored to that column. It
 * reuses such a point node from Blocks or creates a new one. CreateLeaf clones an annotation under
 * the same parent, swapping in replacement nodes. Both use CopyCalcer to carry attributes over as
 * a reference or as a value. The three list builders wrap PrimaryItems, SecondaryItems and
 * TertiaryItems, two of them with one command each.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dialogs;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    #region 内部処理

    private void AttachAreaNodes(Annotation2 クリーニングするノード, bool 間引くかどうか, double その面積)
    {
        // ToArray takes a snapshot, so the loop covers only the cells present at the start, even
        // though AddComponent is called on this same annotation inside it.
        foreach (var g in クリーニングするノード.Items.ToArray())
        {
            ModelItem z2 = g.GetCalcerValue(Cell3.SourceKey);
            double w2ss = g.GetCalcerValue(Cell3.LiteralKey);

            if (z2 is PointNode z2i)
            {
                // Only cells whose point node has exactly one leading term, an Accessor anchored
                // to a LoadCaseElement, are handled; all others are skipped.
                if (z2i.LeadingTerms.Nodes.ItemCount() == 1)
                {
                    if (z2i.LeadingTerms.Nodes.FirstOrDefault() is Accessor z2ii)
                    {
                        if (z2ii.GetCalcerValue(Accessor.AnchorKey) is LoadCaseElement node)
                        {
                            // Reset for each cell; once set, later matching columns for the same
                            // node add nothing, so at most one component is added per cell.
                            var 見つかった = false;
                            foreach (var n in Columns)
                            {
                                if (n.ValueHolder != null)
                                {
                                    if (n.ValueHolder.GetChild() is NodeLoadRecord w2)
                                    {
                                        if (ReferenceEquals((ModelItem)w2.GetCalcerValue(NodeLoadRecord.NodeKey), node))
                                        {
                                            DynamicResult28 w2sw = w2.GetCalcerValue(NodeLoadRecord.StateKey);
                                            if (!見つかった)
                                            {
                                                // The flag picks which record kind qualifies: true
                                                // accepts only 変更なし, false accepts only 自動でセットされた,
                                                // and any other kind is skipped.
                                                if ((間引くかどうか && w2sw.Kind == RowKind2.変更なし) ||
                                                    (!間引くかどうか && w2sw.Kind == RowKind2.自動でセットされた))
                                                {
                                                    // First looks for an existing point node whose
                                                    // solid-shell leading term is anchored to this
                                                    // column, so the same point node is reused rather
                                                    // than duplicated.
                                                    foreach (var or in Blocks.Where(or => or is PointNode))
                                                    {
                                                        var oh = or as PointNode;

                                                        foreach (var pidxg in oh.LeadingTerms.Nodes.Where(DelegateCache.Instance.IsSolidShell))
                                                        {
                                                            if (ReferenceEquals((LoadCaseElement)pidxg.GetCalcerValue(Accessor.AnchorKey), n))
                                                            {
                                                                if (!見つかった)
                                                                {
                                                                    // The new component's value is the given area times
                                                                    // the cell's literal; for example, area 2.5 and
                                                                    // literal 0.4 give 1.0.
                                                                    var なし = クリーニングするノード.AddComponent(oh, その面積 * w2ss, false, false);

                                                                    CopyCalcer(g, なし, CalcerBase.DefaultKey);
                                                                }
                                                                // The break leaves only the inner loop; the outer
                                                                // loop over Blocks keeps running, but the check
                                                                // above stops a second add.
                                                                見つかった = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    // No existing point node matched, so one named after
                                                    // the column is created, with a single accessor
                                                    // anchored to the column at ratio 1.
                                                    if (!見つかった)
                                                    {
                                                        var ms = new PointNode(
                                                            Blocks, this,
                                                            n.GetName(),
                                                            FlagKind.None,
                                                            default(PointNode),
                                                            System.Array.Empty<ICalcerHost>());
                                                        var akx = new Accessor(
                                                            ms.LeadingTerms.Nodes, this,
                                                            ms.LeadingTerms,
                                                            System.Array.Empty<ICalcerHost>());
                                                        akx.SetCalcerLiteral(Accessor.AnchorKey, false, n);
                                                        akx.SetCalcerLiteral(Accessor.RatioKey, false, 1d);

                                                        var 追加セル = クリーニングするノード.AddComponent(ms, その面積 * w2ss, false, false);
                                                        CopyCalcer(g, 追加セル, CalcerBase.DefaultKey);
                                                        見つかった = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a new annotation under the same parent as the source, named by 到, with d, flag2 and
    /// flag3 passed through. Optionally it appends the leaf's collected nodes to se.
    /// </summary>
    private Annotation2 CreateLeaf(Annotation2 の配線, string 到, List<Annotation2> se, bool d, bool flag2, bool flag3, (ModelItem a, ModelItem b, double r)[] wrs)
    {
        var リーフ = new Annotation2(の配線.GetParent(), this, 到, false, false, false, false, default, d, flag2, flag3);

        // 節点-面積テーブルに格納
        foreach (var node_q in の配線.Items)
        {
            var 追加節点 = new CellCursor();
            追加節点.Node = node_q.GetCalcerValue(Cell3.SourceKey);
            double 面積 = node_q.GetCalcerValue(Cell3.LiteralKey);
            Cell3 lk;
            // FirstOrDefault on the tuple array yields a default tuple with a null a when nothing
            // matches, which the next check uses to choose between the replacement and the
            // original.
            var vx = wrs.Where(追加節点.MatchesReference).FirstOrDefault();
            if (vx.a != null)
                lk = リーフ.AddComponent(vx.b, vx.r, false, false);
            else
                lk = リーフ.AddComponent(追加節点.Node, 面積, false, false);

            CopyCalcer(node_q, lk, CalcerBase.DefaultKey);
        }

        // Annotation-level attributes are copied only after all components have been added.
        CopyCalcer(の配線, リーフ, CalcerBase.DefaultKey);
        CopyCalcer(の配線, リーフ, Annotation2.ValueDescriptor);
        CopyCalcer(の配線, リーフ, CalcerKeys2.BaseLinkKey);
        CopyCalcer(の配線, リーフ, Annotation2.ActiveDescriptor);
        CopyCalcer(の配線, リーフ, Annotation2.ReadOnlyDescriptor);
        CopyCalcer(の配線, リーフ, Annotation2.EnabledDescriptor);
        CopyCalcer(の配線, リーフ, Annotation2.VisibleDescriptor);

        // se is optional; with null no nodes are collected, and a null result from CollectNodes is
        // ignored.
        if (se != null)
        {
            var そら = CollectNodes(リーフ, d);
            if (そら != null)
            {
                se.AddRange(そら);
            }
        }

        return リーフ;
    }

    /// <summary>
    /// 属性の参照があれば関連付け、なければその値をチェック対象へ設定する
    /// </summary>
    private void CopyCalcer(CalcerKeys2 元, CalcerKeys2 チェック対象, CalcerKey 属性)
    {
        var 参照 = 元.GetCalcerRef(属性);
        if (参照 is { } 参照あり)
        {
            // Writing the reference links the target to the same source rather than freezing the
            // current value.
            参照あり.WriteTo(チェック対象, 属性);
        }
        else
        {
            var getTrye = 元.GetCalcerValue(属性);

            // A null value is not written, so the target keeps whatever it already had for this
            // attribute.
            if (getTrye != null)
            {
                チェック対象.xAnfB4frtUTJDh(属性, false, getTrye);
            }
        }
    }

    #endregion 内部処理

    #region ボタンからの処理

    /// <summary>
    /// Gets or creates the sorted list over PrimaryItems; its single command calls AddPrimaryItem.
    /// </summary>
    public SortedObservableList<DynamicResult30> CreatePrimaryList()
    {
        return SortedObservableList<DynamicResult30>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994733487)), StringDecoder.GetString(994733120), StringDecoder.GetString(994733120), StringDecoder.GetString(994818859), default), PrimaryItems, true, CaseTextSource, false, false, default, new ItemCommand[] {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994733165)), StringDecoder.GetString(994733057), string.Empty, string.Empty, default), AddPrimaryItem, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    /// <summary>
    /// The argument b is not used. The new item is only constructed, with PrimaryItems as its first
    /// argument and a name from CreateUniqueName; the owner view is then activated and refreshed.
    /// </summary>
    private void AddPrimaryItem(System.Collections.IEnumerable b)
    {
        new DynamicResult30(PrimaryItems, this, CreateUniqueName(PrimaryItems, StringDecoder.GetString(994733103), 1, false, true, string.Empty), System.Array.Empty<ICalcerHost>());

        GetOwnerView().Activate(StringDecoder.GetString(994733091));
        GetOwnerView().Refresh();
    }

    #endregion ボタンからの処理

    #region 器具

    public SortedObservableList<SecondaryModel> CreateSecondaryList()
    {
        // Unlike the other two lists, this one is given no commands.
        return SortedObservableList<SecondaryModel>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994733257)), StringDecoder.GetString(994733282), StringDecoder.GetString(994733282), StringDecoder.GetString(994818859), default), SecondaryItems, true, CaseTextSource, false, false, default, null, null, null, null, false);
    }

    #endregion 器具

    #region 円度
    public SortedObservableList<CaseRule> CreateTertiaryList()
    {
        // The single command on this list calls Check_PMM.
        return SortedObservableList<CaseRule>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994733199)), StringDecoder.GetString(994785984), StringDecoder.GetString(994785984), StringDecoder.GetString(994818859), default), TertiaryItems, true, CaseTextSource, false, false, default, new ItemCommand[] {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994733216)), StringDecoder.GetString(994733909), string.Empty, string.Empty, default), Check_PMM, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    #endregion 円度
}
