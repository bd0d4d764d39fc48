/*
 * Holds a named set of ItemState entries, one for each item an ItemRegistry held when the group
 * was built, and can later add missing registry items back from those entries. The constructor
 * wraps the registry's items, GetNames flattens what the states hold into a cached array with
 * duplicates removed, and SetItems swaps the list and clears that cache. ProcessItems works the
 * other way: it reads each state's label and, for each recognised label whose node type the
 * registry lacks, constructs that node against the registry and its callbacks. ReadSaved loads
 * stored groups from a folder of serialized files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Auto_ETABS_v18.src.VMODEL;

/// <summary>
/// Under this attribute every field is serialized, the name cache and isComplete included, so a
/// stored group keeps both exactly as they were when it was saved.
/// </summary>
[Serializable]
internal sealed class ItemGroup
{
    /// <summary>
    /// Backing value for Name and the text ToString returns. It is null when the constructor was
    /// given a null name.
    /// </summary>
    private string groupName;
    /// <summary>
    /// A null value means the names have not been built yet. GetNames fills it and SetItems clears
    /// it.
    /// </summary>
    private string[] distinctNames;
    /// <summary>
    /// Starts as an empty list, so a group built without a registry can still be iterated by
    /// GetNames and ProcessItems without a null check.
    /// </summary>
    private List<ItemState> states = new List<ItemState>();
    /// <summary>
    /// Starts true, and within this class only the constructor sets it to false, when no registry
    /// is given. It is a plain internal field, so other code can still change it.
    /// </summary>
    internal bool isComplete = true;

    /// <summary>
    /// Wraps each item the registry holds at this moment in a new ItemState, in the registry's
    /// enumeration order. Items added to the registry later do not appear in this group.
    /// </summary>
    internal ItemGroup(ItemRegistry registry, string name)
    {
        groupName = name;
        if (registry != null)
        {
            foreach (var node in registry.Items)
            {
                var state = new ItemState(node);
                states.Add(state);
            }
        }
        else
        {
            // With no registry the state list stays empty, so GetNames returns an empty array and
            // ProcessItems does nothing.
            isComplete = false;
        }
    }

    internal string[] GetNames()
    {
        // The name list is built on first call and cached. Later changes made within the current
        // state list do not rebuild it; replacing the list through SetItems clears the cache so
        // the next call rebuilds it. The cache survives serialization, so
        // a deserialized group returns whatever names were stored with it.
        if (distinctNames == null)
        {
            // Distinct uses the default equality of the item type and keeps the first occurrence
            // in order. For example, states holding A,B and B,C produce A,B,C.
            distinctNames = states.SelectMany(s => s.GetItems()).Distinct().ToArray();
        }

        return distinctNames;
    }

    /// <summary>
    /// Name and ToString share groupName, so renaming a group also changes the text its ToString
    /// gives.
    /// </summary>
    public string Name
    {
        get { return groupName; }
        set { groupName = value; }
    }

    /// <summary>
    /// Returns the live list, not a copy. Adding or removing through it changes what ProcessItems
    /// walks next time, but does not clear the name cache.
    /// </summary>
    internal List<ItemState> GetItems() => states;
    /// <summary>
    /// Replaces the list by reference without copying it or checking for null. A null list makes
    /// GetNames and ProcessItems throw. The cached names are reset.
    /// </summary>
    internal void SetItems(List<ItemState> items)
    {
        states = items;
        // The old names describe the replaced list. Without this reset, GetNames would keep
        // returning them for the new list.
        distinctNames = null;
    }
    public override string ToString()
    {
        // Returns null when the name is null.
        return groupName;
    }

    /// <summary>
    /// The sets saved in folder, one file each with the given extension, as the main window's Save writes them (other
    /// files are passed over, as its Delete passes them over); none when the folder does not exist yet.
    /// </summary>
    internal static ItemGroup[] ReadSaved(string folder, string extension)
    {
        // Returns an empty array rather than null, so callers can enumerate the result directly.
        if (!Directory.Exists(folder)) return new ItemGroup[0];
        // FileInfo.Extension includes the leading dot and == compares ordinally and
        // case-sensitively, so ".abc" matches "a.abc" but not "a.ABC". Each matching file is read
        // whole and the four out values are discarded. Because ToArray runs every read here, an
        // exception from any file escapes this call and no groups are returned. The order follows
        // GetFiles, which does not sort.
        return new DirectoryInfo(folder).GetFiles().Where(file => file.Extension == extension)
            .Select(file => Serializer.ReadFromBytes<ItemGroup>(File.ReadAllBytes(file.FullName), out _, out _, out _, out _)).ToArray();
    }

    /// <summary>
    /// Walks the states in list order and, for each label, compares it against a chain of decoded
    /// strings. The first match decides which node type may be created. A node is created only if
    /// registry.Items holds no instance of that type yet, so repeated labels, or a registry that
    /// already has the node, add nothing more through this method. The registry must be non-null
    /// whenever any label matches, since each matching branch reads registry.Items.
    /// </summary>
    internal void ProcessItems(ItemRegistry registry)
    {
        foreach (var state in states)
        {
            // The label comes from the state, not from the registry, so it reflects what was
            // stored when the state was made or deserialized.
            var label = state.GetLabel();
            if (label == null)
            {
                // A state without a label cannot select a node type, so it is skipped rather than
                // compared against the chain.
                continue;
            }

            // String == compares ordinally and case-sensitively. A label that differs only in case
            // matches no branch and is ignored.
            if (label == StringDecoder.GetString(994993018))
            {
                // The is test is also true for any type derived from the one named, so an existing
                // instance of a subclass counts as present and stops creation.
                if (registry.Items.Any(p => p is SerializedNode) == false)
                {
                    // The new object is not assigned here. The constructor receives the registry,
                    // its Items list, a decoded string, the registry's three change callbacks,
                    // true, and RemoveItem, which is the only link this method gives it to the
                    // registry.
                    new SerializedNode(registry, registry.Items,
                        StringDecoder.GetString(994818957), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995007714))
            {
                // Each branch tests only its own type. MemberLookupNode here and MemberLookup
                // further down are checked separately, so both can be created.
                if (registry.Items.Any(p => p is MemberLookupNode) == false)
                {
                    new MemberLookupNode(registry, registry.Items,
                        StringDecoder.GetString(994658923), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994793043))
            {
                // Same pattern as the branches above: a presence check on registry.Items, then a
                // construction with the identical argument list, differing only in the decoded
                // string.
                if (registry.Items.Any(p => p is DistanceMeasure) == false)
                {
                    new DistanceMeasure(registry, registry.Items,
                        StringDecoder.GetString(995007333), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995007491))
            {
                if (registry.Items.Any(p => p is LineAngle) == false)
                {
                    new LineAngle(registry, registry.Items,
                        StringDecoder.GetString(995006637), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992149))
            {
                if (registry.Items.Any(p => p is ElementBinding) == false)
                {
                    new ElementBinding(registry, registry.Items,
                        StringDecoder.GetString(994644177), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994993088))
            {
                if (registry.Items.Any(p => p is OwnerLookupNode) == false)
                {
                    new OwnerLookupNode(registry, registry.Items,
                        StringDecoder.GetString(995007350), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995007598))
            {
                // Checks MemberLookup on its own, independent of the MemberLookupNode test earlier
                // in the chain.
                if (registry.Items.Any(p => p is MemberLookup) == false)
                {
                    new MemberLookup(registry, registry.Items,
                        StringDecoder.GetString(994763993), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992943))
            {
                if (registry.Items.Any(p => p is ElementClassifier) == false)
                {
                    new ElementClassifier(registry, registry.Items,
                        StringDecoder.GetString(994810521), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995008223))
            {
                // SymbolNode2 is tested here before SymbolNode further down. The chain ends at the
                // first label match, so each state reaches only one of these checks.
                if (registry.Items.Any(p => p is SymbolNode2) == false)
                {
                    new SymbolNode2(registry, registry.Items,
                        StringDecoder.GetString(994820307), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995007689))
            {
                if (registry.Items.Any(p => p is NodeLookupScope) == false)
                {
                    new NodeLookupScope(registry, registry.Items,
                        StringDecoder.GetString(994648831), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992961))
            {
                if (registry.Items.Any(p => p is NormalizedAngle) ==
                    false)
                {
                    new NormalizedAngle(registry, registry.Items,
                        StringDecoder.GetString(995006655), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992499))
            {
                if (registry.Items.Any(p => p is SymbolNode) == false)
                {
                    new SymbolNode(registry, registry.Items,
                        StringDecoder.GetString(995007263), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992224))
            {
                if (registry.Items.Any(p => p is FinalStateNode) ==
                    false)
                {
                    new FinalStateNode(registry, registry.Items,
                        StringDecoder.GetString(995007432), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995007305))
            {
                // This is the one branch that passes the same decoded string to the constructor as
                // the one its label is compared against.
                if (registry.Items.Any(p => p is ItemKind14Node) == false)
                {
                    new ItemKind14Node(registry, registry.Items,
                        StringDecoder.GetString(995007305), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995008042))
            {
                if (registry.Items.Any(p => p is SubItemNode) ==
                    false)
                {
                    new SubItemNode(registry, registry.Items,
                        StringDecoder.GetString(995007323), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995008477))
            {
                // The presence check covers only RoundedPercentFunction. Items of other types
                // already in the registry do not affect this branch.
                if (registry.Items.Any(p => p is RoundedPercentFunction) ==
                    false)
                {
                    new RoundedPercentFunction(registry, registry.Items,
                        StringDecoder.GetString(995007447), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995008296))
            {
                if (registry.Items.Any(p => p is BottomDepthNode) ==
                    false)
                {
                    new BottomDepthNode(registry, registry.Items,
                        StringDecoder.GetString(995007482), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995008328))
            {
                if (registry.Items.Any(p => p is LinkedItemResolver) ==
                    false)
                {
                    new LinkedItemResolver(registry, registry.Items,
                        StringDecoder.GetString(995007062), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995008375))
            {
                if (registry.Items.Any(p => p is ScaledOwnerEffect) ==
                    false)
                {
                    new ScaledOwnerEffect(registry, registry.Items,
                        StringDecoder.GetString(995007004), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995008113))
            {
                if (registry.Items.Any(p => p is ScriptNode) == false)
                {
                    new ScriptNode(registry, registry.Items,
                        StringDecoder.GetString(995007038), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995008427))
            {
                if (registry.Items.Any(p => p is FormulaNode) ==
                    false)
                {
                    new FormulaNode(registry, registry.Items,
                        StringDecoder.GetString(995007220), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995007639))
            {
                if (registry.Items.Any(p => p is DataPointNode) ==
                    false)
                {
                    new DataPointNode(registry, registry.Items,
                        StringDecoder.GetString(995007127), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995008092))
            {
                if (registry.Items.Any(p => p is SolidStressResult) ==
                    false)
                {
                    new SolidStressResult(registry, registry.Items,
                        StringDecoder.GetString(995007195), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992478))
            {
                // GroupItem is the only type built with five extra boolean arguments after
                // RemoveItem. The rest of the argument list matches the other branches.
                if (registry.Items.Any(p => p is GroupItem) == false)
                {
                    new GroupItem(registry, registry.Items,
                        StringDecoder.GetString(995007278), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem, true, false, false, false, true);
                }
            }
            else if (label == StringDecoder.GetString(995008240))
            {
                if (registry.Items.Any(p => p is TextExportNode) == false)
                {
                    // TextExportNode takes one extra boolean after RemoveItem. Otherwise its
                    // arguments follow the common pattern.
                    new TextExportNode(registry, registry.Items,
                        StringDecoder.GetString(994704673), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem, true);
                }
            }
            else if (label == StringDecoder.GetString(994992207))
            {
                if (registry.Items.Any(p => p is ElementNode) == false)
                {
                    new ElementNode(registry, registry.Items,
                        StringDecoder.GetString(995006709), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992609))
            {
                if (registry.Items.Any(p => p is ElementLookupNode) ==
                    false)
                {
                    new ElementLookupNode(registry, registry.Items,
                        StringDecoder.GetString(995007389), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992538))
            {
                // Follows the common pattern: the presence check on registry.Items comes first, so
                // a second state with this label adds nothing.
                if (registry.Items.Any(p => p is RebarAreaCheckNode) == false)
                {
                    new RebarAreaCheckNode(registry, registry.Items,
                        StringDecoder.GetString(995007099), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992420))
            {
                if (registry.Items.Any(p => p is RoundedRatioNode) ==
                    false)
                {
                    new RoundedRatioNode(registry, registry.Items,
                        StringDecoder.GetString(995006593), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(995007925))
            {
                // Like every branch, this only adds a node. Nothing in this method removes
                // registry items or changes the states.
                if (registry.Items.Any(p => p is RangeMarkerCalcer) == false)
                {
                    new RangeMarkerCalcer(registry, registry.Items,
                        StringDecoder.GetString(995007289), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992334))
            {
                if (registry.Items.Any(p => p is ScaledEffect) ==
                    false)
                {
                    new ScaledEffect(registry, registry.Items,
                        StringDecoder.GetString(995007161), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992355))
            {
                if (registry.Items.Any(p => p is ValueEffect) ==
                    false)
                {
                    new ValueEffect(registry, registry.Items,
                        StringDecoder.GetString(995007396), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994992276))
            {
                if (registry.Items.Any(p => p is CalculatedResultNode) ==
                    false)
                {
                    new CalculatedResultNode(registry, registry.Items,
                        StringDecoder.GetString(995007055), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
            else if (label == StringDecoder.GetString(994993141))
            {
                // Last branch of the chain. A label that matches none of the branches falls
                // through, and the loop moves on to the next state without any effect.
                if (registry.Items.Any(p => p is ModeParameter) ==
                    false)
                {
                    // After this call the registry may have gained at most one node per recognised
                    // type. The group's own states and its name cache are left unchanged.
                    new ModeParameter(registry, registry.Items,
                        StringDecoder.GetString(995006697), registry.ChangedCallback, registry.RaiseChanged, registry.ChangedWithFlagsCallback,
                        true, registry.RemoveItem);
                }
            }
        }
    }
}
