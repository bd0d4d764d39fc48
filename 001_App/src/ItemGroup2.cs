/*
 * Holds a nested group of calculation items and passes each operation on to its children. Its
 * child collection drives a sorted tree view, whose seven commands add new child items or groups
 * or delete the selected ones. Every add or delete records one change on the document and then
 * commits it. Flag passes go to children in collection order, while model passes go in ascending
 * sort-key order, one indent level deeper per nesting.
 */
using Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class ItemGroup2 : CalcItemBase
{
    /// <summary>
    /// Child items of this group. The tree view, the commands, ApplyFlags and ApplyToModel all read
    /// or change this collection.
    /// </summary>
    internal ItemCollection<CalcItemBase> Items;

    internal ItemGroup2(ItemCollection<CalcItemBase> list, AnnotationToolCommand exp, string exp_code_name, string exp_name, params ICalcerHost[] p)
    : base(list, exp, exp_code_name, p)
    {
        // Each group gets its own child collection, built with this group as owner and the
        // document returned by GetDocument().
        Items = new ItemCollection<CalcItemBase>(this, true, GetDocument());
    }

    protected override void Populate(Dictionary<object, PropertyInfoEntry> a)
    {
        base.Populate(a);
        // The base properties are populated first, then the child tree is added as one more entry.
        AddItem(CreateTree());
    }

    public SortedObservableList<CalcItemBase> CreateTree()
    {
        // The tree shows Items ordered by each child's ComputeSortKey, in tree mode, with the
        // command set from CreateCommands.
        return SortedObservableList<CalcItemBase>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994725059)), StringDecoder.GetString(994773008), StringDecoder.GetString(994773008), StringDecoder.GetString(995076270)), Items, true, CaseTextSource, false, false, ViewMode.Tree, CreateCommands(), null, (CalcItemBase d) => d.ComputeSortKey(), null, false);
    }

    internal override void ApplyFlags(ref bool A_0, ref bool A_1, ref bool A_2)
    {
        // The three flags pass by reference through every child in turn, so each child sees the
        // values left by the one before it. If the first child sets A_0 to true, every later child
        // receives true.
        foreach (CalcItemBase item in Items)
        {
            item.ApplyFlags(ref A_0, ref A_1, ref A_2);
        }
    }

    internal override void ApplyToModel(CSiAPIv1.cSapModel A_0, PausableWorker A_1, int A_2)
    {
        // With no model, nothing is applied and no messages are reported.
        if (A_0 == null)
        {
            return;
        }

        // Children run in ascending sort-key order, not collection order: keys 3, 1, 2 run as 1,
        // 2, 3. OrderBy is stable, so children with equal keys keep their collection order.
        foreach (CalcItemBase item in System.Linq.Enumerable.OrderBy<CalcItemBase, int>((IEnumerable<CalcItemBase>)Items, (CalcItemBase d) => d.ComputeSortKey()))
        {
            // A message is reported at level A_2 before and after each child. If either call
            // returns false, the loop stops and the remaining children are skipped, although a
            // child whose closing call failed has already been applied.
            if (!A_1.ReportIndentedMessage(StringDecoder.GetString(994732352) + item.GetDisplayName(), A_2, true))
            {
                break;
            }

            // Children get A_2 + 1, so each nested group reports one level deeper than its parent.
            item.ApplyToModel(A_0, A_1, A_2 + 1);
            if (!A_1.ReportIndentedMessage(StringDecoder.GetString(994732387) + item.GetDisplayName(), A_2, true))
            {
                break;
            }
        }
    }

    private ItemCommand[] CreateCommands()
    {
        // Each command pairs a descriptor with a handler that receives the current selection. Only
        // the last two pass a non-empty final argument, and both pass the same string.
        return new ItemCommand[7]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995076273)), StringDecoder.GetString(994648003), string.Empty, string.Empty), DeleteItems, StringDecoder.GetString(994835995), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995076970)), StringDecoder.GetString(995076895), string.Empty, string.Empty), AddGroup, StringDecoder.GetString(994731736), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995076922)), StringDecoder.GetString(995077103), string.Empty, string.Empty), (IEnumerable f) =>
            {
                // The new item is built with Items as its container and a unique name made from a
                // base text starting at index 1. The change is then recorded and committed.
                if (new SelectedObjectItem(Items, GetModel(), AnnotationToolCommand.GetUniqueName(Items, StringDecoder.GetString(995077620), 1, false, true, string.Empty), string.Empty) != null)
                {
                    GetDocument().RecordChange(StringDecoder.GetString(995077613));
                    GetDocument().CommitChanges();
                }
            }, StringDecoder.GetString(995077016), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995077033)), StringDecoder.GetString(995076674), string.Empty, string.Empty), AddLiteralInitializer, StringDecoder.GetString(995076623), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995076922)), StringDecoder.GetString(995076637), string.Empty, string.Empty), AddModifierItem, StringDecoder.GetString(995076804), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995076822)), StringDecoder.GetString(995076747), string.Empty, string.Empty), AddFrameModifiers, StringDecoder.GetString(995076784), null, StringDecoder.GetString(995077464)),
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995077480)), StringDecoder.GetString(995077405), string.Empty, string.Empty), AddAreaModifiers, StringDecoder.GetString(995077572), null, StringDecoder.GetString(995077464))
        };
    }

    private void AddFrameModifiers(IEnumerable a)
    {
        if (new FrameModifiers(Items, GetModel(), AnnotationToolCommand.GetUniqueName(Items, StringDecoder.GetString(995076747), 1, false, true, string.Empty), string.Empty) != null)
        {
            GetDocument().RecordChange(StringDecoder.GetString(995077613));
            GetDocument().CommitChanges();
        }
    }

    private void AddAreaModifiers(IEnumerable a)
    {
        if (new AreaModifierCalcer(Items, GetModel(), AnnotationToolCommand.GetUniqueName(Items, StringDecoder.GetString(995077405), 1, false, true, string.Empty), string.Empty) != null)
        {
            GetDocument().RecordChange(StringDecoder.GetString(995077613));
            GetDocument().CommitChanges();
        }
    }

    private void AddModifierItem(IEnumerable a)
    {
        if (new ModifierItem(Items, GetModel(), AnnotationToolCommand.GetUniqueName(Items, StringDecoder.GetString(995077505), 1, false, true, string.Empty), string.Empty) != null)
        {
            GetDocument().RecordChange(StringDecoder.GetString(995077613));
            GetDocument().CommitChanges();
        }
    }

    private void AddLiteralInitializer(IEnumerable a)
    {
        if (new LiteralInitializer(Items, GetModel(), AnnotationToolCommand.GetUniqueName(Items, StringDecoder.GetString(995077556), 1, false, true, string.Empty)) != null)
        {
            GetDocument().RecordChange(StringDecoder.GetString(995077613));
            GetDocument().CommitChanges();
        }
    }

    private void AddDefaultLiteralInitializer(IEnumerable a)
    {
        if (new DefaultLiteralInitializer(Items, GetModel(), AnnotationToolCommand.GetUniqueName(Items, StringDecoder.GetString(995077225), 1, false, true, string.Empty)) != null)
        {
            GetDocument().RecordChange(StringDecoder.GetString(995077613));
            GetDocument().CommitChanges();
        }
    }

    private void AddGroup(IEnumerable a)
    {
        // A new group is created inside this group's Items, so groups form a tree and model passes
        // recurse through it.
        if (new ItemGroup2(Items, GetModel(), AnnotationToolCommand.GetUniqueName(Items, StringDecoder.GetString(995077166), 1, false, true, string.Empty), string.Empty) != null)
        {
            GetDocument().RecordChange(StringDecoder.GetString(995077613));
            GetDocument().CommitChanges();
        }
    }

    private void DeleteItems(IEnumerable a)
    {
        // The selection is copied into a list before anything is removed, so the removals cannot
        // disturb enumeration of a selection that reads from Items.
        List<CalcItemBase> list = new List<CalcItemBase>();
        foreach (CalcItemBase item2 in a)
        {
            list.Add(item2);
        }

        foreach (CalcItemBase item3 in list)
        {
            Items.RemoveValue(item3);
        }

        // If the owner node is an item collection, its entries are renumbered 0 to n-1 in sort-key
        // order through IndexKey. Keys 2, 5 and 9 become indexes 0, 1 and 2.
        if (GetOwnerNode() is ItemCollection<CalcItemBase> obj)
        {
            List<CalcItemBase> obj2 = obj.Entries.OrderBy((CalcItemBase d) => d.ComputeSortKey()).ToList();
            for (int i = 0; i < obj2.Count; i++)
            {
                obj2[i].SetCalcerLiteral(CalcerKeys2.IndexKey, false, i);
            }
        }

        // A change is recorded only when the selection held items, so an empty selection leaves
        // the document untouched.
        if (list.Count > 0)
        {
            GetDocument().RecordChange(StringDecoder.GetString(995077325));
            GetDocument().CommitChanges();
        }
    }
}
