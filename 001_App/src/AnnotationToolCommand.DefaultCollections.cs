/*
 * Fills in whatever a command's data lacks after creation or loading: three numeric node values,
 * many owned item collections, and starter items for some of those collections. Each
 * initialization step is guarded by a null or IsValid check, so existing data is not replaced and
 * a second call only completes what is still missing. Starter items are built with their target
 * collection and this command as the first two constructor arguments. Several of them are then
 * given literal values or weighted CaseOffset entries and enabled. Once every collection exists,
 * the method builds the scene, applies calculation rules, patches TermEquation blocks and finally
 * defers to the base class.
 */
using System;
using System.Linq;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    /// <summary>
    /// Every collection field must be non-null before BuildScene and ApplyCalcRules run near the
    /// end. base.ApplyDefaults is called only after this class's own defaults, so base logic sees
    /// the command fully populated.
    /// </summary>
    internal override void ApplyDefaults()
    {
        // Each of the three node defaults is written only when IsValid reports no usable value, so
        // a value loaded from stored data survives. Every literal in this method is set with
        // record: false.
        if (!this.IsValid(FactorNode))
        {
            this.SetCalcerLiteral(FactorNode, record: false, 3.1);
        }
        if (!this.IsValid(ScaleNode))
        {
            this.SetCalcerLiteral(ScaleNode, record: false, 1.0);
        }
        if (!this.IsValid(DistanceNode))
        {
            this.SetCalcerLiteral(DistanceNode, record: false, 2.5);
        }
        // enemies and allies are the only item collections here created with true as the second
        // constructor argument; all the others pass false.
        if (this.enemies == null)
        {
            this.enemies = new ItemCollection<EntityBase>(this, true, this.GetContext());
        }
        if (this.allies == null)
        {
            this.allies = new ItemCollection<EntityBase>(this, true, this.GetContext());
        }
        if (this.tileIndex == null)
        {
            // tileIndex is a CalcerHolder rather than an ItemCollection, and its constructor takes
            // the context before two false flags, unlike the collection constructors around it.
            this.tileIndex = new CalcerHolder<DimensionLayout>(this, this.GetContext(), false, false);
        }
        if (this.Containers == null)
        {
            this.Containers = new ItemCollection<BuildingElement>(this, false, this.GetContext());
        }
        if (this.ElementRules == null)
        {
            this.ElementRules = new ItemCollection<StoryInfo>(this, false, this.GetContext());
        }
        // Starter items are added only inside the null branch. A CalcerSource that was loaded but
        // is empty therefore stays empty, unlike PrimarySource further down.
        if (this.CalcerSource == null)
        {
            this.CalcerSource = new ItemCollection<NamedItem3>(this, false, this.GetContext());
            // The AngleKeys instance is never stored in a field. Passing CalcerSource as the first
            // argument is its only link to this command in the code here, and its DisplayColor
            // literal is set directly on the new object.
            new AngleKeys(
                this.CalcerSource,
                this,
                StringDecoder.GetString(994825198),
                20.0,
                20.0,
                (ConvertedValue)null,
                false,
                false).SetCalcerLiteral(CalcerKeys2.DisplayColor, record: false, new ValueTuple<bool, byte, byte, byte, byte>(item1: true, item2: 255, item3: 0, item4: 255, item5: 0));
        }
        if (this.CalcerOptions == null)
        {
            CalcerOptions = new ItemCollection<RequestHandlerBase>(this, false, this.GetContext());
            // Both elements get 20.0, a null argument and FaceKind.Top, but different names. The
            // first uses the same name argument as the AngleKeys and MarkerPlot defaults; the
            // second uses the same one as the default SectionItem.
            CalcElementBase firstElement = new CalcElementBase(
                this.CalcerOptions,
                this,
                StringDecoder.GetString(994825198),
                20.0,
                null,
                FaceKind.Top);
            CalcElementBase secondElement = new CalcElementBase(
                this.CalcerOptions,
                this,
                StringDecoder.GetString(994825215),
                20.0,
                null,
                FaceKind.Top);
            firstElement.SetCalcerLiteral(CalcerKeys2.DisplayColor, record: false, new ValueTuple<bool, byte, byte, byte, byte>(item1: true, item2: 255, item3: 0, item4: 255, item5: 0));
            // The second element's DisplayColor tuple differs from the one given to every other
            // item that receives DisplayColor in this method, which is (true, 255, 0, 255, 0).
            secondElement.SetCalcerLiteral(CalcerKeys2.DisplayColor, record: false, new ValueTuple<bool, byte, byte, byte, byte>(item1: true, item2: 150, item3: 0, item4: 0, item5: 255));
        }
        if (this.ChartItemSource == null)
        {
            this.ChartItemSource = new ItemCollection<PersistentBase>(this, false, this.GetContext());
            new MarkerPlot(
                this.ChartItemSource,
                this,
                StringDecoder.GetString(994825198),
                20.0,
                null).SetCalcerLiteral(CalcerKeys2.DisplayColor, record: false, new ValueTuple<bool, byte, byte, byte, byte>(item1: true, item2: 255, item3: 0, item4: 255, item5: 0));
        }
        if (this.ResultsDetailList == null)
        {
            this.ResultsDetailList = new ItemCollection<NamedItem3>(this, false, this.GetContext());
        }
        if (this.ConnectionRules == null)
        {
            this.ConnectionRules = new ItemCollection<NamedItem3>(this, false, this.GetContext());
        }
        if (this.RequestHandlers == null)
        {
            this.RequestHandlers = new ItemCollection<RequestHandlerBase>(this, false, this.GetContext());
        }
        if (this.PersistentItems == null)
        {
            this.PersistentItems = new ItemCollection<PersistentBase>(this, false, this.GetContext());
        }
        if (this.AuxiliaryItems == null)
        {
            this.AuxiliaryItems = new ItemCollection<PanelItem>(this, false, this.GetContext());
        }
        if (this.buildings == null)
        {
            this.buildings = new ItemCollection<ConvertedValue>(this, false, this.GetContext());
            // The numeric arguments are passed exactly as written. This Dimension is the only
            // starter item in buildings, and it is enabled right after construction.
            Dimension dimension = new Dimension(
                this.buildings,
                this,
                StringDecoder.GetString(994740077),
                0.00785,
                2.03890213E+06,
                0.3,
                1.17E-05,
                2447.32,
                3772.95,
                2936.78,
                4527.54,
                false);
            dimension.SetEnabled(true);
        }
        if (this.SectionItems == null)
        {
            this.SectionItems = new ItemCollection<SectionItem>(this, false, this.GetContext());
            new SectionItem(
                this.SectionItems,
                this,
                StringDecoder.GetString(994825215),
                (CalcerBase)null); // no section to copy from (the named constructor, not the host list)
        }
        if (this.ElementChecks == null)
        {
            this.ElementChecks = new ItemCollection<CheckTarget>(this, false, this.GetContext());
        }
        if (this.DeflectionRules == null)
        {
            this.DeflectionRules = new ItemCollection<BuildingLevel>(this, false, this.GetContext());
        }
        if (this.Processors == null)
        {
            this.Processors = new ItemCollection<GroupCalcerBase>(this, false, this.GetContext());
        }
        if (this.ColumnRules == null)
        {
            this.ColumnRules = new ItemCollection<Rebar>(this, false, this.GetContext());
        }
        if (this.Columns == null)
        {
            this.Columns = new ItemCollection<LoadCaseElement>(this, false, this.GetContext());
        }
        if (this.Blocks == null)
        {
            this.Blocks = new ItemCollection<Assignment>(this, false, this.GetContext());
        }
        if (this.valves == null)
        {
            this.valves = new ItemCollection<IPathSegment>(this, false, this.GetContext());
        }
        if (this.BuildingStore == null)
        {
            this.BuildingStore = new ItemCollection<Annotation2>(this, false, this.GetContext());
        }
        if (this.Annotations == null)
        {
            this.Annotations = new ItemCollection<Annotation2>(this, false, this.GetContext());
        }
        if (this.parentLayer == null)
        {
            this.parentLayer = new ItemCollection<Annotation2>(this, false, this.GetContext());
        }
        if (this.Elements == null)
        {
            this.Elements = new ItemCollection<Annotation2>(this, false, this.GetContext());
        }
        if (this.braceRows == null)
        {
            this.braceRows = new ItemCollection<Annotation2>(this, false, this.GetContext());
        }
        if (this.PrimaryItems == null)
        {
            this.PrimaryItems = new ItemCollection<DynamicResult30>(this, false, this.GetContext());
        }
        if (this.SecondaryItems == null)
        {
            this.SecondaryItems = new ItemCollection<SecondaryModel>(this, false, this.GetContext());
        }
        if (this.TertiaryItems == null)
        {
            this.TertiaryItems = new ItemCollection<CaseRule>(this, false, this.GetContext());
        }
        if (this.SecondarySource == null)
        {
            this.SecondarySource = new ItemCollection<ArgSet>(this, false, this.GetContext());
            // Three ArgSets are added. Each takes a name, a ColorFactory value, a DisplayMode and
            // an empty host array, then receives weighted CaseOffset entries before
            // SetEnabled(true). The secondary pair (7,2,1) with 2.0 and (4,2,1) with 1.0 repeats
            // in all three sets, in each BandPlot's upper factors and in the AreaPlot's first
            // factors, so changing that pair means editing every copy.
            ArgSet firstArgs = new ArgSet(
                this.SecondarySource,
                this,
                StringDecoder.GetString(994740088),
                ColorFactory.Create(1, 4),
                DisplayMode.Extended,
                Array.Empty<Dialogs.ICalcerHost>());
            // firstArgs is the only set created with DisplayMode.Extended. Its primary group holds
            // three entries: (4,3,1) weighted 7.0, (3,2,1) weighted 3.0 and (20,7,1) weighted 2.0.
            firstArgs.PrimaryGroup.AddItem(CaseOffset.Create(4, 3, 1), 7.0);
            firstArgs.PrimaryGroup.AddItem(CaseOffset.Create(3, 2, 1), 3.0);
            firstArgs.PrimaryGroup.AddItem(CaseOffset.Create(20, 7, 1), 2.0);
            firstArgs.SecondaryGroup.AddItem(CaseOffset.Create(7, 2, 1), 2.0);
            firstArgs.SecondaryGroup.AddItem(CaseOffset.Create(4, 2, 1), 1.0);
            firstArgs.SetEnabled(true);
            ArgSet secondArgs = new ArgSet(
                this.SecondarySource,
                this,
                StringDecoder.GetString(994739971),
                ColorFactory.Create(1, 4),
                DisplayMode.Default,
                Array.Empty<Dialogs.ICalcerHost>());
            // Only the second set gets IsActiveProperty and MaterialProperty literals here. The
            // first and third sets keep whatever their constructor leaves for these keys.
            secondArgs.SetCalcerLiteral(ArgSet.IsActiveProperty, record: false, true);
            secondArgs.SetCalcerLiteral(ArgSet.MaterialProperty, record: false, new DynamicResultC(DisplayMode.Default));
            secondArgs.PrimaryGroup.AddItem(CaseOffset.Create(3, 2, 1), 3.0);
            secondArgs.PrimaryGroup.AddItem(CaseOffset.Create(4, 5, 1), 2.0);
            secondArgs.SecondaryGroup.AddItem(CaseOffset.Create(7, 2, 1), 2.0);
            secondArgs.SecondaryGroup.AddItem(CaseOffset.Create(4, 2, 1), 1.0);
            secondArgs.SetEnabled(true);
            // thirdArgs uses ColorFactory.Create(1, 1) where the other two sets use (1, 4). Its
            // primary group is the largest, with four entries, led by (4,3,1) weighted 12.0.
            ArgSet thirdArgs = new ArgSet(
                this.SecondarySource,
                this,
                StringDecoder.GetString(994740030),
                ColorFactory.Create(1, 1),
                DisplayMode.Default,
                Array.Empty<Dialogs.ICalcerHost>());
            thirdArgs.PrimaryGroup.AddItem(CaseOffset.Create(4, 3, 1), 12.0);
            thirdArgs.PrimaryGroup.AddItem(CaseOffset.Create(3, 8, 1), 1.0);
            thirdArgs.PrimaryGroup.AddItem(CaseOffset.Create(3, 2, 1), 3.0);
            thirdArgs.PrimaryGroup.AddItem(CaseOffset.Create(6, 7, 1), 2.0);
            thirdArgs.SecondaryGroup.AddItem(CaseOffset.Create(7, 2, 1), 2.0);
            thirdArgs.SecondaryGroup.AddItem(CaseOffset.Create(4, 2, 1), 1.0);
            thirdArgs.SetEnabled(true);
        }

        if (this.CalcerListSource == null)
        {
            this.CalcerListSource = new ItemCollection<BandPlot>(this, false, this.GetContext());
            // All three BandPlots get the same upper pair, but their lower factors vary. The first
            // has (3,2,1) with 3.0 and (4,5,1) with 2.0, the second has only (3,2,1) with 3.0, and
            // the third repeats its upper pair, so its lower and upper sets are equal.
            BandPlot firstBand = new BandPlot(
                this.CalcerListSource,
                this,
                StringDecoder.GetString(994740189),
                Array.Empty<Dialogs.ICalcerHost>());
            firstBand.UpperFactors.Add(CaseOffset.Create(7, 2, 1), 2.0);
            firstBand.UpperFactors.Add(CaseOffset.Create(4, 2, 1), 1.0);
            firstBand.LowerFactors.Add(CaseOffset.Create(3, 2, 1), 3.0);
            firstBand.LowerFactors.Add(CaseOffset.Create(4, 5, 1), 2.0);
            firstBand.SetEnabled(true);
            BandPlot secondBand = new BandPlot(
                this.CalcerListSource,
                this,
                StringDecoder.GetString(994740214),
                Array.Empty<Dialogs.ICalcerHost>());
            secondBand.UpperFactors.Add(CaseOffset.Create(7, 2, 1), 2.0);
            secondBand.UpperFactors.Add(CaseOffset.Create(4, 2, 1), 1.0);
            secondBand.LowerFactors.Add(CaseOffset.Create(3, 2, 1), 3.0);
            secondBand.SetEnabled(true);
            BandPlot thirdBand = new BandPlot(
                this.CalcerListSource,
                this,
                StringDecoder.GetString(994740131),
                Array.Empty<Dialogs.ICalcerHost>());
            thirdBand.UpperFactors.Add(CaseOffset.Create(7, 2, 1), 2.0);
            thirdBand.UpperFactors.Add(CaseOffset.Create(4, 2, 1), 1.0);
            thirdBand.LowerFactors.Add(CaseOffset.Create(7, 2, 1), 2.0);
            thirdBand.LowerFactors.Add(CaseOffset.Create(4, 2, 1), 1.0);
            thirdBand.SetEnabled(true);
        }
        if (this.ListSource == null)
        {
            this.ListSource = new ItemCollection<ListEntry>(this, false, this.GetContext());
        }
        if (this.PrimarySource == null)
        {
            this.PrimarySource = new ItemCollection<SourceItem>(this, false, this.GetContext());
        }
        // This check sits outside the null branch, unlike the other starter blocks. An empty
        // PrimarySource, whether newly created or loaded, gets a SourceItem on every call, while a
        // non-empty one is left untouched.
        if (!this.PrimarySource.Any())
        {
            new SourceItem(
                this.PrimarySource,
                this,
                CreateUniqueName(
                    this.PrimarySource,
                    StringDecoder.GetString(994810464),
                    1,
                    false,
                    true,
                    string.Empty),
                Array.Empty<Dialogs.ICalcerHost>());
        }
        if (this.TertiarySource == null)
        {
            this.TertiarySource = new ItemCollection<AxisKind3>(this, false, this.GetContext());
            // The AreaPlot's first and second factor lists copy firstBand's upper and lower
            // entries. Its third list uses (7,2,1) and (4,2,1), both weighted 1.0, and it is the
            // only item built with ColorFactory.Create(3, 3).
            AreaPlot areaPlot = new AreaPlot(
                this.TertiarySource,
                this,
                StringDecoder.GetString(994739800),
                ColorFactory.Create(3, 3),
                Array.Empty<Dialogs.ICalcerHost>());
            areaPlot.FirstFactors.Add(CaseOffset.Create(7, 2, 1), 2.0);
            areaPlot.FirstFactors.Add(CaseOffset.Create(4, 2, 1), 1.0);
            areaPlot.SecondFactors.Add(CaseOffset.Create(3, 2, 1), 3.0);
            areaPlot.SecondFactors.Add(CaseOffset.Create(4, 5, 1), 2.0);
            areaPlot.ThirdFactors.Add(CaseOffset.Create(7, 2, 1), 1.0);
            areaPlot.ThirdFactors.Add(CaseOffset.Create(4, 2, 1), 1.0);
            areaPlot.SetEnabled(true);
        }
        if (this.OrderedSteps == null)
        {
            this.OrderedSteps = new ItemCollection<ColumnDrawingBase>(this, false, this.GetContext());
        }
        if (this.FinalSteps == null)
        {
            this.FinalSteps = new ItemCollection<BlockSource>(this, false, this.GetContext());
        }
        if (this.DimensionLayers1 == null)
        {
            this.DimensionLayers1 = new ItemCollection<DimensionLayer>(this, false, this.GetContext());
        }
        if (this.DimensionLayers2 == null)
        {
            this.DimensionLayers2 = new ItemCollection<DimensionLayer>(this, false, this.GetContext());
        }
        if (this.DimensionLayers3 == null)
        {
            this.DimensionLayers3 = new ItemCollection<DimensionLayer>(this, false, this.GetContext());
        }
        if (this.DimensionLayers4 == null)
        {
            this.DimensionLayers4 = new ItemCollection<DimensionLayer>(this, false, this.GetContext());
        }
        if (this.DimensionLayers5 == null)
        {
            this.DimensionLayers5 = new ItemCollection<DimensionLayer>(this, false, this.GetContext());
        }
        if (this.DimensionLayers6 == null)
        {
            this.DimensionLayers6 = new ItemCollection<DimensionLayer>(this, false, this.GetContext());
        }
        if (this.Entries == null)
        {
            this.Entries = new ItemCollection<CalcEntry>(this, false, this.GetContext());
        }
        if (this.AreaList == null)
        {
            this.AreaList = new ItemCollection<SectionItem>(this, false, this.GetContext());
        }
        if (this.TendonRules == null)
        {
            this.TendonRules = new ItemCollection<GridSheet>(this, false, this.GetContext());
            // This GridSheet is added only when TendonRules is newly created. It is the item the
            // GridNode default below picks up.
            new GridSheet(
                this.TendonRules,
                this,
                StringDecoder.GetString(994768236));
        }
        if (this.CalcItems == null)
        {
            this.CalcItems = new ItemCollection<CalcItemBase>(this, false, this.GetContext());
        }
        // This must follow the TendonRules block, which guarantees that the collection is
        // non-null. FirstOrDefault yields null when TendonRules was loaded empty, so GridNode can
        // still be set to null here.
        if (!this.IsValid(GridNode))
        {
            this.SetCalcerLiteral(GridNode, record: false, this.TendonRules.FirstOrDefault());
        }
        // DesignSheets gets one DesignSheet only when newly created; StrutRules and the
        // collections after it start empty.
        if (this.DesignSheets == null)
        {
            this.DesignSheets = new ItemCollection<DesignSheet>(this, false, this.GetContext());
            new DesignSheet(
                this.DesignSheets,
                this,
                StringDecoder.GetString(994739833));
        }
        if (this.StrutRules == null)
        {
            this.StrutRules = new ItemCollection<ModelSheet>(this, false, this.GetContext());
        }
        if (this.BindingSources == null)
        {
            this.BindingSources = new ItemCollection<ArgumentInfo>(this, false, this.GetContext());
        }
        if (this.LabelSource == null)
        {
            this.LabelSource = new ItemCollection<NodeMerger>(this, false, this.GetContext());
        }
        if (this.TableSource == null)
        {
            this.TableSource = new ItemCollection<IFlaggedElement>(this, false, this.GetContext());
        }
        if (this.ChartSource == null)
        {
            this.ChartSource = new ItemCollection<ArcEntity>(this, false, this.GetContext());
        }
        if (this.Offsets == null)
        {
            this.Offsets = new ItemCollection<OffsetKind>(this, false, this.GetContext());
        }
        if (this.ItemCalcers == null)
        {
            this.ItemCalcers = new ItemCollection<ItemCalcer>(this, false, this.GetContext());
        }
        // BuildScene and ApplyCalcRules run on every call, not only when something was missing,
        // and only after every collection and starter item above is in place.
        this.BuildScene();
        this.ApplyCalcRules(null);
        // ToArray takes a snapshot of the TermEquation blocks, so setting literals inside the loop
        // does not walk the live Blocks collection. Assignments of other types are skipped.
        foreach (Assignment p in this.Blocks.Where((Assignment b) => b is TermEquation).ToArray())
        {
            // Only blocks whose FlagKey is not valid are touched, and the value written is an
            // explicit null literal. Valid flags are left as they are.
            if (!p.IsValid(TermEquation.FlagKey))
            {
                p.SetCalcerLiteral(TermEquation.FlagKey, record: false, null);
            }
        }
        // Called last, so any base-class defaults run against a command whose own values and
        // collections are already set up.
        base.ApplyDefaults();
    }
}
