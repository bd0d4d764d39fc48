/*
 * Defines a named item that groups other named items. Its ListProperty holds the child items, and
 * CreateChildGroup offers the candidates that IsSelectableChild accepts. MatchesKind succeeds for
 * this item itself or, recursively, for anything a child matches. IsSelectableChild relies on that
 * test to refuse items that already contain this group, which keeps the recursion from looping.
 * The group's own value is picked from the command's non-virtual frame sections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using oy = OxyPlot;
using Microsoft;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;
using PrilaFenS;
[Serializable]
internal sealed partial class GridLevelCommand : NamedItem3
{
    internal GridLevelCommand
        (CalcerContext b,
        AnnotationToolCommand e,
        string i,
        FrameSection m)
        : base(b,
            e,
            (ConvertedValue)m,
            i,
            false
            )
    {
        // Seeds the label and an empty child list, so a fresh instance matches only itself. It
        // then constructs one helper per key (TypeKey, RegionList, TableKey, Caption), each
        // against that key's context; none of them is kept in a field here.
        SetCalcerLiteral(CalcerKeys2.Label2, false, "安全等级");SetCalcerLiteral(ListProperty, false, new NamedItem3[0]);new ExistsCheck(GetContextFor(TypeKey, true), TypeKey);new RegionMatchEvaluator(GetContextFor(RegionList, false), RegionList, CalcValueKey);new EtabsTableReader2(GetContextFor(TableKey, false), TableKey);new EtabsVersionCommands(GetContextFor(Caption, false), Caption);
    }
    internal static readonly CalcerProperty ListProperty =
                new CalcerProperty(
                    typeof(GridLevelCommand),
                    new CalcerDescriptor(
                        new ResourceKey(0xb, ResourceCategory),
                        "_GkGildedcl", "子构件", "子族的实例命名空间.",
                        (ValueTuple<bool, byte, byte, byte, byte>?)null),
                    typeof(IList), null, true, true);

    internal override void RefreshValues() { }

    /// <summary>
    /// The same reference matches at once; otherwise the first child whose own MatchesKind succeeds
    /// decides, and an empty list gives false.
    /// </summary>
    internal override bool MatchesKind(NamedItem3 b)
    {
        if (ReferenceEquals(this, b))
        {
            return true;
        }
        // The dynamic conversion site lives in a static cache, so it is built on first use and
        // shared by every instance afterwards.
        if (BinderCache.BinderSite is null)
        {
            BinderCache.BinderSite = CallSite<Func<CallSite, object, IList>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(IList), typeof(GridLevelCommand)));
        }

        // Converts the stored ListProperty value to IList through the runtime binder. Each element
        // is then cast to NamedItem3, so a list holding anything else throws during the loop.
        var children = BinderCache.BinderSite.Target(BinderCache.BinderSite, GetCalcerValue(ListProperty));
        foreach (var p in children)
        {
             if (((NamedItem3)p).MatchesKind(b))
             {
                return true;
             }
        }
        return false;
    }

    protected override void CollectOutputItems(Dictionary<object, CalcerInterop.IPropertyItem> b)
    {
        // The base items come first, then the child-list picker is appended.
        base.CollectOutputItems(b);
        AddItem(CreateChildGroup());
    }
    /// <summary>
    /// Candidates are the command's items that are FrameSection and whose primary item is not
    /// Virtual.
    /// </summary>
    [SpecialName]
    internal override CalcItem<ConvertedValue> BuildValueCell() { return CalcItem<ConvertedValue>.GetOrCreate(false, CalcValueKey, CalcValueKey, this, false, true, GetCommand().BuildCalcList().Where(value => value is FrameSection && !(value.GetPrimaryItem() == CalcerTypeCodeValue.Virtual)), ColumnMode.Span, false, true, false, false, true, GetContext(), CaseTextSource, false, "类型选择", ButtonStyle.Picker, null, false, null); }
    /// <summary>
    /// Candidates come from the command's ConnectionRules, filtered by IsSelectableChild on each
    /// call.
    /// </summary>
    internal CalcItem<NamedItem3> CreateChildGroup() { return CalcItem<NamedItem3>.GetOrCreate(true, ListProperty, ListProperty, this, false, true, GetCommand().ConnectionRules.Where(IsSelectableChild), ColumnMode.Span, false, false, false, true, true, GetContext(), CaseTextSource, false, "类型选择", ButtonStyle.Picker, null, false, null); }
    [SpecialName]
    internal override IEnumerable<CalcerInterop.ICalcerHost> EnumerateChildren()
    {
        return new ICalcerHost[0];
    }
     bool IsSelectableChild(NamedItem3 b)
     {
                // Only BeamDesign, ColumnDesign, BeamDesignResultJob or CalcerKeys3 items pass,
                // and never another GridLevelCommand. An item that already matches this group,
                // such as one listing it as a child, is also refused, so adding it cannot make
                // MatchesKind cycle. Survivors must also currently hold a FrameSection value.
                if (!b.MatchesKind(this) && !(b is GridLevelCommand) && (b is BeamDesign || b is ColumnDesign || b is BeamDesignResultJob || b is CalcerKeys3))
                {
                    return b.GetCalcValue() is FrameSection;
                }

                return false;
               }



[Serializable]
internal sealed class ExistsCheck : CalcerCheck
{
    internal ExistsCheck(CalcerContext b, CalcerProperty e) : base(b, e, false,
            "类型")
    {

    }
    internal override bool TryEvaluate(ICalcerHost b, out object e)
    {
        bool i = true;
        e = null;
        return i;
    }
}

[Serializable]
private sealed class PredicateCache
{
    public static readonly PredicateCache Instance = new PredicateCache();
    public static Func<ConvertedValue, bool> Filter;
}

private static class BinderCache
{
    public static CallSite<Func<CallSite, object, IList>> BinderSite;
}
}
