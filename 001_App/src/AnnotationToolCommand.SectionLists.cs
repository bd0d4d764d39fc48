using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    private void Check_PMM(IEnumerable selecteditems)
    {
        new CaseRule(TertiaryItems, this, GetUniqueName(TertiaryItems, StringDecoder.GetString(994804429), 1, false, true, string.Empty), false, Array.Empty<ICalcerHost>());
        GetHistory().AddStep(StringDecoder.GetString(994733921));
        GetHistory().Commit();
    }

    internal bool IsSatisfyRestrain(FilterContext restrain)
    {
        int num = GetHistory().GetCount();
        bool flag = true;
        if (flag)
        {
            flag = IsSatisfyForSelection(restrain.GetCondition());
        }
        foreach (StoryInfo story_data in ElementRules)
        {
            if (flag)
            {
                flag = story_data.IsSatisfyForSelection(restrain.GetCondition());
            }
        }
        if (flag)
        {
            flag = IsSatisfyWithOutFrame(restrain);
        }
        if (flag)
        {
            flag = GetPrimaryKey().IsSatisfyWithOutFrame(restrain);
        }
        if (flag)
        {
            flag = GetPrimaryKey().IsSatisfyForFrame(restrain);
        }
        if (!flag)
        {
            GetHistory().RemoveFrom(num);
        }
        return flag;
    }

    public SortedObservableList<ListEntry> UIList_Daftarchehs
    {
        get
        {
            return SortedObservableList<ListEntry>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994733837)), StringDecoder.GetString(994733862), StringDecoder.GetString(994814679), StringDecoder.GetString(994818859), null), ListSource, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[0], null, null, null, false);
        }
    }

    public SortedObservableList<PrimaryItem> StructSections()
    {
        return SortedObservableList<PrimaryItem>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994733873)), StringDecoder.GetString(994802057), StringDecoder.GetString(994734058), StringDecoder.GetString(994818859), null), PrimarySource, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[1]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994734073)), StringDecoder.GetString(994733970), string.Empty, string.Empty, null), AddStructSection, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    private void AddStructSection(IEnumerable selecteditems)
    {
        new PrimaryItem(PrimarySource, this, GetUniqueName(PrimarySource, StringDecoder.GetString(994810464), 1, false, true, string.Empty), Array.Empty<ICalcerHost>());
        GetHistory().AddStep(StringDecoder.GetString(994733986));
        GetHistory().Commit();
    }

    public SortedObservableList<ArgSet> Struct_Col_Sections()
    {
        return SortedObservableList<ArgSet>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994734002)), StringDecoder.GetString(994772956), StringDecoder.GetString(994772956), StringDecoder.GetString(994818859), null), SecondarySource, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[1]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994733671)), StringDecoder.GetString(994733595), string.Empty, string.Empty, null), (IEnumerable selecteditems) =>
            {
                new ArgSet(SecondarySource, this, GetUniqueName(SecondarySource, StringDecoder.GetString(994776921), 1, false, true, string.Empty), ColorFactory.FromPalette(1, 4), DisplayMode.Outline, Array.Empty<ICalcerHost>());
                GetHistory().AddStep(StringDecoder.GetString(994733601));
                GetHistory().Commit();
            }, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    public SortedObservableList<AxisKind3> Struct_Br_Sections()
    {
        return SortedObservableList<AxisKind3>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994733775)), StringDecoder.GetString(994772545), StringDecoder.GetString(994772545), StringDecoder.GetString(994818859), null), TertiarySource, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[1]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994733792)), StringDecoder.GetString(994733716), string.Empty, string.Empty, null), AddStructBrSection, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    private void AddStructBrSection(IEnumerable selecteditems)
    {
        new AreaPlot(TertiarySource, this, GetUniqueName(TertiarySource, StringDecoder.GetString(994776663), 1, false, true, string.Empty), ColorFactory.FromPalette(1, 4), Array.Empty<ICalcerHost>());
        GetHistory().AddStep(StringDecoder.GetString(994733730));
        GetHistory().Commit();
    }

    public SortedObservableList<BandPlot> BandPlots()
    {
        return SortedObservableList<BandPlot>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994734408)), StringDecoder.GetString(994772866), StringDecoder.GetString(994772866), StringDecoder.GetString(994818859), null), CalcerListSource, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[1]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994734461)), StringDecoder.GetString(994734358), string.Empty, string.Empty, null), (IEnumerable selecteditems) =>
            {
                new BandPlot(CalcerListSource, this, GetUniqueName(CalcerListSource, StringDecoder.GetString(994776580), 1, false, true, string.Empty), Array.Empty<ICalcerHost>());
                GetHistory().AddStep(StringDecoder.GetString(994734397));
                GetHistory().Commit();
            }, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    public SortedObservableList<ColumnDrawingBase> UIListCoordinateSystems
    {
        get
        {
            return SortedObservableList<ColumnDrawingBase>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994734536)), StringDecoder.GetString(994734589), StringDecoder.GetString(994734589), StringDecoder.GetString(994818859), null), OrderedSteps, true, CaseTextSource, false, false, default(ViewMode), null, null, null, null, false);
        }
    }

    public SortedObservableList<BlockSource> SlabDeck()
    {
        return SortedObservableList<BlockSource>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994734468)), StringDecoder.GetString(994734521), StringDecoder.GetString(994734521), StringDecoder.GetString(994818859), null), FinalSteps, true, CaseTextSource, false, false, default(ViewMode), null, null, null, null, false);
    }

    public SortedObservableList<UnitItem> WaffleSlabDeck()
    {
        return SortedObservableList<UnitItem>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994734153)), StringDecoder.GetString(994772487), StringDecoder.GetString(994772487), StringDecoder.GetString(994818859), null), UnitSource, true, CaseTextSource, false, false, default(ViewMode), null, null, null, null, false);
    }

    public SortedObservableList<UnitItem> DoubleWaffleSlab()
    {
        return SortedObservableList<UnitItem>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994734178)), StringDecoder.GetString(994734103), StringDecoder.GetString(994772487), StringDecoder.GetString(994818859), null), AltUnitSource, true, CaseTextSource, false, false, default(ViewMode), null, null, null, null, false);
    }

    public SortedObservableList<NodeMerger> Horizontal_Stiffener()
    {
        return SortedObservableList<NodeMerger>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994734143)), StringDecoder.GetString(994773204), StringDecoder.GetString(994773204), StringDecoder.GetString(994818859), null), LabelSource, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[1]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994734288)), StringDecoder.GetString(994734213), string.Empty, string.Empty, null), AddHorizontalStiffener, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    private void AddHorizontalStiffener(IEnumerable selecteditems)
    {
        NodeMerger merger = new NodeMerger(LabelSource, GetNodeRoot().GetOwnerNode(), false, 0.0, 100.0, GetDefaultRoot(), 0, 0.0, 0.0, GetDefaultRoot(), 0, GetHistory(), false, true, false, CalcerSource.First<NamedItem3>(), 0.0, false, true);
        merger.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, GetUniqueName(LabelSource, StringDecoder.GetString(994760145), 1, false, true, string.Empty));
        GetHistory().AddStep(StringDecoder.GetString(994734252));
        GetHistory().Commit();
    }

    public SortedObservableList<IFlaggedElement> Vertical_Stiffener()
    {
        return SortedObservableList<IFlaggedElement>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994734263)), StringDecoder.GetString(994734952), StringDecoder.GetString(994734952), StringDecoder.GetString(994818859), null), TableSource, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[1]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994734860)), StringDecoder.GetString(994734881), string.Empty, string.Empty, null), AddVerticalStiffener, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    private void AddVerticalStiffener(IEnumerable selecteditems)
    {
        IFlaggedElement element = new IFlaggedElement(TableSource, GetNodeRoot().GetOwnerNode(), GetHistory(), CalcerOptions.FirstOrDefault<RequestHandlerBase>(), null, 0.0, true, Array.Empty<WeightedEntry>());
        element.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, GetUniqueName(TableSource, StringDecoder.GetString(994800641), 1, false, true, string.Empty));
        GetHistory().AddStep(StringDecoder.GetString(994735046));
        GetHistory().Commit();
    }

    public SortedObservableList<ArcEntity> WaffleSlab()
    {
        return SortedObservableList<ArcEntity>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994735079)), StringDecoder.GetString(994735000), StringDecoder.GetString(994735000), StringDecoder.GetString(994818859), null), ChartSource, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[1]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994735010)), StringDecoder.GetString(994734679), string.Empty, string.Empty, null), AddWaffleSlab, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    private void AddWaffleSlab(IEnumerable selecteditems)
    {
        ArcEntity entity = new ArcEntity(ChartSource, GetNodeRoot().GetOwnerNode(), GetHistory(), ChartItemSource.FirstOrDefault<PersistentBase>(), null, 0.0, 0.0, GetDefaultRoot(), 0, 1.0, 1.0, GetDefaultRoot(), 0, inventoryC, 0, inventoryC, 0, ArcMode.Closed, true, string.Empty, null, null);
        entity.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, GetUniqueName(ChartSource, StringDecoder.GetString(994734714), 1, false, true, string.Empty));
        GetHistory().AddStep(StringDecoder.GetString(994734602));
        GetHistory().Commit();
    }

    public SortedObservableList<OffsetKind> DropPanel()
    {
        return SortedObservableList<OffsetKind>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994734633)), StringDecoder.GetString(994734786), StringDecoder.GetString(994734786), StringDecoder.GetString(994818859), null), OffsetSource, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[1]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994734821)), StringDecoder.GetString(994734750), string.Empty, string.Empty, null), (IEnumerable selecteditems) =>
            {
                OffsetKind offset = new OffsetKind(OffsetSource, GetNodeRoot().GetOwnerNode(), GetHistory(), OffsetTemplates.FirstOrDefault<OffsetTemplate>(), null, 0.0, 0.0, GetDefaultRoot(), 0, 1.0, 1.0, GetDefaultRoot(), 0, inventoryC, 0, inventoryC, 0, ArcMode.Closed, 100.0, 1.0, 0.0, false, true, null, null);
                offset.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, GetUniqueName(OffsetSource, StringDecoder.GetString(994734754), 1, false, true, string.Empty));
                GetHistory().AddStep(StringDecoder.GetString(994734771));
                GetHistory().Commit();
            }, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    public MergedCollection<AreaRef> UIListSlabs()
    {
        return MergedCollection<AreaRef>.Create(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994735447)), StringDecoder.GetString(994735368), StringDecoder.GetString(994735368), StringDecoder.GetString(994818859), null), true, CaseTextSource, false, null, DelegateCache.Instance.GetLabel, null, new IEnumerable<AreaRef>[]
        {
            OffsetSource,
            ChartSource
        });
    }

    public SortedObservableList<ItemCalcer> SlabWithRebar()
    {
        return SortedObservableList<ItemCalcer>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994735383)), StringDecoder.GetString(994773995), StringDecoder.GetString(994773995), StringDecoder.GetString(994818859), null), ItemCalcers, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[1]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994735560)), StringDecoder.GetString(994735613), string.Empty, string.Empty, null), AddSlabWithRebar, StringDecoder.GetString(994774351), null, string.Empty)
        }, null, null, null, false);
    }

    private void AddSlabWithRebar(IEnumerable selecteditems)
    {
        new FilterReport(ItemCalcers, this, GetUniqueName(ItemCalcers, StringDecoder.GetString(994735499), 1, false, true, string.Empty));
        GetHistory().AddStep(StringDecoder.GetString(994735514));
        GetHistory().Commit();
    }

    public SortedObservableList<FilterContext> UIList_Groups()
    {
        return GetFilterList();
    }

    public SortedObservableList<FilterContext> UIList_Groups_Frame()
    {
        return frameRule.GetFilterList();
    }

    public MergedCollection<FilterContext> UIList_Groups_Slab()
    {
        return MergedCollection<FilterContext>.Create(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994735521)), StringDecoder.GetString(994735194), StringDecoder.GetString(994735194), StringDecoder.GetString(994818859), null), true, CaseTextSource, false, null, null, null, new IEnumerable<FilterContext>[]
        {
            GetFilters(),
            frameRule.GetFilters()
        });
    }
}
