/*
 * Manages an ordered list of child BaseNode items. Each child's position is the number it stores
 * under BaseNode.ItemIndex and reads back through GetNumber. The constructor builds the Children
 * collection, and AddColumns adds a column plus a list view whose toolbar commands come from
 * WrapperDefinitions, chosen by the delete and stories-holder flags. The toolbar handlers turn the
 * current selection into calls on the insert, move and reindex methods, then log a change and
 * commit through GetContext. Once past their early exits, those methods finish by rewriting the
 * children's numbers so they run 0, 1, 2 and so on with no gaps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

[Serializable]
internal abstract partial class BinderBase :
    CalcerBase
{
    /// <summary>
    /// Code here sorts by GetNumber wherever position matters, rather than relying on the
    /// collection's own order. The one exception is View30SbsOutput's empty-selection fallback,
    /// which takes the collection's last element.
    /// </summary>
    internal CalcerCollection<BaseNode> Children;

    /// <summary>The children under the name the equation terms give them.</summary>
    internal CalcerCollection<BaseNode> Nodes => Children;
    /// <summary>
    /// Chooses which of the mirrored command arrays WrapperDefinitions returns, and flips the sign
    /// of the sort key in the View30SbsOutput(BaseNode) overload.
    /// </summary>
    private bool IsStoriesHolder;
    /// <summary>
    /// Set from the constructor's allowDelete argument; when true, WrapperDefinitions adds the two
    /// move commands to the command array.
    /// </summary>
    private bool LetPray;
    /// <summary>
    /// Picks ViewMode.Large instead of ViewMode.Standard in CreateTreeView.
    /// </summary>
    private bool IsItemEditable;
    /// <summary>
    /// Descriptor passed to the constructor as image; its Title labels the item-count literal, and
    /// the descriptor itself is handed to the list view.
    /// </summary>
    private CalcerDescriptor ManyGreatThings;

    /// <summary>
    /// Factory used by both insert methods when no add delegate is given, including for the first
    /// item of an empty list; it receives the Children collection and the current command.
    /// </summary>
    internal abstract BaseNode CreateItem(CalcerNode book, AnnotationToolCommand entry);

    /// <summary>
    /// The item-count literal is set from image.Title before Children exists; Children is built
    /// last, bound to this binder and the current context.
    /// </summary>
    internal BinderBase(CalcerNode book, AnnotationToolCommand entry, bool isStoriesHolder, bool allowDelete, bool isItemEditable, CalcerDescriptor image, params Dialogs.ICalcerHost[] initializers) :
        base(book, entry, initializers)
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, image.Title);
        this.IsStoriesHolder = isStoriesHolder;
        ManyGreatThings = image;
        LetPray = allowDelete;
        IsItemEditable = isItemEditable;
        Children = new CalcerCollection<BaseNode>(this, true, GetContext());
    }

    /// <summary>
    /// Ascending by number; items that share a number keep their collection order because OrderBy
    /// is stable.
    /// </summary>
    internal IEnumerable<BaseNode> GetOrderedItems() => Children.OrderBy(delegate(BaseNode item)
    {
        return item.GetNumber();
    });

    /// <summary>
    /// Base columns go in first, then the item-count column, then the list view.
    /// </summary>
    protected override void AddColumns(Dictionary<object, Dialogs.IPropertyItem> controlsList)
    {
        base.AddColumns(controlsList);
        AddControl(CreateTreeColumn());
        AddControl(CreateTreeView());
    }

    /// <summary>
    /// Looks up or builds a left-aligned column, passing ItemCountKey for both of its key
    /// arguments.
    /// </summary>
    internal AlignmentProperty CreateTreeColumn()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Normal, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Regular, null, false, null, false, HorizontalAlignment.Left);
    }

    /// <summary>
    /// The list view shows Children with the commands from WrapperDefinitions; a fresh command
    /// array is built on each call.
    /// </summary>
    public SortedObservableList<BaseNode> CreateTreeView()
    {
        return SortedObservableList<BaseNode>.GetOrCreate(ManyGreatThings, Children, true, CaseTextSource, false, false, IsItemEditable ? ViewMode.Large : ViewMode.Standard, WrapperDefinitions(), null, View30SbsOutput, null, false);
    }

    /// <summary>
    /// Returns one of four fixed command arrays. With LetPray set there are five commands: insert
    /// after, insert before, the two moves and the reindex. Without it only the two inserts and the
    /// reindex remain. Between the stories-holder and plain variants, each descriptor slot keeps
    /// its strings but is bound to the mirrored handler: slot one inserts after for a stories
    /// holder and before otherwise, and the two move slots swap the same way.
    /// </summary>
    private ItemCommand[] WrapperDefinitions()
    {
        if (LetPray)
        {
            if (IsStoriesHolder)
                return new ItemCommand[]
                {
                    new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994609825)), StringDecoder.GetString(994725054), string.Empty, string.Empty, null),
                        View30SbsOutput, StringDecoder.GetString(994725706), null, string.Empty),
                    new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610522)), StringDecoder.GetString(994725747), string.Empty, string.Empty, null),
                        ViewDeflectionDrift, StringDecoder.GetString(994725663), null, string.Empty),
                    new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610447)), StringDecoder.GetString(994725830), string.Empty, string.Empty, null),
                        ViewTorsionalStiffness, StringDecoder.GetString(994725844), null, string.Empty),
                    new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610464)), StringDecoder.GetString(994725760), string.Empty, string.Empty, null),
                        ViewChart, StringDecoder.GetString(994725776), null, string.Empty),
                    new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610645)), StringDecoder.GetString(994725470), string.Empty, string.Empty, null),
                        HidePlanOutput, StringDecoder.GetString(994835995), null, string.Empty)
                };
            return new ItemCommand[]
            {
                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994609825)), StringDecoder.GetString(994725054), string.Empty, string.Empty, null),
                    ViewDeflectionDrift, StringDecoder.GetString(994725706), null, string.Empty),
                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610522)), StringDecoder.GetString(994725747), string.Empty, string.Empty, null),
                    View30SbsOutput, StringDecoder.GetString(994725663), null, string.Empty),
                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610447)), StringDecoder.GetString(994725830), string.Empty, string.Empty, null),
                    ViewChart, StringDecoder.GetString(994725844), null, string.Empty),
                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610464)), StringDecoder.GetString(994725760), string.Empty, string.Empty, null),
                    ViewTorsionalStiffness, StringDecoder.GetString(994725776), null, string.Empty),
                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610645)), StringDecoder.GetString(994725470), string.Empty, string.Empty, null),
                    HidePlanOutput, StringDecoder.GetString(994835995), null, string.Empty)
            };
        }
        // Without LetPray the move commands are left out; the stories-holder array keeps the
        // after-then-before order.
        if (IsStoriesHolder)
            return new ItemCommand[]
            {
                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994609825)), StringDecoder.GetString(994725054), string.Empty, string.Empty, null),
                    View30SbsOutput, StringDecoder.GetString(994725706), null, string.Empty),
                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610522)), StringDecoder.GetString(994725747), string.Empty, string.Empty, null),
                    ViewDeflectionDrift, StringDecoder.GetString(994725663), null, string.Empty),
                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610645)), StringDecoder.GetString(994725470), string.Empty, string.Empty, null),
                    HidePlanOutput, StringDecoder.GetString(994835995), null, string.Empty)
            };
        // This variant uses its own resource-key strings for its three descriptors, while the
        // other strings in each entry match the other arrays.
        return new ItemCommand[]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610574)), StringDecoder.GetString(994725054), string.Empty, string.Empty, null),
                ViewDeflectionDrift, StringDecoder.GetString(994725706), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610595)), StringDecoder.GetString(994725747), string.Empty, string.Empty, null),
                View30SbsOutput, StringDecoder.GetString(994725663), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994610260)), StringDecoder.GetString(994725470), string.Empty, string.Empty, null),
                HidePlanOutput, StringDecoder.GetString(994835995), null, string.Empty)
        };
    }

    /// <summary>
    /// Inserts a new item right after the last item of the selection, taken in the order the view
    /// supplies it rather than by number.
    /// </summary>
    private void View30SbsOutput(IEnumerable collection)
    {
        List<BaseNode> items = new List<BaseNode>();
        foreach (BaseNode item in collection)
        {
            items.Add(item);
        }
        if (items.Count == 0)
        {
            // With nothing selected, the anchor is the last element in collection order. On an
            // empty list this is null, which makes InsertItemAfter create the first item.
            items.Add(Children.LastOrDefault());
        }
        // The change is logged and committed only when an item was actually created.
        if (InsertItemAfter(items.LastOrDefault(), null) != null)
        {
            GetContext().LogChange(StringDecoder.GetString(994610185));
            GetContext().Commit();
        }
    }

    /// <summary>
    /// Mirror of View30SbsOutput: the new item goes before the first selected item, or before the
    /// first child when nothing is selected.
    /// </summary>
    private void ViewDeflectionDrift(IEnumerable collection)
    {
        List<BaseNode> items = new List<BaseNode>();
        foreach (BaseNode item in collection)
        {
            items.Add(item);
        }
        if (items.Count == 0)
        {
            // Unlike View30SbsOutput, this fallback sorts by number. On an empty list the anchor
            // is null, so InsertItemBefore creates the first item.
            items.Add(Children.OrderBy(x => x.GetNumber()).FirstOrDefault());
        }
        if (InsertItemBefore(items.FirstOrDefault(), null) != null)
        {
            GetContext().LogChange(StringDecoder.GetString(994610185));
            GetContext().Commit();
        }
    }

    /// <summary>
    /// Moves the selection one place toward higher numbers through ReorderSiblings; an empty
    /// selection does nothing and commits nothing.
    /// </summary>
    private void ViewTorsionalStiffness(IEnumerable collection)
    {
        List<BaseNode> items = new List<BaseNode>();
        foreach (BaseNode item in collection)
        {
            items.Add(item);
        }
        if (items.Count == 0)
        {
            return;
        }
        // ReorderSiblings may move nothing, for example when every child is selected or the block
        // is already at the end, yet the change is still logged and committed.
        ReorderSiblings(items);
        GetContext().LogChange(StringDecoder.GetString(994610220));
        GetContext().Commit();
    }

    /// <summary>
    /// Moves one item toward higher numbers and commits without logging a change.
    /// </summary>
    internal void PromoteItem(BaseNode item)
    {
        List<BaseNode> items = new List<BaseNode>
        {
            item
        };
        ReorderSiblings(items);
        GetContext().Commit();
    }

    /// <summary>
    /// Same as PromoteItem but moves toward lower numbers through ReorderChildren.
    /// </summary>
    internal void DemoteItem(BaseNode item)
    {
        List<BaseNode> items = new List<BaseNode>
        {
            item
        };
        ReorderChildren(items);
        GetContext().Commit();
    }

    /// <summary>
    /// Thin wrappers that leave logging and committing to the caller.
    /// </summary>
    internal BaseNode AddItemAfter(BaseNode item, Func<CalcerNode, AnnotationToolCommand, BinderBase, BaseNode> add)
    {
        return InsertItemAfter(item, add);
    }

    internal BaseNode AddItemBefore(BaseNode item, Func<CalcerNode, AnnotationToolCommand, BinderBase, BaseNode> add)
    {
        return InsertItemBefore(item, add);
    }

    /// <summary>
    /// Removes the item if it is not verified and renumbers the rest, without committing.
    /// </summary>
    internal void ReindexItem(BaseNode item)
    {
        List<BaseNode> items = new List<BaseNode>
        {
            item
        };
        ReindexItems(items);
    }

    /// <summary>
    /// Mirror of ViewTorsionalStiffness that moves the selection toward lower numbers through
    /// ReorderChildren.
    /// </summary>
    private void ViewChart(IEnumerable collection)
    {
        List<BaseNode> items = new List<BaseNode>();
        foreach (BaseNode item in collection)
        {
            items.Add(item);
        }
        if (items.Count == 0)
        {
            return;
        }

        ReorderChildren(items);
        GetContext().LogChange(StringDecoder.GetString(994610220));
        GetContext().Commit();
    }

    /// <summary>
    /// Removes unverified selected items and renumbers the list.
    /// </summary>
    private void HidePlanOutput(IEnumerable collection)
    {
        List<BaseNode> items = new List<BaseNode>();
        foreach (BaseNode item in collection)
        {
            items.Add(item);
        }
        // ReindexItems runs even for an empty selection and still renumbers all children, but only
        // a non-empty selection logs and commits.
        ReindexItems(items);
        if (items.Count > 0)
        {
            GetContext().LogChange(StringDecoder.GetString(994610227));
            GetContext().Commit();
        }
    }

    /// <summary>
    /// Removes the items in items that are not verified, then renumbers all children 0 to n-1 in
    /// their current order. Verified items in items stay in the list.
    /// </summary>
    internal void ReindexItems(IEnumerable<BaseNode> items)
    {
        // The checkpoint lets a failed removal or any exception roll back the removals already
        // made.
        int checkpoint = GetContext().GetCheckpoint();
        try
        {
            bool failed = false;
            // The filtered items are copied with ToArray before removal starts, so removing from
            // Children does not disturb the loop.
            foreach (BaseNode item in items.Where((BaseNode x) => !x.IsVerified()).ToArray())
            {
                // Because || short-circuits, once one RemoveValue returns false the later items
                // are not attempted. The rollback below then undoes the earlier removals.
                failed = failed || !Children.RemoveValue(item);
            }
            if (failed)
            {
                GetContext().RestoreCheckpoint(checkpoint);
                return;
            }
            int i = 0;
            // Example: numbers 0,1,2,3 with item 1 removed leave 0,2,3, which are renumbered to
            // 0,1,2.
            foreach (BaseNode item in Children.OrderBy((BaseNode x) => x.GetNumber()).ToArray())
            {
                item.SetCalcerLiteral(BaseNode.ItemIndex, false, i++);
            }
        }
        catch
        {
            GetContext().RestoreCheckpoint(checkpoint);
        }
    }

    /// <summary>
    /// Moves the selected items one step toward higher numbers as a block, while the unselected
    /// items close the gaps behind them.
    /// </summary>
    internal void ReorderSiblings(IEnumerable<BaseNode> items)
    {
        // Descending order lets the highest selected item move first, so the one below finds the
        // slot above it free. Example with five children and selection {1,3}: item 3 becomes 4,
        // then item 1 becomes 2.
        List<BaseNode> selected = new List<BaseNode>(items.OrderBy((BaseNode x) => -x.GetNumber()));
        // Others are sorted ascending, and any other whose number matches a selected item steps
        // down until it is clear. Continuing the example, old 2 becomes 1 and old 4 becomes 3,
        // giving the order 0, old2, old1, old4, old3.
        List<BaseNode> others = new List<BaseNode>(Children.Except(selected).OrderBy((BaseNode y) => y.GetNumber()));
        // Nothing moves when no items are given or when every child is selected.
        if (selected.Count == 0 || others.Count == 0)
        {
            return;
        }
        foreach (BaseNode item in selected.ToArray())
        {
            // The last number is Count()-1, so an item already at the end stays put. An item whose
            // upper neighbour is selected but did not move stays with it, which keeps a block at
            // the end in place.
            if (item.GetNumber() < Children.Count() - 1 && !selected.Any((BaseNode z) => z.GetNumber() == item.GetNumber() + 1))
            {
                item.SetCalcerLiteral(BaseNode.ItemIndex, false, item.GetNumber() + 1);
            }
        }
        foreach (BaseNode other in others.ToArray())
        {
            while (selected.Any((BaseNode x) => x.GetNumber() == other.GetNumber()))
            {
                other.SetCalcerLiteral(BaseNode.ItemIndex, false, other.GetNumber() - 1);
            }
        }
        // The final pass makes the numbers consecutive; ties keep collection order because OrderBy
        // is stable.
        int i = 0;
        foreach (BaseNode item in Children.OrderBy((BaseNode x) => x.GetNumber()).ToArray())
        {
            item.SetCalcerLiteral(BaseNode.ItemIndex, false, i++);
        }
    }

    /// <summary>
    /// Mirror of ReorderSiblings toward lower numbers. Selected items, sorted ascending, step down
    /// by one when their number is above 0 and the slot below is not selected; others, sorted
    /// descending, then step up out of collisions. Example with three children and selection {2}:
    /// item 2 becomes 1, old 1 becomes 2, and the final order is 0, old2, old1.
    /// </summary>
    internal void ReorderChildren(IEnumerable<BaseNode> items)
    {
        List<BaseNode> selected = new List<BaseNode>(items.OrderBy((BaseNode y) => y.GetNumber()));
        List<BaseNode> others = new List<BaseNode>(Children.Except(selected).OrderBy((BaseNode x) => -x.GetNumber()));
        if (selected.Count == 0 || others.Count == 0)
        {
            return;
        }
        foreach (BaseNode item in selected.ToArray())
        {
            if (item.GetNumber() > 0 && !selected.Any((BaseNode z) => z.GetNumber() == item.GetNumber() - 1))
            {
                item.SetCalcerLiteral(BaseNode.ItemIndex, false, item.GetNumber() - 1);
            }
        }
        foreach (BaseNode other in others.ToArray())
        {
            while (selected.Any((BaseNode x) => x.GetNumber() == other.GetNumber()))
            {
                other.SetCalcerLiteral(BaseNode.ItemIndex, false, other.GetNumber() + 1);
            }
        }
        int i = 0;
        foreach (BaseNode item in Children.OrderBy((BaseNode x) => x.GetNumber()).ToArray())
        {
            item.SetCalcerLiteral(BaseNode.ItemIndex, false, i++);
        }
    }

    /// <summary>
    /// Inserts a new item directly after toModify and renumbers all children, so the new item takes
    /// toModify's number plus one.
    /// </summary>
    internal BaseNode InsertItemAfter(BaseNode toModify, Func<CalcerNode, AnnotationToolCommand, BinderBase, BaseNode> add)
    {
        // A null anchor creates an item only when the list is empty, and returns it without
        // renumbering. With children present it returns null and creates nothing.
        if (toModify == null)
        {
            if (Children.Count() == 0)
            {
                return add != null ? add(Children, GetCommand(), this) : CreateItem(Children, GetCommand());
            }
            return null;
        }
        // Example: numbers 0,1,2 with toModify at 1 split into [0,1] and [2]; after renumbering
        // the new item is 2 and the old 2 becomes 3.
        BaseNode[] Types_ = Children.Where((BaseNode x) => x.GetNumber() <= toModify.GetNumber()).OrderBy((BaseNode x) => x.GetNumber()).ToArray();
        // Both parts are copied with ToArray before the new item is created, so the new item falls
        // in neither part, whatever number it starts with.
        IEnumerable<BaseNode> plans = Children.Where((BaseNode x) => x.GetNumber() > toModify.GetNumber()).OrderBy((BaseNode x) => x.GetNumber()).ToArray();
        BaseNode newItem = null;
        if (add != null)
        {
            newItem = add(Children, GetCommand(), this);
        }
        else
        {
            newItem = CreateItem(Children, GetCommand());
        }
        IEnumerable<BaseNode> allItems = Types_.Concat(new BaseNode[]
        {
            newItem
        }).Concat(plans);
        int i = 0;
        foreach (BaseNode item in allItems)
        {
            item.SetCalcerLiteral(BaseNode.ItemIndex, false, i++);
        }

        return newItem;
    }

    /// <summary>
    /// Same as InsertItemAfter, except the split puts toModify in the later part, so the new item
    /// takes toModify's old number. Example: numbers 0,1,2 with toModify at 1 give 0, new item 1,
    /// old1 as 2, old2 as 3.
    /// </summary>
    internal BaseNode InsertItemBefore(BaseNode toModify, Func<CalcerNode, AnnotationToolCommand, BinderBase, BaseNode> add)
    {
        BaseNode toModify_ = toModify;
        if (toModify_ == null)
        {
            if (Children.Count() == 0)
            {
                return add != null ? add(Children, GetCommand(), this) : CreateItem(Children, GetCommand());
            }
            return null;
        }
        BaseNode[] Types_ = Children.Where((BaseNode x) => x.GetNumber() < toModify_.GetNumber()).OrderBy((BaseNode y) => y.GetNumber()).ToArray();
        IEnumerable<BaseNode> plans = Children.Where((BaseNode x) => x.GetNumber() >= toModify_.GetNumber()).OrderBy((BaseNode y) => y.GetNumber()).ToArray();
        BaseNode newItem = null;
        if (add != null)
        {
            newItem = add(Children, GetCommand(), this);
        }
        else
        {
            newItem = CreateItem(Children, GetCommand());
        }
        IEnumerable<BaseNode> allItems = Types_.Concat(new BaseNode[]
        {
            newItem
        }).Concat(plans);
        int i = 0;
        foreach (BaseNode item in allItems)
        {
            item.SetCalcerLiteral(BaseNode.ItemIndex, false, i++);
        }

        return newItem;
    }

    /// <summary>
    /// Sort key by number, negated for a stories holder: number 3 gives -3 there and 3 otherwise,
    /// so an ascending sort on this key lists higher numbers first only for a stories holder.
    /// </summary>
    private double View30SbsOutput(BaseNode x)
    {
        return IsStoriesHolder ? -x.GetNumber() : x.GetNumber();
    }
}
