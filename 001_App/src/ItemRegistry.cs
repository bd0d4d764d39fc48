/*
 * Keeps a list of NodeBase items for one owner, creates them on request with at most one item of
 * each type, and merges what those items report. For filtered views it intersects the items' match
 * sets, and for display it merges each item's answer into one visibility flag, a color and a set
 * of messages. Each node gets this registry's RaiseChanged and RemoveItem as callbacks, so a
 * node's change ends in ChangedCallback and a node's removal shrinks Items. The second half caches
 * arrays read from a RegionBuilder2 model, each tied to the model instance it was built from. It
 * also groups column-like frame items into numbered layers by a text signature.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Controls;
using devDept.Geometry;
using Auto_ETABS_v18.src.VMODEL;

[Serializable]
internal sealed class ItemRegistry
{
    /// <summary>
    /// When not null, CollectAppearance also requires the object to be in this list. Null means no
    /// extra restriction.
    /// </summary>
    internal List<object> AllowedItems;
    /// <summary>
    /// List order matters in two places: it decides which item's color CollectAppearance keeps, and
    /// which item seeds each intersection.
    /// </summary>
    internal List<NodeBase> Items;
    /// <summary>
    /// Called with no arguments by RaiseChanged. It may be null, in which case changes are not
    /// reported.
    /// </summary>
    internal Action ChangedCallback;
    /// <summary>
    /// Not used by the registry itself; it is handed unchanged to every node it creates.
    /// </summary>
    internal Action<NodeBase, bool, ChangeArgs> ChangedWithFlagsCallback;
    /// <summary>
    /// Set from the constructor's isChecked. When true, the constructor adds no default items and
    /// OnOwnerChanged refreshes nothing.
    /// </summary>
    private bool _isDisabled;

    /// <summary>
    /// tb becomes ChangedCallback and visChanged becomes ChangedWithFlagsCallback. Default items
    /// are added only when isChecked is false and dynamic is true; for example, isChecked false
    /// with dynamic false leaves Items empty.
    /// </summary>
    internal ItemRegistry(Action tb, Action<NodeBase, bool, ChangeArgs> visChanged, bool isChecked = false, bool dynamic = true)
    {
        Items = new List<NodeBase>();
        ChangedCallback = tb;
        ChangedWithFlagsCallback = visChanged;
        _isDisabled = isChecked;
        if (!isChecked && dynamic)
        {
            // Each default uses the same one-per-type guard as AddIfMissing.
            if (!Items.Any(x => x is ElementClassifier))
            {
                // The new node receives this registry, the Items list and RemoveItem. The
                // constructor keeps no reference to the object it creates.
                new ElementClassifier(this, Items, StringDecoder.GetString(994810521), tb, RaiseChanged, visChanged, true, RemoveItem);
            }

            if (!Items.Any(x => x is SerializedNode))
            {
                new SerializedNode(this, Items, StringDecoder.GetString(994818957), tb, RaiseChanged, visChanged, true, RemoveItem);
            }

            // The view option picks which of the two default items is added, so only one of
            // ModeParameter or MemberLookupNode is present by default.
            if (App.Views.UIChanger.IsCompact())
            {
                if (!Items.Any(x => x is ModeParameter))
                {
                    new ModeParameter(this, Items, StringDecoder.GetString(995006697), tb, RaiseChanged, visChanged, false, RemoveItem);
                }
            }
            else if (!Items.Any(x => x is MemberLookupNode))
            {
                new MemberLookupNode(this, Items, StringDecoder.GetString(994658923), tb, RaiseChanged, visChanged, false, RemoveItem);
            }
        }
    }

    /// <summary>
    /// Any existing item for which "is T" holds blocks creation, and that includes types derived
    /// from T. In that case null is returned and create is never run; otherwise the result of
    /// create is returned.
    /// </summary>
    private NodeBase AddIfMissing<T>(Func<NodeBase> create) where T : NodeBase
    {
        if (Items.Any(x => x is T))
            return null;
        return create();
    }

    /// <summary>
    /// Compares name against each decoded id in turn, and the first equal id decides the type. A
    /// null name, a name matching no id, or a type already present all return null, so a caller
    /// cannot tell these cases apart from the result.
    /// </summary>
    internal NodeBase CreateByName(string name)
    {
        if (name == null)
            return null;
        // The bool passed just before RemoveItem is not the same for every type. Each branch fixes
        // its own value, as in the constructor's defaults.
        if (name == StringDecoder.GetString(994818957))
            return AddIfMissing<SerializedNode>(() => new SerializedNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, true, RemoveItem));
        if (name == StringDecoder.GetString(994658923))
            return AddIfMissing<MemberLookupNode>(() => new MemberLookupNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(994648831))
            return AddIfMissing<NodeLookupScope>(() => new NodeLookupScope(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007333))
            return AddIfMissing<DistanceMeasure>(() => new DistanceMeasure(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995006637))
            return AddIfMissing<LineAngle>(() => new LineAngle(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(994644177))
            return AddIfMissing<ElementBinding>(() => new ElementBinding(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007350))
            return AddIfMissing<OwnerLookupNode>(() => new OwnerLookupNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(994763993))
            return AddIfMissing<MemberLookup>(() => new MemberLookup(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(994810521))
            return AddIfMissing<ElementClassifier>(() => new ElementClassifier(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, true, RemoveItem));
        if (name == StringDecoder.GetString(994820307))
            return AddIfMissing<SymbolNode2>(() => new SymbolNode2(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, true, RemoveItem));
        if (name == StringDecoder.GetString(995006655))
            return AddIfMissing<NormalizedAngle>(() => new NormalizedAngle(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, true, RemoveItem));
        if (name == StringDecoder.GetString(995007263))
            return AddIfMissing<SymbolNode>(() => new SymbolNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007432))
            return AddIfMissing<FinalStateNode>(() => new FinalStateNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        // Id 995007305 names ItemKind14Node in ItemGroup.ProcessItems (ValueNode here is CalcerKey's alias).
        if (name == StringDecoder.GetString(995007305))
            return AddIfMissing<ItemKind14Node>(() => new ItemKind14Node(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007323))
            return AddIfMissing<SubItemNode>(() => new SubItemNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007447))
            return AddIfMissing<RoundedPercentFunction>(() => new RoundedPercentFunction(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007482))
            return AddIfMissing<BottomDepthNode>(() => new BottomDepthNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007062))
            return AddIfMissing<LinkedItemResolver>(() => new LinkedItemResolver(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007004))
            return AddIfMissing<ScaledOwnerEffect>(() => new ScaledOwnerEffect(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007038))
            return AddIfMissing<ScriptNode>(() => new ScriptNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007220))
            return AddIfMissing<FormulaNode>(() => new FormulaNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007127))
            return AddIfMissing<DataPointNode>(() => new DataPointNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007195))
            return AddIfMissing<SolidStressResult>(() => new SolidStressResult(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        // By name, GroupItem always gets the fixed flags true, false, false, false, true.
        // CreateWithFlags lets the caller choose all five.
        if (name == StringDecoder.GetString(995007278))
            return AddIfMissing<GroupItem>(() => new GroupItem(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem, true, false, false, false, true));
        // By name, TextExportNode always gets true for its last argument. CreateWithBool passes
        // the caller's value instead.
        if (name == StringDecoder.GetString(994704673))
            return AddIfMissing<TextExportNode>(() => new TextExportNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem, true));
        if (name == StringDecoder.GetString(995006709))
            return AddIfMissing<ElementNode>(() => new ElementNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007389))
            return AddIfMissing<ElementLookupNode>(() => new ElementLookupNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995006593))
            return AddIfMissing<RoundedRatioNode>(() => new RoundedRatioNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007099))
            return AddIfMissing<RebarAreaCheckNode>(() => new RebarAreaCheckNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007289))
            return AddIfMissing<RangeMarkerCalcer>(() => new RangeMarkerCalcer(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007161))
            return AddIfMissing<ScaledEffect>(() => new ScaledEffect(this, Items, StringDecoder.GetString(995007062), ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007396))
            return AddIfMissing<ValueEffect>(() => new ValueEffect(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995007055))
            return AddIfMissing<CalculatedResultNode>(() => new CalculatedResultNode(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        if (name == StringDecoder.GetString(995006697))
            return AddIfMissing<ModeParameter>(() => new ModeParameter(this, Items, name, ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem));
        return null;
    }

    /// <summary>
    /// Applies the same one-per-type rule as AddIfMissing but forwards the five caller flags. It
    /// returns null if a GroupItem already exists.
    /// </summary>
    internal NodeBase CreateWithFlags(bool first, bool second, bool third, bool fourth, bool fifth)
    {
        if (!Items.Any(x => x is GroupItem))
        {
            return new GroupItem(this, Items, StringDecoder.GetString(995007278), ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem, first, second, third, fourth, fifth);
        }
        return null;
    }

    /// <summary>
    /// Returns null if a TextExportNode already exists. Otherwise it creates one with value as its
    /// last argument.
    /// </summary>
    internal NodeBase CreateWithBool(bool value)
    {
        if (!Items.Any(x => x is TextExportNode))
        {
            return new TextExportNode(this, Items, StringDecoder.GetString(994704673), ChangedCallback, RaiseChanged, ChangedWithFlagsCallback, false, RemoveItem, value);
        }
        return null;
    }

    /// <summary>
    /// Calls RefreshItems on every item in list order, unless the registry was built with isChecked
    /// true.
    /// </summary>
    internal void OnOwnerChanged(RegionBuilder2 model)
    {
        if (!_isDisabled)
        {
            // Items must not gain or lose entries during this loop, because List enumeration
            // throws InvalidOperationException once the list is modified.
            foreach (var item in Items)
            {
                item.RefreshItems();
            }
        }
    }

    /// <summary>
    /// Runs each item's clear handler as if it had been clicked, passing null for both the sender
    /// and the event arguments.
    /// </summary>
    internal void ResetAllItems()
    {
        foreach (var item in Items)
        {
            item.OnClearClicked(null, null);
        }
    }

    /// <summary>
    /// Runs each item's select-all handler in the same way, with null for both the sender and the
    /// event arguments.
    /// </summary>
    internal void ReleaseAllItems()
    {
        foreach (var item in Items)
        {
            item.OnSelectAllClicked(null, null);
        }
    }

    /// <summary>
    /// Handed to every node as its removal callback. List.Remove drops only the first equal entry
    /// and does nothing when the item is absent.
    /// </summary>
    public void RemoveItem(NodeBase item)
    {
        Items.Remove(item);
    }

    /// <summary>
    /// Names are compared in lower case, but the returned text keeps the case of name. If
    /// checkPlain is set and name is free, name is returned unchanged; if checkPlain is false, a
    /// numbered name is always returned. For example, with existing {"Beam", "beam_1"}, name
    /// "Beam", index 1 and separator "_": "beam" is taken, "beam_1" is taken, so the result is
    /// "Beam_2". The names query is lazy, so existing is enumerated again on every check, and a
    /// null element or a null name throws.
    /// </summary>
    internal static string UniqueName(IEnumerable<object> existing, string name, int index, bool partial, bool checkPlain, string separator)
    {
        var names = existing.Select(x => x.ToString().ToLower());
        // With partial set, name also counts as taken when it occurs inside any existing name, not
        // only when it equals one.
        if (checkPlain && !names.Contains(name.ToLower()) && !(partial && names.Any(x => x.Contains(name.ToLower()))))
        {
            return name;
        }

        // The partial test can skip indexes that are free as exact names. For example, with
        // existing "beam_10", name "beam" and index 1, "beam_1" occurs inside "beam_10", so the
        // result moves on to "beam_2".
        while (names.Contains(name.ToLower() + separator + index.ToString()) ||
               partial && names.Any(x => x.Contains(name.ToLower() + separator + index.ToString())))
        {
            index++;
        }

        return name + separator + index.ToString();
    }

    #region FILTERED VIES PART

    /// <summary>
    /// Forwards the same arguments to each item's Populate in list order. The items themselves
    /// decide what to add to sp.
    /// </summary>
    internal void ApplyToItems(ViewDisplayState connectViewModel, IEnumerable<object> selection, StackPanel sp, RegionBuilder2 ds,
        ItemGroup group)
    {
        foreach (var item in Items)
        {
            item.Populate(connectViewModel, selection, sp, ds, group);
        }
    }

    /// <summary>
    /// guid maps an item id to the texts chosen for that item. The result holds the objects matched
    /// by every item whose id is a key. An empty guid returns an empty set, not all of sel.
    /// </summary>
    internal HashSet<object> IntersectResults(ViewDisplayState connectViewModel, RegionBuilder2 display,
        IEnumerable<object> sel, Dictionary<Guid, List<string>> guid)
    {
        HashSet<object> condition1 = new HashSet<object>();
        var firstAssigned = true;

        // Every key must belong to some item. Otherwise an exception is thrown before any matching
        // is done.
        if (guid.Any(i => !Items.Select(j => j.Context.GetId()).Contains(i.Key)))
        {
            throw new Exception(StringDecoder.GetString(995007811));
        }

        foreach (var tr in Items.Where(q => guid.Keys.Contains(q.Context.GetId())))
        {
            var puesto2 = new List<object>();
            foreach (var newSel in guid[tr.Context.GetId()])
            {
                // Each text is resolved through the item's FindValue against display. Texts that
                // resolve to null are dropped before matching.
                var pt = tr.FindValue(newSel, display);
                if (pt != null)
                {
                    puesto2.Add(pt);
                }
            }

            // The first matching item seeds the set, because intersecting with an empty start
            // would always give nothing. For example, if item A matches {x, y, z} and item B
            // matches {y, z, w}, the result is {y, z}.
            if (firstAssigned)
            {
                foreach (var sel2 in tr.CollectMatches(connectViewModel, sel, display, null, puesto2))
                {
                    condition1.Add(sel2);
                }

                firstAssigned = false;
            }
            else
            {
                HashSet<object> condition2 = new HashSet<object>();
                foreach (var sel2 in tr.CollectMatches(connectViewModel, sel, display, null, puesto2))
                {
                    condition2.Add(sel2);
                }

                condition1.IntersectWith(condition2);
            }
        }

        return condition1;
    }

    /// <summary>
    /// Only items whose HasSelection is true take part, and each contributes CollectMatches with no
    /// extra values. If no item has a selection, the result is an empty set.
    /// </summary>
    internal HashSet<object> IntersectPanelResults(ViewDisplayState connectViewModel, StackPanel sp, RegionBuilder2 ds,
        IEnumerable<object> selection)
    {
        HashSet<object> selections = new HashSet<object>();
        var firstAssign = true;
        foreach (var item in Items.Where(item => item.HasSelection()))
        {
            if (firstAssign)
            {
                foreach (var item2 in item.CollectMatches(connectViewModel, selection, ds, null, null))
                {
                    selections.Add(item2);
                }

                firstAssign = false;
            }

            else
            {
                HashSet<object> cases = new HashSet<object>();
                foreach (var item2 in item.CollectMatches(connectViewModel, selection, ds, null, null))
                {
                    cases.Add(item2);
                }

                selections.IntersectWith(cases);
            }
        }

        return selections;
    }

    /// <summary>
    /// Only items whose id text equals gid take part. The first one seeds the set through
    /// CollectMatchingItems with src, and any later item with the same id narrows the set through
    /// CollectMatches.
    /// </summary>
    internal HashSet<object> IntersectNamedResults(ViewDisplayState connectViewModel, string gid, string src,
        StackPanel sp, RegionBuilder2 ds,
        IEnumerable<object> selection)
    {
        var _gid = gid;
        HashSet<object> selections = new HashSet<object>();
        var firstAssign = true;
        foreach (var item in Items.Where(item => item.Context.GetId().ToString() == _gid))
        {
            if (firstAssign)
            {
                foreach (var item2 in
                    item.CollectMatchingItems(connectViewModel, src, selection, ds, null))
                {
                    selections.Add(item2);
                }

                firstAssign = false;
            }


            else
            {
                HashSet<object> cases = new HashSet<object>();
                foreach (var item2 in item.CollectMatches(connectViewModel, selection, ds, null, null))
                {
                    cases.Add(item2);
                }

                selections.IntersectWith(cases);
            }
        }

        return selections;
    }
    #endregion

    /// <summary>
    /// Returns a tuple of visibility, color and messages. Visibility is the AND of every item's
    /// first value and, when AllowedItems is set, of membership in it. Color is the first non-empty
    /// color from an item whose GetOptionOne is true. The messages come from items whose
    /// GetOptionTwo is true and are null, not an empty array, when there are none. With no items,
    /// the result is (true, Color.Empty, null), unless AllowedItems excludes o.
    /// </summary>
    internal (bool, Color, string[]) CollectAppearance(ViewDisplayState connectViewModel, object o, RegionBuilder2 ds, object selectedItem)
    {
        bool isSelected = true;
        var color = Color.Empty;
        ConcurrentBag<string> errors = new ConcurrentBag<string>();
        string[] oop = null;
        foreach (var item in Items)
        {
            // Every item is still asked after visibility turns false, because its color and
            // messages may still be used.
            var op = item.GetDisplayInfo(connectViewModel, o, ds, selectedItem);
            isSelected = isSelected && op.Item1;
            // The color == Color.Empty test freezes the first color found, so later items cannot
            // override it.
            if (item.GetOptionOne() && color == Color.Empty && op.Item2 != Color.Empty)
            {
                color = op.Item2;
            }
            if (item.GetOptionTwo() && op.Item3 != null)
            {
                foreach (var item1 in op.Item3)
                {
                    errors.Add(item1);
                }
            }
        }
        if (AllowedItems != null)
        {
            isSelected = isSelected && AllowedItems.Contains(o);
        }
        if (errors.Any())
        {
            // A ConcurrentBag does not keep insertion order, so the message order need not follow
            // Items.
            oop = errors.ToArray();
        }
        return (isSelected, color, oop);
    }

    /// <summary>
    /// Given to every node as its change callback. It ignores which node reported and only forwards
    /// to ChangedCallback when one is set.
    /// </summary>
    internal void RaiseChanged(NodeBase b)
    {
        ChangedCallback?.Invoke();
    }

    #region ETABS03 functions

    /// <summary>
    /// Each cached array is paired with the model it was read from. A getter rebuilds its array
    /// only when the array is null or a model different by != is passed. Changes made inside the
    /// same model instance are therefore not seen until another model is passed.
    /// </summary>
    private NamedItem3[] _lineRecords;
    private RegionBuilder2 _lineRecordsModel;
    private ArcRecord[] _arcRecords;
    private RegionBuilder2 _arcRecordsModel;
    private MaterialEntry[] _circleRecords;
    private RegionBuilder2 _circleRecordsModel;
    private EntityRecord[] _entityRecords;
    private RegionBuilder2 _entityRecordsModel;
    private ArgSet[] _textRecords;
    private RegionBuilder2 _textRecordsModel;
    private BandPlot[] _dimensionRecords;
    private RegionBuilder2 _dimensionRecordsModel;
    private AxisKind3[] _solidRecords;
    private RegionBuilder2 _solidRecordsModel;
    private FramePlanItem[] _linesPoints;
    private RegionBuilder2 _linesModel;
    private StructuralMember[] _lineConnects;
    private RegionBuilder2 _lineConnectsModel;
    private DynamicValue[] _freeConnect;
    private RegionBuilder2 _freeConnectModel;
    private DynamicValue[] _freeConnectOrder;
    private RegionBuilder2 _freeConnectOrderModel;
    private SegmentProfile[] _pointsConnects;
    private RegionBuilder2 _pointsConnectsModel;
    private Dictionary<FramePlanItem, double> _polyDict;
    private RegionBuilder2 _polyModel;
    private ProfileSketch[] _walls;
    private RegionBuilder2 _wallsModel;
    private HatchFill[] _shell;
    private RegionBuilder2 _shellModel;

    /// <summary>
    /// Returns null for a null model. The array lists ConnectionRules first, then CalcerSource.
    /// </summary>
    internal NamedItem3[] GetLineRecords(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_lineRecords == null || _lineRecordsModel != md)
        {
            _lineRecordsModel = md;
            _lineRecords = md.GetSource().ConnectionRules.Concat(md.GetSource().CalcerSource).ToArray();
        }
        return _lineRecords;
    }

    internal ArcRecord[] GetArcRecords(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_arcRecords == null || _arcRecordsModel != md)
        {
            _arcRecordsModel = md;
            // Holds whatever GetFlagParameters returns, taken as an array once per model.
            _arcRecords = md.GetSource().GetFlagParameters().ToArray();
        }
        return _arcRecords;
    }

    internal MaterialEntry[] GetCircleRecords(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_circleRecords == null || _circleRecordsModel != md)
        {
            _circleRecordsModel = md;
            _circleRecords = md.GetSource().ReportRules.ToArray();
        }
        return _circleRecords;
    }

    internal EntityRecord[] GetEntityRecords(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_entityRecords == null || _entityRecordsModel != md)
        {
            _entityRecordsModel = md;
            // The order is Entities first, then CalcerOptions, Markers, ChartItemSource and
            // Labels. Cast throws InvalidCastException if an entry of Entities is not an
            // EntityRecord.
            _entityRecords = md.GetSource().Entities.Cast<EntityRecord>()
                .Concat(md.GetSource().CalcerOptions)
                .Concat(md.GetSource().Markers)
                .Concat(md.GetSource().ChartItemSource)
                .Concat(md.GetSource().Labels)
                .ToArray();
        }
        return _entityRecords;
    }

    internal ArgSet[] GetTextRecords(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_textRecords == null || _textRecordsModel != md)
        {
            _textRecordsModel = md;
            // Cast throws InvalidCastException if any entry of SecondarySource is not an ArgSet.
            // The same holds for the two Cast calls below with their own types.
            _textRecords = md.GetSource().SecondarySource.Cast<ArgSet>().ToArray();
        }
        return _textRecords;
    }

    internal BandPlot[] GetDimensionRecords(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_dimensionRecords == null || _dimensionRecordsModel != md)
        {
            _dimensionRecordsModel = md;
            _dimensionRecords = md.GetSource().CalcerListSource.Cast<BandPlot>().ToArray();
        }
        return _dimensionRecords;
    }

    internal AxisKind3[] GetSolidRecords(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_solidRecords == null || _solidRecordsModel != md)
        {
            _solidRecordsModel = md;
            _solidRecords = md.GetSource().TertiarySource.Cast<AxisKind3>().ToArray();
        }
        return _solidRecords;
    }

    internal FramePlanItem[] GetVertices(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_linesPoints == null || _linesModel != md)
        {
            _linesModel = md;
            // Walks every item including children and keeps only the FramePlanItem ones.
            _linesPoints = (from i in md.GetAllItemsWithChildren() where i is FramePlanItem select (FramePlanItem)i).ToArray();
        }
        return _linesPoints;
    }

    internal StructuralMember[] GetEntities(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_lineConnects == null || _lineConnectsModel != md)
        {
            _lineConnectsModel = md;
            // Keeps every non-null item that has a non-null primary key, whatever its type.
            _lineConnects = (from i in md.GetAllItemsWithChildren() where i != null && i.GetPrimaryKey() != null select i).ToArray();
        }
        return _lineConnects;
    }

    internal DynamicValue[] GetMeasures(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_freeConnect == null || _freeConnectModel != md)
        {
            _freeConnectModel = md;
            // Keeps the DynamicValue items from the full item tree.
            _freeConnect = (from i in md.GetAllItemsWithChildren() where i is DynamicValue select (DynamicValue)i).ToArray();
        }
        return _freeConnect;
    }

    /// <summary>
    /// Built from GetMeasures, so asking for a new model also refreshes that cache. Elevation must
    /// be strictly above zero; zero and negative values are excluded.
    /// </summary>
    internal DynamicValue[] GetPositiveMeasures(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_freeConnectOrder == null || _freeConnectOrderModel != md)
        {
            _freeConnectOrderModel = md;
            _freeConnectOrder = GetMeasures(md).Where(i => i.Elevation > 0).ToArray();
        }
        return _freeConnectOrder;
    }

    internal SegmentProfile[] GetBlocks(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_pointsConnects == null || _pointsConnectsModel != md)
        {
            _pointsConnectsModel = md;
            // Keeps the SegmentProfile items from the full item tree.
            _pointsConnects = (from i in md.GetAllItemsWithChildren() where i is SegmentProfile select (SegmentProfile)i).ToArray();
        }
        return _pointsConnects;
    }

    /// <summary>
    /// Takes the column items from GetVertices and makes one stack per plan position, keyed by the
    /// start point's X and Y. Each stack is sorted by start Z, and the stacks are ordered by the
    /// first item's X, then Y. Stacks with the same Print signature form a group, and groups are
    /// numbered 0, 1, 2 in order of first appearance. Every column maps to its group's number; for
    /// example, stacks at (0,0) and (5,0) with the same signature both get 0, and a different stack
    /// at (0,5) gets 1.
    /// </summary>
    internal Dictionary<FramePlanItem, double> GetVertexLayers(RegionBuilder2 model)
    {
        if (model == null) return null;

        var redDrop = GetVertices(model).Where(z => z.IsColumn()).ToArray();

        // The query is lazy, so grouping and Print run only when the cache below is rebuilt.
        var poly = redDrop.GroupBy(z =>
                new ValueTuple<double, double>(z.StartPoint.X, z.StartPoint.Y)).Select(z =>
                z.OrderBy(by => by.StartPoint.Z).ToArray()).OrderBy(k => k[0].StartPoint.X)
            .ThenBy(k => k[0].StartPoint.Y).GroupBy(Print)
            .Select((da, e) => (e, da.SelectMany(i => i).ToArray()));

        // The cache key is only the model reference. A model with changed columns but the same
        // instance returns the old layers.
        if (_polyDict == null || _polyModel != model)
        {
            _polyModel = model;
            _polyDict = new Dictionary<FramePlanItem, double>();

            foreach (var item in poly)
            {
                foreach (var g in item.Item2)
                {
                    _polyDict[g] = item.Item1;
                }
            }
        }

        return _polyDict;
    }

    /// <summary>
    /// Builds a signature for one sorted stack: a segment of decoded text, height, decoded text and
    /// section name is added whenever the section name changes or the start height differs from
    /// nextheight. A final segment is added for the last item. LastMaterial starts empty, so the
    /// first item normally adds a segment carrying the start height and an empty name. d must be
    /// non-empty because d[0] is read; GroupBy never produces empty stacks.
    /// </summary>
    private string Print(FramePlanItem[] d)
    {
        var actualheight = d[0].StartPoint.Z;
        var nextheight = d[0].StartPoint.Z;
        var LastMaterial = string.Empty;
        var resultMaterial = string.Empty;
        foreach (var item in d)
        {
            if (item.GetSection().GetName() != LastMaterial || item.StartPoint.Z != nextheight)
            {
                // Heights are written with double.ToString in the current culture, so two stacks
                // match only when their values print identically.
                resultMaterial += StringDecoder.GetString(994823885) + actualheight.ToString() + StringDecoder.GetString(994831036) + LastMaterial;
                actualheight = item.StartPoint.Z;
                LastMaterial = item.GetSection().GetName();

            }

            nextheight = d[0].EndPoint.Z;
        }

        actualheight = d.Last().StartPoint.Z;
        LastMaterial = d.Last().GetSection().GetName();

        resultMaterial += StringDecoder.GetString(994823885) + actualheight.ToString() + StringDecoder.GetString(994831036) + LastMaterial;

        return resultMaterial;
    }

    internal ProfileSketch[] GetHatches(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_walls == null || _wallsModel != md)
        {
            _wallsModel = md;
            // Keeps the ProfileSketch items from the full item tree.
            _walls = (from i in md.GetAllItemsWithChildren() where i is ProfileSketch select (ProfileSketch)i).ToArray();
        }
        return _walls;
    }

    internal HatchFill[] GetLeaders(RegionBuilder2 md)
    {
        if (md == null)
            return null;
        if (_shell == null || _shellModel != md)
        {
            _shellModel = md;
            // Keeps the HatchFill items from the full item tree, using the same model-keyed cache
            // rule as the other getters.
            _shell = (from i in md.GetAllItemsWithChildren() where i is HatchFill select (HatchFill)i).ToArray();
        }
        return _shell;
    }

    #endregion
}
