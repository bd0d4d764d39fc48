/*
 * Fills a structural model with its default content, creating each missing piece in place: rule
 * objects that resolve keys through one another, materials and rebars, details, section profiles,
 * designs, decks, walls, openings, load factors, mass weights, supports and load combinations.
 * Each creation step is guarded by a null field, an empty or short collection, or the absence of
 * an item of a given kind, so running it on a loaded model only adds what is absent. Order
 * matters: frameRule precedes the rules that resolve through it, the material holders precede the
 * rebars and designs that take their primary item, and spanRule and pierRule are set before the
 * details and designs that read them. Content meant only for new models is gated by isNewModel,
 * which is cleared at the end, and the Update calls run after all defaults exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using devDept.Geometry;
using Dialogs;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    /// <summary>
    /// Can run more than once on the same model; a second call finds the fields set and the
    /// collections filled, so it mainly re-applies the SectionKey paths on wallRule and beamRule
    /// and runs the Update and cleanup steps.
    /// </summary>
    private void BuildScene()
    {
        // The collection must exist before materialRule, because the MaterialGroup constructor
        // takes it as its container.
        if (materialGroups == null) {
            materialGroups = new ItemCollection<MaterialGroup>(this, false, GetDocument());
        }
        if (materialRule == null) {
            materialRule = new MaterialGroup(materialGroups, this, StringDecoder.GetString(994814032), true);
            materialRule.SetProtected(true);
        }
        // Gives frameRule a literal Amount of 300 and points OwnerKey at this entity; slabRule,
        // wallRule and beamRule below resolve their SectionKey and OwnerKey through it, so it has
        // to be created first.
        if (frameRule == null) {
            frameRule = new WeatherState(this, GetDocument());
            frameRule.SetCalcerLiteral(StoryInfo.Amount, false, 300);
            frameRule.SetCalcerLiteral(OwnerKey, false, this);
            // The FilterContext is not stored in any field; it is built in frameRule's own
            // container with a name from MakeUniqueName, so any effect it has comes from its
            // constructor.
            new FilterContext(frameRule.GetContainer(), frameRule, MakeUniqueName(frameRule.GetContainer(), StringDecoder.GetString(994773383), 1, true, true, string.Empty), StringDecoder.GetString(994736088), Literal, 0d, new CastQueryBuilder(this), SectionKey, new CalcerKey[0], StringDecoder.GetString(994736005), false, false);
        }
        if (generalRule == null) {
            generalRule = new CalcerKeys2(this, GetDocument());
            generalRule.SetCalcerLiteral(OwnerKey, false, this);
        }
        if (columnRule == null) {
            columnRule = new CalcerKeys2(this, GetDocument());
            columnRule.SetCalcerLiteral(OwnerKey, false, this);
        }
        // SectionKey is resolved by following FrameRuleKey, and OwnerKey by following FrameRuleKey
        // then OwnerKey, so both values come from frameRule rather than being stored here.
        if (slabRule == null) {
            slabRule = new WeatherState(this, GetDocument());
            slabRule.SetCalcerLiteral(FrameRuleKey, true, frameRule);
            slabRule.SetCalcerPath(SectionKey, true, string.Empty, new CalcerKey[] { FrameRuleKey });
            slabRule.SetCalcerPath(OwnerKey, true, string.Empty, new CalcerKey[] { FrameRuleKey, OwnerKey });
        }
        // A new wallRule is linked to frameRule like slabRule, then enabled, with its fill, line
        // and texture cleared to null.
        if (wallRule == null) {
            wallRule = new CalcerKeys2(this, GetDocument());
            wallRule.SetCalcerLiteral(FrameRuleKey, true, frameRule);
            wallRule.SetCalcerPath(SectionKey, true, string.Empty, new CalcerKey[] { FrameRuleKey });
            wallRule.SetCalcerPath(OwnerKey, true, string.Empty, new CalcerKey[] { FrameRuleKey, OwnerKey });
            wallRule.SetCalcerLiteral(CalcerBase.EnabledKey, false, true);
            wallRule.SetCalcerLiteral(SceneObject.FillKey, false, null);
            wallRule.SetCalcerLiteral(SceneObject.LineKey, false, null);
            wallRule.SetCalcerLiteral(SceneObject.TextureKey, false, null);
        } else {
            wallRule.SetCalcerPath(SectionKey, true, string.Empty, new CalcerKey[] { FrameRuleKey });
        }
        // Paths here start at WallRuleKey, so FrameRuleKey, SectionKey and OwnerKey resolve
        // through the chain braceRule to wallRule to frameRule; wallRule must therefore be set
        // before this block.
        if (braceRule == null) {
            braceRule = new CalcerKeys2(this, GetDocument());
            braceRule.SetCalcerLiteral(WallRuleKey, false, wallRule);
            braceRule.SetCalcerPath(FrameRuleKey, true, string.Empty, new CalcerKey[] { WallRuleKey, FrameRuleKey });
            braceRule.SetCalcerPath(SectionKey, true, string.Empty, new CalcerKey[] { WallRuleKey, SectionKey });
            braceRule.SetCalcerPath(OwnerKey, true, string.Empty, new CalcerKey[] { WallRuleKey, OwnerKey });
        }
        // Besides the frameRule link, beamRule gets a literal ItemCountKey string; as with
        // wallRule, an existing beamRule has only its SectionKey path reapplied.
        if (beamRule == null) {
            beamRule = new CalcerKeys2(this, GetDocument());
            beamRule.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, StringDecoder.GetString(994777077));
            beamRule.SetCalcerLiteral(FrameRuleKey, false, frameRule);
            beamRule.SetCalcerPath(SectionKey, true, string.Empty, new CalcerKey[] { FrameRuleKey });
            beamRule.SetCalcerPath(OwnerKey, true, string.Empty, new CalcerKey[] { FrameRuleKey, OwnerKey });
        } else {
            beamRule.SetCalcerPath(SectionKey, true, string.Empty, new CalcerKey[] { FrameRuleKey });
        }
        // A protected BuildingLevel in levels, created with 0 and -0.5 and the colour RGB (0, 166,
        // 250).
        if (inventoryC == null) {
            inventoryC = new BuildingLevel(levels, this, StringDecoder.GetString(994736027), CalcCellKind.Default, 0d, -0.5, Color.FromRgb(0, 166, 250), null);
            inventoryC.SetProtected(true);
        }
        // Each holder below is created with exactly one item; later steps read that item back
        // through GetPrimary, so jointSet, highGradeSet and frameSet must be filled before the
        // rebar, design, wall and area steps.
        if (nodeSet == null) {
            nodeSet = new CalcerHolder<ConvertedValue>(this, GetDocument(), false, false);
            ConvertedValue steel = new ConvertedValue((EntityContainer)buildings, this, StringDecoder.GetString(994736056), new CalcerTypeCode(CalcerTypeCodeValue.Steel), new CalcerUnitSystem(CalcerUnitSystemValue.Metric), true, true, 0d, 2.038902e+06, 0.3, 1.17e-05);
            nodeSet.Add(steel);
        }
        if (currentPlayer == null) {
            currentPlayer = new ElementCheck((EntityContainer)ElementChecks, this, StringDecoder.GetString(994735692));
            currentPlayer.SetProtected(true);
        }
        if (loadCaseRule == null) {
            loadCaseRule = new CaseRule(TertiaryItems, this, StringDecoder.GetString(994735683), false, Array.Empty<ICalcerHost>());
            loadCaseRule.SetProtected(true);
        }
        if (jointSet == null) {
            jointSet = new CalcerHolder<ConcreteMaterial>(this, GetDocument(), false, false);
            ConcreteMaterial concrete = new ConcreteMaterial((EntityContainer)buildings, this, StringDecoder.GetString(994735706), 0.0025, 218751d, 0.2, 9.9e-06, 210d);
            jointSet.Add(concrete);
        }
        if (areaSet == null) {
            areaSet = new CalcerHolder<Dimension>(this, GetDocument(), false, false);
            Dimension structuralSteel = new Dimension((EntityContainer)buildings, this, StringDecoder.GetString(994735721), 0.00785, 2.03890213e+06, 0.3, 1.17e-05, 2447.32, 3772.95, 2814.42, 4338.89, false);
            areaSet.Add(structuralSteel);
        }
        if (highGradeSet == null) {
            highGradeSet = new CalcerHolder<Dimension>(this, GetDocument(), false, false);
            Dimension highGradeBar = new Dimension((EntityContainer)buildings, this, StringDecoder.GetString(994735735), 0.00785, 2.03890213e+06, 0.3, 1.17e-05, 4078.86, 6118.3, 4078.86, 6118.3, true);
            highGradeSet.Add(highGradeBar);
        }
        if (frameSet == null) {
            frameSet = new CalcerHolder<Dimension>(this, GetDocument(), false, false);
            Dimension mildBar = new Dimension((EntityContainer)buildings, this, StringDecoder.GetString(994735624), 0.00785, 2.03890213e+06, 0.3, 1.17e-05, 3059.15, 5098.58, 3059.15, 5098.58, true);
            frameSet.Add(mildBar);
        }
        // The whole rebar table is added when fewer than two bars exist: four Smooth bars on
        // frameSet's primary item and thirteen Deformed bars on highGradeSet's primary item, 17 in
        // all. With one bar already present, the count after this block is 18.
        if (rebars.GetCount() < 2) {
            Rebar spanBar = null;
            Rebar pierBar = null;
            // The diameters are literal tuple values, so the exact comparison with 1d picks the
            // third smooth bar as spanBar.
            foreach (var (nameCode, diameter) in new[] { (994735618, 0.6), (994735637, 0.8), (994735660, 1d), (994735654, 1.2) }) {
                Rebar bar = new Rebar(rebars, this, StringDecoder.GetString(nameCode), CaseAnchor.Standard, CaseLayer.Smooth, diameter, frameSet.GetPrimary());
                if (diameter == 1d) {
                    spanBar = bar;
                }
            }
            foreach (var (nameCode, diameter) in new[] { (994735672, 1.4), (994735666, 1.6), (994735812, 1.8), (994735838, 2d), (994735824, 2.2), (994735850, 2.5), (994735868, 2.8), (994735862, 3d), (994735752, 3.2), (994735746, 3.4), (994735764, 3.6), (994735790, 3.8), (994735776, 4d) }) {
                Rebar bar = new Rebar(rebars, this, StringDecoder.GetString(nameCode), CaseAnchor.Standard, CaseLayer.Deformed, diameter, highGradeSet.GetPrimary());
                // Likewise 1.8 picks the third deformed bar as pierBar.
                if (diameter == 1.8) {
                    pierBar = bar;
                }
            }
            // spanRule and pierRule are assigned only inside this block; when the block is skipped
            // they keep whatever they already hold, and the detail, design and scenario steps
            // below read them either way.
            spanRule = spanBar;
            spanRule.SetProtected(true);
            pierRule = pierBar;
            pierRule.SetProtected(true);
            // These details are created only together with a fresh rebar table; the
            // PointSeriesNode gets the two points (0, -10) and (0, 10), and the three
            // PlateSections differ only in SectionKind: Solid, Ribbed and Waffle.
            new SettingKey(details, this, StringDecoder.GetString(994735802), pierBar);
            new PointSeriesNode(details, this, StringDecoder.GetString(994736458), spanBar, 5d, RangeKind.Fixed, 5d, 90d, RangeKind.Fixed, 5d, 90d, new Point2D[] { new Point2D(0d, -10d), new Point2D(0d, 10d) });
            new PlateSection(details, this, StringDecoder.GetString(994736470), 10d, GetLookupTable(), SectionKind.Solid, false, true);
            new PlateSection(details, this, StringDecoder.GetString(994736484), 10d, GetLookupTable(), SectionKind.Ribbed, false, true);
            new PlateSection(details, this, StringDecoder.GetString(994736506), 10d, GetLookupTable(), SectionKind.Waffle, false, true);
            new LineLoadCommand(details, this, StringDecoder.GetString(994736392), 10d, GetLookupTable(), false, true);
        }
        // Unlike the block above, these three checks run on every call and each adds its detail
        // only when no detail of that kind is present, so a single missing kind is restored
        // without duplicating the others.
        if (!Enumerable.Any(details, b => b is RiskScenario)) {
            new RiskScenario(details, this, StringDecoder.GetString(994736414), 30d, 30d, GetRecordSet(), pierRule, pierRule, spanRule, 4d, 4d, false, 10d, 10d);
        }
        if (!Enumerable.Any((IEnumerable<NamedItem3>)details, DelegateCache.Instance.IsArcEdge)) {
            new Point2DSeries(details, this, StringDecoder.GetString(994736421), 30d, GetRecordSet(), pierRule, pierRule, spanRule);
        }
        if (!Enumerable.Any((IEnumerable<NamedItem3>)details, DelegateCache.Instance.IsLineEdge)) {
            new PointCalcField(details, this, StringDecoder.GetString(994736434), 30d, GetRecordSet(), pierRule, pierRule, spanRule, 10d, false, 10d);
        }
        if (profiles == null) {
            profiles = new ItemCollection<Profile>(this, false, GetDocument());
        }
        // Profiles follow the same rule, one per kind; the matching field is assigned only when
        // its profile is created, so for a loaded model it keeps its earlier value.
        if (!Enumerable.Any((IEnumerable<Profile>)profiles, DelegateCache.Instance.IsRectangleProfile)) {
            audioBank = new TimerState(profiles, this, StringDecoder.GetString(994736601));
        }
        if (!Enumerable.Any((IEnumerable<Profile>)profiles, DelegateCache.Instance.IsCircleProfile)) {
            inputMap = new CircleProfile(profiles, this, StringDecoder.GetString(994736526));
        }
        if (!Enumerable.Any((IEnumerable<Profile>)profiles, DelegateCache.Instance.IsPolygonProfile)) {
            scoreBoard = new ArgumentFlags(profiles, this, StringDecoder.GetString(994736557));
        }
        if (!Enumerable.Any((IEnumerable<Profile>)profiles, b => b is AxisKind)) {
            axisProfile = new AxisKind(profiles, this, StringDecoder.GetString(994736216));
        }
        if (!Enumerable.Any((IEnumerable<Profile>)profiles, DelegateCache.Instance.IsTrapezoidProfile)) {
            cameraRig = new PanelParameter(profiles, this, StringDecoder.GetString(994736243));
        }
        if (!Enumerable.Any((IEnumerable<Profile>)profiles, b => b is MapGrid)) {
            timerState = new MapGrid(profiles, this, StringDecoder.GetString(994736174));
        }
        if (!Enumerable.Any((IEnumerable<Profile>)profiles, b => b is ContextKey)) {
            playerStates = new ContextKey(profiles, this, StringDecoder.GetString(994736325));
        }
        if (!Enumerable.Any((IEnumerable<Profile>)profiles, DelegateCache.Instance.IsEllipseProfile)) {
            eventChannel = new RangeConfig(profiles, this, StringDecoder.GetString(994736376));
        }
        // Only the first profile matching IsCompositeProfile is examined; if it is not a
        // LegacyProfile the cast yields null and nothing is removed, and at most one profile is
        // removed per call.
        LegacyProfile legacyProfile = Enumerable.FirstOrDefault(Enumerable.Where((IEnumerable<Profile>)profiles, DelegateCache.Instance.IsCompositeProfile)) as LegacyProfile;
        if (legacyProfile != null) {
            profiles.Remove(legacyProfile);
        }
        if (!Enumerable.Any((IEnumerable<Profile>)profiles, DelegateCache.Instance.IsHollowProfile)) {
            mainUnit = new ResultOption(profiles, this, StringDecoder.GetString(994736301));
        }
        if (!Enumerable.Any((IEnumerable<Profile>)profiles, DelegateCache.Instance.IsRingProfile)) {
            resourcePool = new RingProfile(profiles, this, StringDecoder.GetString(994736984));
        }
        // Sweep profiles live in their own collection, apart from profiles, and get one
        // SweepProfile when none matches IsSweepProfile.
        if (sweepProfiles == null) {
            sweepProfiles = new ItemCollection<Profile>(this, false, GetDocument());
        }
        if (!Enumerable.Any((IEnumerable<Profile>)sweepProfiles, DelegateCache.Instance.IsSweepProfile)) {
            mainBuilding = new SweepProfile(sweepProfiles, this, StringDecoder.GetString(994736911));
        }
        // The three default designs are added only when designs is completely empty; all take
        // jointSet's primary item, and two also take pierRule and spanRule.
        if (!Enumerable.Any((IEnumerable<NamedItem3>)designs)) {
            new ColumnDesign((EntityContainer)designs, this, StringDecoder.GetString(994736936), 30d, 30d, jointSet.GetPrimary(), pierRule, pierRule, spanRule, 3, 3, true, false, 4d, 2d, 2d, false, 10d, 10d, 15d, true, true);
            new BeamDesignResultJob((EntityContainer)designs, this, StringDecoder.GetString(994736953), 30d, 30d, jointSet.GetPrimary(), highGradeSet.GetPrimary(), frameSet.GetPrimary(), 6d, 6d, true, false);
            new BeamDesign((EntityContainer)designs, this, StringDecoder.GetString(994737100), 30d, jointSet.GetPrimary(), pierRule, spanRule, 4d, 6d, true, false, 15d, true);
        }
        // An empty decks collection gets one DeckFilledSection and one Membrane CalcElementBase of
        // 20.
        if (!Enumerable.Any((IEnumerable<RequestHandlerBase>)decks)) {
            new DeckFilledSection(decks, this, StringDecoder.GetString(994737117), DeckKind.Filled);
            new CalcElementBase(decks, this, MakeUniqueName(decks, StringDecoder.GetString(994737105), 1, false, true, string.Empty), 20d, GetRecordSet(), ShellKind.Membrane);
        }
        // defaultSlab is a separate Thin CalcElementBase of 15 in decks, named with MakeUniqueName
        // against the container's current contents, and it is created whenever the field is null,
        // even if decks already holds items.
        if (defaultSlab == null) {
            defaultSlab = new CalcElementBase(decks, this, MakeUniqueName(decks, StringDecoder.GetString(994737124), 1, false, true, string.Empty), 15d, GetRecordSet(), ShellKind.Thin);
            defaultSlab.SetProtected(true);
        }
        // One Thick MarkerPlot of 40 on jointSet's primary item is added when walls is empty.
        if (!Enumerable.Any((IEnumerable<PersistentBase>)walls)) {
            new MarkerPlot(walls, this, StringDecoder.GetString(994737142), 40d, jointSet.GetPrimary(), ShellKind.Thick);
        }
        // Both default openings use CaseOffset.Create(6, 6, 1) and differ only in the final value,
        // 15 against 10.
        if (!Enumerable.Any((IEnumerable<OpeningBase>)openings)) {
            new CancelCaseCommand(openings, this, StringDecoder.GetString(994737026), CaseOffset.Create(6, 6, 1), 15d);
            new CancelCaseCommand(openings, this, StringDecoder.GetString(994737071), CaseOffset.Create(6, 6, 1), 10d);
        }
        // Slots are populated and the layout initialized before the new-model area and design
        // below are added.
        PopulateSlots(isNewModel);
        if (!GetLayout().IsInitialized) {
            GetLayout().Initialize();
        }
        // The remaining sample content is added only when isNewModel is set, so models that
        // already exist do not receive it.
        if (isNewModel && !Enumerable.Any(areas)) {
            new Contour(areas, this, StringDecoder.GetString(994737080), 100d, jointSet.GetPrimary());
        }
        if (isNewModel) {
            if (!Enumerable.Any((IEnumerable<NamedItem3>)designs, DelegateCache.Instance.IsDirectedEdge)) {
                new BeamDesign((EntityContainer)designs, this, StringDecoder.GetString(994732907), 80d, jointSet.GetPrimary(), pierRule, spanRule, 7d, 24d, false, false, 15d, true);
            }
        }
        // Default factors when SecondaryItems is empty: 1.2 for DeadLoad and SuperDeadLoad, 1 for
        // the three live loads and WallLoad, 0.5 for RoofLiveLoad and 0.2 for SnowLoad;
        // CladdingLoad gets no factor here.
        if (SecondaryItems.GetCount() == 0) {
            SecondaryModel factorModel = new SecondaryModel(SecondaryItems, this, StringDecoder.GetString(994736717), Array.Empty<ICalcerHost>());
            factorModel.SetProtected(true);
            factorModel.SetFactor(DeadLoad, 1.2);
            factorModel.SetFactor(SuperDeadLoad, 1.2);
            factorModel.SetFactor(LiveLoad, 1d);
            factorModel.SetFactor(LiveLoadB, 1d);
            factorModel.SetFactor(LiveLoadC, 1d);
            factorModel.SetFactor(RoofLiveLoad, 0.5);
            factorModel.SetFactor(WallLoad, 1d);
            factorModel.SetFactor(SnowLoad, 0.2);
            factorModel.SetProtected(true);
        }
        // Default weights when PrimaryItems is empty: 1 for dead, superimposed dead, wall and
        // cladding loads, 0.2 for the live, roof live and snow loads. The result is stored on this
        // entity under MassSourceKey, so models that already have items keep their own setting.
        if (PrimaryItems.GetCount() == 0) {
            DynamicResult30 massSource = new DynamicResult30(PrimaryItems, this, StringDecoder.GetString(994736729), Array.Empty<ICalcerHost>());
            massSource.SetWeight(DeadLoad, 1d);
            massSource.SetWeight(SuperDeadLoad, 1d);
            massSource.SetWeight(WallLoad, 1d);
            massSource.SetWeight(CladdingLoad, 1d);
            massSource.SetWeight(LiveLoad, 0.2);
            massSource.SetWeight(LiveLoadB, 0.2);
            massSource.SetWeight(LiveLoadC, 0.2);
            massSource.SetWeight(RoofLiveLoad, 0.2);
            massSource.SetWeight(SnowLoad, 0.2);
            SetCalcerLiteral(MassSourceKey, false, massSource);
        }
        // A Comment is added only when no block matches IsNamedEntity; its name also comes from
        // MakeUniqueName.
        if (!Enumerable.Any((IEnumerable<Assignment>)Blocks, DelegateCache.Instance.IsNamedEntity)) {
            new Comment(Blocks, this, MakeUniqueName(Blocks, StringDecoder.GetString(994744244), 1, false, true, string.Empty), RowKind.Normal, CommentStyle.Default, null, Array.Empty<ICalcerHost>());
        }
        // Four SupportConditions cover each combination of AnchorPosition Start or End with the
        // flag true or false.
        if (!Enumerable.Any((IEnumerable<IPathSegment>)valves)) {
            new SupportCondition(valves, this, StringDecoder.GetString(994736748), AnchorPosition.Start, true, Array.Empty<ICalcerHost>());
            new SupportCondition(valves, this, StringDecoder.GetString(994736767), AnchorPosition.Start, false, Array.Empty<ICalcerHost>());
            new SupportCondition(valves, this, StringDecoder.GetString(994736654), AnchorPosition.End, true, Array.Empty<ICalcerHost>());
            new SupportCondition(valves, this, StringDecoder.GetString(994736663), AnchorPosition.End, false, Array.Empty<ICalcerHost>());
        }
        // BuildLadder and BuildCrossLadder take the target collection and a flag, false here and
        // true for braceRows below; BuildStructure takes neither and is called only for
        // BuildingStore.
        if (isNewModel && BuildingStore.GetCount() < 1) {
            BuildLadder(BuildingStore, false, StringDecoder.GetString(994730325), 0.35, 1d, 1d, 1d, true);
            BuildStructure(StringDecoder.GetString(994733508), 0.35, 1d, 1d, 1d, true);
            BuildCrossLadder(BuildingStore, false, StringDecoder.GetString(994730136), 0.35, 1d, 1d, 1d, true);
        }
        if (isNewModel && braceRows.GetCount() < 1) {
            BuildLadder(braceRows, true, StringDecoder.GetString(994730325), 0.35, 1d, 1d, 1d, true);
            BuildCrossLadder(braceRows, true, StringDecoder.GetString(994730136), 0.35, 1d, 1d, 1d, true);
        }
        // Four combinations: GhostLayerFive with LinkedPlotA at +1 and -1, then GhostLayerSeven
        // with +1 and -1. When LinkedPlotB exists, each gets an envelope pairing LinkedPlotA and
        // LinkedPlotB with the same sign as its combination.
        if (isNewModel && parentLayer.GetCount() < 1) {
            string layerPrefix = StringDecoder.GetString(994730943);
            Annotation2 layerCombo1 = CreateCombination((EntityContainer)parentLayer, layerPrefix + StringDecoder.GetString(994730931), 0.2, GhostLayerFive, LinkedPlotA, 1d);
            if (LinkedPlotB != null) {
                AddEnvelope(layerCombo1, layerPrefix + StringDecoder.GetString(994730570), null, false, false, true, new[] { (LinkedPlotA, LinkedPlotB, 1d) });
            }
            Annotation2 layerCombo2 = CreateCombination((EntityContainer)parentLayer, layerPrefix + StringDecoder.GetString(994730589), 0.2, GhostLayerFive, LinkedPlotA, -1d);
            if (LinkedPlotB != null) {
                AddEnvelope(layerCombo2, layerPrefix + StringDecoder.GetString(994730580), null, false, false, true, new[] { (LinkedPlotA, LinkedPlotB, -1d) });
            }
            Annotation2 layerCombo3 = CreateCombination((EntityContainer)parentLayer, layerPrefix + StringDecoder.GetString(994730607), 0.2, GhostLayerSeven, LinkedPlotA, 1d);
            if (LinkedPlotB != null) {
                AddEnvelope(layerCombo3, layerPrefix + StringDecoder.GetString(994730598), null, false, false, true, new[] { (LinkedPlotA, LinkedPlotB, 1d) });
            }
            Annotation2 layerCombo4 = CreateCombination((EntityContainer)parentLayer, layerPrefix + StringDecoder.GetString(994730617), 0.2, GhostLayerSeven, LinkedPlotA, -1d);
            if (LinkedPlotB != null) {
                AddEnvelope(layerCombo4, layerPrefix + StringDecoder.GetString(994730608), null, false, false, true, new[] { (LinkedPlotA, LinkedPlotB, -1d) });
            }
        }
        // Mirrors the parentLayer block with LinkedPlotC and LinkedPlotD; the name suffixes are
        // the same, so the two sets of combinations differ only by their prefix.
        if (isNewModel && Elements.GetCount() < 1) {
            string elementPrefix = StringDecoder.GetString(994731470);
            Annotation2 elementCombo1 = CreateCombination((EntityContainer)Elements, elementPrefix + StringDecoder.GetString(994730931), 0.2, GhostLayerFive, LinkedPlotC, 1d);
            if (LinkedPlotD != null) {
                AddEnvelope(elementCombo1, elementPrefix + StringDecoder.GetString(994730570), null, false, false, true, new[] { (LinkedPlotC, LinkedPlotD, 1d) });
            }
            Annotation2 elementCombo2 = CreateCombination((EntityContainer)Elements, elementPrefix + StringDecoder.GetString(994730589), 0.2, GhostLayerFive, LinkedPlotC, -1d);
            if (LinkedPlotD != null) {
                AddEnvelope(elementCombo2, elementPrefix + StringDecoder.GetString(994730580), null, false, false, true, new[] { (LinkedPlotC, LinkedPlotD, -1d) });
            }
            Annotation2 elementCombo3 = CreateCombination((EntityContainer)Elements, elementPrefix + StringDecoder.GetString(994730607), 0.2, GhostLayerSeven, LinkedPlotC, 1d);
            if (LinkedPlotD != null) {
                AddEnvelope(elementCombo3, elementPrefix + StringDecoder.GetString(994730598), null, false, false, true, new[] { (LinkedPlotC, LinkedPlotD, 1d) });
            }
            Annotation2 elementCombo4 = CreateCombination((EntityContainer)Elements, elementPrefix + StringDecoder.GetString(994730617), 0.2, GhostLayerSeven, LinkedPlotC, -1d);
            if (LinkedPlotD != null) {
                AddEnvelope(elementCombo4, elementPrefix + StringDecoder.GetString(994730608), null, false, false, true, new[] { (LinkedPlotC, LinkedPlotD, -1d) });
            }
        }
        // Service combinations use a ghost factor of 1 and pass no linked plot, so the linked
        // entry is skipped and the 0 factor is never used.
        if (isNewModel && serviceCombos.GetCount() < 1) {
            string servicePrefix = StringDecoder.GetString(994738529);
            CreateCombination((EntityContainer)serviceCombos, servicePrefix + StringDecoder.GetString(994829646), 1d, GhostLayerFive, null, 0d);
            CreateCombination((EntityContainer)serviceCombos, servicePrefix + StringDecoder.GetString(994832160), 1d, GhostLayerSeven, null, 0d);
        }
        if (namedItems == null) {
            namedItems = new ItemCollection<NamedItem4>(this, false, GetDocument());
        }
        if (finalStates == null) {
            finalStates = new ItemCollection<FinalState>(this, false, GetDocument());
        }
        // The four Update calls are made only after every default above has been added.
        UpdateLoadPatterns();
        UpdateCombinations();
        UpdateSections();
        UpdateGroups();
        Enumerable.Count<ChildItem2>(childSource.GetChildren());
        // The owner node is read before inventoryA is detached; the Previous, Next and Category
        // links are cleared, both objects are removed from the source table and detached, and the
        // field is nulled so this runs once.
        if (inventoryA != null) {
            BuildingElement building = inventoryA.GetOwnerNode();
            GetSourceTable().Remove(inventoryA);
            inventoryA.SetCalcerLiteral(StoryInfo.Previous, false, null);
            inventoryA.SetCalcerLiteral(StoryInfo.Next, false, null);
            inventoryA.SetCalcerLiteral(StoryInfo.Category, false, null);
            GetSourceTable().Remove(building);
            building.Detach();
            inventoryA.Detach();
            inventoryA = null;
        }
        // inventoryB is created with 100, with this entity as both container and last argument.
        if (inventoryB == null) {
            inventoryB = new StoryInfo((EntityContainer)this, this, StringDecoder.GetString(994736700), 100d, (object)null, (EntityContainer)this);
        }
        // Clearing the flag here makes later calls skip every isNewModel-only step.
        isNewModel = false;

        // Builds one combination from up to 16 pattern and factor pairs. The four base plots,
        // OffsetPlot and the four marker plots get factor 1; ghost layers one to four, six and
        // sideGhost get ghostFactor; linkedPlot gets linkedFactor. For layerCombo2 that means 0.2
        // on each ghost layer, GhostLayerFive among them, and -1 on LinkedPlotA.
        Annotation2 CreateCombination(EntityContainer container, string name, double ghostFactor, Assignment sideGhost, Assignment linkedPlot, double linkedFactor)
        {
            Annotation2 combination = new Annotation2(container, this, name, false, false, false, false, AnnotationFlags.None, false, false, true);
            (Assignment Pattern, double Factor)[] entries =
            {
                (BasePlotA, 1d), (BasePlotB, 1d), (BasePlotC, 1d), (BasePlotD, 1d),
                (GhostLayerOne, ghostFactor), (GhostLayerTwo, ghostFactor), (GhostLayerThree, ghostFactor), (GhostLayerFour, ghostFactor),
                (GhostLayerSix, ghostFactor), (sideGhost, ghostFactor),
                (OffsetPlot, 1d), (linkedPlot, linkedFactor),
                (MarkerPlotB, 1d), (MarkerPlotC, 1d), (MarkerPlotD, 1d), (MarkerPlotE, 1d)
            };
            // Patterns that are null are skipped, so a combination only gets entries for patterns
            // that exist; a service combination, whose linkedPlot is null, ends up with at most
            // 15.
            foreach (var (pattern, factor) in entries) {
                if (pattern != null) {
                    combination.CreateEntry(pattern, factor, false, false);
                }
            }
            return combination;
        }
    }
}
