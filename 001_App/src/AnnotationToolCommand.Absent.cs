using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using devDept.Eyeshot.Entities;

/// <summary>
/// Members of the building document that its callers name and no partial file holds: other names
/// the decompiler gave to its lists, load cases, history and command set; each points at the
/// member it stands for.
/// </summary>
internal sealed partial class AnnotationToolCommand
{
    // The command set (the document's StopLayout tool context, made in the constructor).
    internal StopLayout CM => clock;

    // The model history (undo steps, snapshots).
    internal CalcerContext GetUndoStack() => GetHistory();
    internal CalcerContext GetUndoManager() => GetHistory();
    internal CalcerContext GetChangeTracker() => GetHistory();
    internal CalcerContext GetSections() => GetHistory();
    internal CalcerContext GetModelOption() => GetHistory();
    internal CalcerContext GetModel() => GetHistory();
    // AddPrimaryItem names the undo step and refreshes through it, as the sibling add handlers do through GetHistory().
    internal CalcerContext GetOwnerView() => GetHistory();

    // The unit and argument settings the values are read through.
    internal ArgumentFlags GetHost() => GetLayout();
    // The hosts the load passes read their settings keys from: the document's one AxisKind (as RegionBuilder2.LoadEntries reads its
    // AxisKind keys from GetCalcEngine()) and its one ChoiceValue holder, the region (the seismic pass reads the four-kind category,
    // default Third = factor 1.0, from GetRegion(); the wind passes switch the same four kinds, default Third = 1.0).
    internal AxisKind GetSettings() => GetCalcEngine();
    internal InputMap GetCategorySettings() => GetRegion();
    internal InputMap GetChoices() => GetRegion();

    // Every scene object of the model, storey by storey: the drawing-wide form of BuildingElement.GetObjects()/GetElements()
    // (each storey's objects), as GetPointPairs (AnnotationToolCommand.Accessors.cs) walks them and their children.
    internal System.Collections.Generic.IEnumerable<SceneObject> GetObjects() => SelectAllItems();
    internal System.Collections.Generic.IEnumerable<SceneObject> GetElements() => SelectAllItems();

    // The document's collections under their other names.
    internal ItemCollection<BuildingLevel> DeflectionRules { get => Levels; set => Levels = value; }
    internal ItemCollection<Rebar> ColumnRules { get => Rebars; set => Rebars = value; }
    internal ItemCollection<Rebar> rebars => Rebars;
    internal ItemCollection<RequestHandlerBase> AreaSections => CalcerOptions;
    internal ItemCollection<NamedItem3> sections => ConnectionRules;
    internal ItemCollection<NamedItem3> SectionProperties => ConnectionRules;
    internal ItemCollection<NamedItem3> FrameSections => ConnectionRules;
    internal ItemCollection<NamedItem3> CalcerKeys => ConnectionRules;
    private ItemCollection<NamedItem3> designs => ConnectionRules;
    private ItemCollection<NamedItem3> details => CalcerSource;
    private ItemCollection<RequestHandlerBase> decks => CalcerOptions;
    private ItemCollection<RequestHandlerBase> Sections => CalcerOptions;
    internal ItemCollection<PersistentBase> WallSections => PersistentItems;
    private ItemCollection<PersistentBase> walls => PersistentItems;
    private ItemCollection<BuildingLevel> levels => Levels;
    private ItemCollection<BuildingLevel> deflectionLevels => Levels;
    private ItemCollection<AreaItem> areas => AreaList;
    private ItemCollection<Annotation2> serviceCombos => Annotations;
    internal ItemCollection<NamedItem4> SeismicRules => seismicRules;
    internal ItemCollection<NamedItem4> PrimaryTags => seismicRules;
    private ItemCollection<NamedItem4> namedItems { get => seismicRules; set => seismicRules = value; }
    internal ItemCollection<FinalState> WindRules => windRules;
    internal ItemCollection<FinalState> SecondaryTags => windRules;
    private ItemCollection<FinalState> finalStates { get => windRules; set => windRules = value; }
    internal ItemCollection<MaterialEntry> ReportRules => reportRules;
    internal CalcerHolder<DimensionLayout> CoordinateSystems => tileIndex;
    internal System.Collections.ObjectModel.ObservableCollection<NamedGuid> Stories => CellItems;

    // The default-building state (AnnotationToolCommand.DefaultContent.cs): whether the document is new (set
    // for a new document, cleared once its defaults are made; a loaded document has it false),
    // and the lists of section profiles it fills.
    private bool isNewModel = true;
    private ItemCollection<Profile> profiles;
    private ItemCollection<Profile> sweepProfiles;
    private AxisKind axisProfile { get => axisKind; set => axisKind = value; }
    private ItemCollection<MaterialEntry> materialGroups { get => reportRules; set => reportRules = value; }

    /// <summary>Each load pattern the document makes gets its own load case (PopulateSlots).</summary>
    private void RegisterSlot(LoadCaseElement element) => AddCaseAssignment(element);

    /// <summary>The unit labels the property rows show (CalcerKeys2.CaseTextSource).</summary>
    private static System.Collections.Generic.Dictionary<object, System.WeakReference> unitLabels => CaseTextSource;

    // The choices offered by the property grids: the document's list of that kind.
    internal System.Collections.Generic.IEnumerable<Rebar> CreateLoopList() => Rebars;
    internal System.Collections.Generic.IEnumerable<LoadCaseElement> CreateRepeatList() => Columns;
    internal System.Collections.Generic.IEnumerable<BuildingLevel> CreateTargetList() => Levels;
    internal System.Collections.Generic.IEnumerable<ArgSet> CreateArgSetTable() => SecondarySource;
    internal System.Collections.Generic.IEnumerable<ModelSheet> CreateModelCommand() => StrutRules;
    internal System.Collections.Generic.IEnumerable<GroupCalcerBase> CreateTimedList() => Processors;
    // The section areas (Contour) the pickers offer: BuildScene makes the default Contour in AreaList
    // (areas), FoundMatCommand casts its pick from AreaList, HatchFill reads ProfileKey's pick as a Contour.
    internal System.Collections.Generic.IEnumerable<Contour> CreateTreeGroup() => System.Linq.Enumerable.OfType<Contour>(AreaList);
    // The list the import makes its contours in (ArgumentPairReader.SectionImport.cs: new Contour(calcModel.ContourSections, ...)), the one
    // BuildScene makes the default Contour in (AnnotationToolCommand.DefaultContent.cs: new Contour(areas, ...)).
    internal ItemCollection<AreaItem> ContourSections => AreaList;
    // The mat sections the import hands to BuildFoundMat (ArgumentPairReader.GeometryImport.cs: FoundationSections then ExtraFoundationSections):
    // the contours of AreaList (FoundMatCommand takes its mat section from AreaList as a Contour), then the list declared beside it
    // that the defaults seed with the one item named 994825215 (AnnotationToolCommand.DefaultCollections.cs), the name the import's default mat section is found by.
    internal System.Collections.Generic.IEnumerable<Contour> FoundationSections => System.Linq.Enumerable.OfType<Contour>(AreaList);
    internal System.Collections.Generic.IEnumerable<Contour> ExtraFoundationSections => System.Linq.Enumerable.OfType<Contour>(SectionItems);

    // The unique names of new items (GetUniqueName).
    internal string NextFreeName(System.Collections.Generic.IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator) => GetUniqueName(items, baseName, startIndex, matchPartial, allowPlain, separator);
    internal static string MakeUniqueName(System.Collections.Generic.IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator) => GetUniqueName(items, baseName, startIndex, matchPartial, allowPlain, separator);
    internal static string CreateUniqueName(System.Collections.Generic.IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator) => GetUniqueName(items, baseName, startIndex, matchPartial, allowPlain, separator);
    private string CreateScope(System.Collections.Generic.IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator) => GetUniqueName(items, baseName, startIndex, matchPartial, allowPlain, separator);
    // The shear wall code captions a new child group the same way (DesignParameterCalcer: list, base name, 1, false, true, "").
    internal static string BuildCaption(System.Collections.Generic.IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator) => GetUniqueName(items, baseName, startIndex, matchPartial, allowPlain, separator);
    // The settings records name a new preset after its title, unique in its list (same arguments as every call above).
    internal static string SetName(System.Collections.Generic.IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator) => GetUniqueName(items, baseName, startIndex, matchPartial, allowPlain, separator);

    // The node restraints (six fixity flags each) and the default one: the tool offers them as the choices of a node's
    // restraint (AddNodeTool) and of an annotation's style row.
    internal ItemCollection<DynamicResult11> Restraints => cableParameters;
    internal System.Collections.Generic.IEnumerable<DynamicResult11> GetRestraintChoices() => cableParameters;
    internal System.Collections.Generic.IEnumerable<DynamicResult11> GetStyleOptions() => cableParameters;
    // The choices of an annotation's top-offset and format rows: the tool's lists of those kinds.
    internal System.Collections.Generic.IEnumerable<DynamicResult13> GetTopOffsetOptions() => listParameters;
    internal System.Collections.Generic.IEnumerable<DynamicResult12> GetFormatOptions() => tableParameters;

    // A table value rounded to the model tolerance (Tolerance, 1E-07).
    internal static double RoundValue(double value) => System.Math.Round(value / Tolerance) * Tolerance;
    // An explicit end point snapped to that tolerance, so neighbouring members share the same coordinates.
    internal devDept.Geometry.Point3D Snap(devDept.Geometry.Point3D point) => new devDept.Geometry.Point3D(RoundValue(point.X), RoundValue(point.Y), RoundValue(point.Z));

    // The history a new list item is reported to (as ParameterFields.ApplyItems does: name, then refresh).
    internal CalcerContext GetStatus() => GetContext();

    internal ItemCollection<ConvertedValue> materialsFolder => buildings;
    // The second list of each pair the import concatenates (ArgumentPairReader.SectionMatching.cs: wall sections after
    // PersistentItems, area sections after RequestHandlers): the list the defaults seed (AnnotationToolCommand.DefaultCollections.cs).
    internal ItemCollection<PersistentBase> OtherWallSections => ChartItemSource;
    // The same pairs under the import's other names (ArgumentPairReader.GeometryImport.cs: AreaSections then ExtraAreaSections,
    // PanelSections then ExtraPanelSections).
    internal ItemCollection<RequestHandlerBase> ExtraAreaSections => RequestHandlers;
    internal ItemCollection<PersistentBase> PanelSections => PersistentItems;
    internal ItemCollection<PersistentBase> ExtraPanelSections => ChartItemSource;
    // The frame-section pair (ArgumentPairReader.GeometryImport.cs: FrameSections then ExtraFrameSections), as ArgumentPairReader.SectionMatching.cs:31 concatenates it.
    internal ItemCollection<NamedItem3> ExtraFrameSections => CalcerSource;
    // The floor/area sections offered as choices (both lists).
    internal System.Collections.Generic.IEnumerable<RequestHandlerBase> CreateFirstCaseTable() => System.Linq.Enumerable.Concat(CalcerOptions, RequestHandlers);
    // The wall sections offered as choices (both lists).
    internal System.Collections.Generic.IEnumerable<PersistentBase> CreateSecondCaseTable() => System.Linq.Enumerable.Concat(PersistentItems, ChartItemSource);
    // The BeamLoad choices GroupQueryBuilder offers for any BeamLoad key: the same wall-section list the
    // first-commit CalcItem<BeamLoad> rows take (ConstraintKind.CreateLabelProperty, ArcEntity).
    internal System.Collections.Generic.IEnumerable<PersistentBase> CreateCaseCommandList() => CreateSecondCaseTable();
    internal ItemCollection<OffsetKind> OffsetSource => Offsets;
    // The document's arguments (ArgumentInfo), as AnalysisDrawing walks GetSource().BindingSources to place them (RegionBuilder2.Limits takes their extents).
    internal ItemCollection<ArgumentInfo> Arguments => BindingSources;
    // The load patterns (LoadCaseElement: action kind, auto-load state, auto-load record), as the wind distribution walks them (RegionBuilder2.WindAreaLoads.cs).
    internal ItemCollection<LoadCaseElement> FrameElements => Columns;
    internal ItemCollection<Rebar> RebarSizes => Rebars;

    // The three section lists the result builders offer (PrilaFens/AnnotationToolCommand.cs), in
    // declaration order; by code = summary + extra = CalcerSource + ConnectionRules (as the beam
    // section choices merge them), by name = detail + extra.
    private ItemCollection<NamedItem3> SummaryResults => CalcerSource;
    private ItemCollection<NamedItem3> DetailResults => ResultsDetailList;
    private ItemCollection<NamedItem3> ExtraResults => ConnectionRules;
    internal ItemCollection<ConvertedValue> Materials => buildings;

    // The wall covers the wall tool offers (typeof(BandPlot) rows): the document's BandPlot list.
    internal ItemCollection<BandPlot> WallMaterials => CalcerListSource;
    // The preset lists the settings records fill (PrilaFens/DB_SettingsData: Wall/Stair/FloorCoverData.Apply make a
    // BandPlot / AreaPlot / ArgSet in them): the lists the document's defaults make those types in (AnnotationToolCommand.DefaultCollections.cs).
    internal ItemCollection<BandPlot> stud_WALLSPARAMETRICS => CalcerListSource;
    internal ItemCollection<AxisKind3> stud_LANDINGSPARAMETRICS => TertiarySource;
    internal ItemCollection<ArgSet> stud_FLOORSPARAMETRICS => SecondarySource;

    // The choices of the parameter rows (NodeMerger.Descriptors.cs, ITagged.cs): the document's list of that
    // parameter kind, one list per item type (no constructor in these files makes them yet).
    internal ItemCollection<CalcerKeys> GetNumericParameters() => numericParameters;
    internal ItemCollection<ArcRecord> GetFlagParameters() => flagParameters;
    internal ItemCollection<DynamicResult16> GetGridParameters() => gridParameters;
    internal ItemCollection<ChoiceParameter> GetChoiceParameters() => choiceParameters;
    internal ItemCollection<DynamicResult21> GetTextParameters() => textParameters;
    internal ItemCollection<DynamicResult24> GetHingeParameters() => hingeParameters;
    internal ItemCollection<IFlaggedElement> GetTableSource() => TableSource;
    // The default frame modifiers (CalcerKeys, title 994672377 'modifiers' like the area's DynamicResult24 rows): the single CalcerKeys
    // the document keeps beside numericParameters, the list NodeMerger's modifier row (RatioProperty) offers through GetNumericParameters().
    internal CalcerKeys GetRatio() => primaryNumeric;
    // The group every scene object always holds among its children (SceneObject.cs:83/108-117 keep GetThirdEntity() there), which
    // SymbolNode2 leaves out of the groups an object shares; the document's only single MaterialGroup.
    internal MaterialGroup GetActiveItem() => GetThirdEntity();

    // The keys that tie the rule nodes together (made in the static constructor as KeyNode1..3).
    // KeyNode1 is the storey key: its title id 994818957 is the storey caption (StopLayout names new storeys with it,
    // StoryDriftTable heads its storey column with it), a storey is written under it (StoryInfo: detailCalcer ParentKey = the
    // storey; GroupCalcerBase: (KeyNode1, story)) and the rule hosts hold the default storey settings under it (frameRule, Amount 300).
    private static LiteralValue FrameRuleKey => KeyNode1;
    private static LiteralValue SectionKey => KeyNode2;
    // The same key as the finish/texture reports take an element's section under (PrilaFens/WinMain.QuantityTakeoff.cs).
    internal static LiteralValue Section => KeyNode2;
    private static LiteralValue WallRuleKey => KeyNode3;
    // The same two keys under the names the storey's own calcers chain by (StoryInfo.cs: Parent as FrameRule, Source as WallRule).
    // WallRuleKey and SourceKey are one key by the query both spell out: it holds the parent host, and the storey is read through
    // it (braceRule: FrameRuleKey by [WallRuleKey, FrameRuleKey]; StoryInfo's totalCalcer: ParentKey by [SourceKey, ParentKey]).
    // Which of KeyNode2..4 it is rests on the order the rules use them only (a doubt; only the captions depend on it).
    internal static LiteralValue ParentKey => KeyNode1;
    internal static LiteralValue SourceKey => KeyNode3;
    internal CalcerContext aqmy() => GetContext();

    // The keys of the document's own rows (PrilaFens/AnnotationToolCommand.cs), in the order the
    // static constructor makes them: four numbers (a centimetre length, two plain factors, a metre
    // length), then the default mass source (DynamicResult30) and the default soil (GridSheet).
    private static TypedValueNode zBase => LengthNode;
    private static TypedValueNode percentMax => FactorNode;
    private static TypedValueNode percentMin => ScaleNode;
    private static TypedValueNode sandSize => DistanceNode;
    // The same rows as the design code reads them (PrilaFens/WinMain.ApplyFrameChanges.cs: the rebar ratio limits in percent, the aggregate size).
    internal static TypedValueNode MaxRebarRatio => FactorNode;
    internal static TypedValueNode MinRebarRatio => ScaleNode;
    internal static TypedValueNode MaxAggregateSize => DistanceNode;
    private static LiteralValue defaultMassSource => ResultNode;
    private static LiteralValue defaultSoil => GridNode;

    // The document's active mass source is stored under the default-mass-source key.
    private static LiteralValue MassSourceKey => ResultNode;
    // The same key as the import's active item (ArgumentPairReader.AnalysisImport.cs: reset, then set to the mass source flagged default).
    internal static LiteralValue ActiveItemKey => ResultNode;

    // Their choices: the mass sources (the DynamicResult30 list) and the soils (the GridSheet items).
    internal SortedObservableList<DynamicResult30> GetMassSources() => CreatePrimaryList();
    internal System.Collections.Generic.IEnumerable<GridSheet> CreateGridCommand() => TendonRules;

    // The lists the settings dialogs open (WinMain.SettingsDialogs.cs / WinMain.DefineMenu.cs), each the
    // document list whose descriptor carries the very title string the dialog shows (CreateInfo's title id),
    // as BuildItemList/BuildCalcList/UIListUsers already do.
    internal SortedObservableList<ArgSet> GetRedesignedDimensionsModel() => Struct_Col_Sections();   // 994772956
    internal SortedObservableList<BandPlot> GetRedesignControlModel() => BandPlots();                // 994772866
    internal SortedObservableList<AxisKind3> GetSlabBoundariesModel() => Struct_Br_Sections();       // 994772545
    internal SortedObservableList<UnitItem> GetDesignParameters() => WaffleSlabDeck();               // 994772487
    // The compact variant the same dialog opens (same title 994772487): the other UnitItem list, whose description is that title.
    internal SortedObservableList<UnitItem> GetCompactDesignParameters() => DoubleWaffleSlab();
    internal SortedObservableList<NodeMerger> GetProjectDataModel() => Horizontal_Stiffener();       // 994773204
    internal SortedObservableList<ItemCalcer> GetCodeSettingsModel() => SlabWithRebar();             // 994773995
    internal SortedObservableList<CaseRule> GetDiaphragms() => CreateTertiaryList();           // 994785984
    // The area springs: the DynamicResult25 list, whose items EntityRelation's spring row (title 994786391) offers.
    internal ItemCollection<DynamicResult25> GetAreaSprings() => supportParameters;
    // The shell property modifiers: the DynamicResult24 sets (ten scale factors, all made with one default), the list
    // the area section's two modifier rows (EntityRelation.UseRaw / UseRawDesign) pick from.
    internal ItemCollection<DynamicResult24> GetShellModifiers() => hingeParameters;
    // The overturning-moment Y combinations: BuildList (over Elements) is BuildCommandGroup's twin (the X list,
    // WinMain.DefineMenu's OverturningMomentX button) with the same three commands, its generator taking LinkedPlotC where X takes LinkedPlotA.
    internal SortedObservableList<Annotation2> GetOverturningCombinationsY() => BuildList();
    // The soil-stress combinations (WinMain.DefineMenu's LoadCombinationsSoilStress button): the one combination list no other button opens
    // (BuildingStore, braceRows, parentLayer and Elements are the other four), the service list BuildScene fills with unfactored
    // (factor 1, no linked pattern) combinations.
    internal ItemCollection<Annotation2> CreateMainCommand() => Annotations;
    // The calculation items (ItemGroup2 lists its children under the same title, 994773008).
    internal System.Collections.Generic.IEnumerable<CalcItemBase> CreateExportCommands() => CalcItems;
    // A combination term's load case (Cell3.SourceKey): the cases Annotation2 makes its new terms from (AttachUnlinkedSource,
    // AddLocationSet: GetTool().BuildMenu() minus the cases already taken).
    internal SortedObservableList<Assignment> GetResultColumns() => BuildMenu();

    // The load cases of the combinations under the names the combination builders use. The generate-four commands
    // (AnnotationToolCommand.OverturningCombinationsX.cs/.OverturningCombinationsY.cs) spell out the same combinations as
    // BuildScene's defaults (same name suffixes 994730931/589/607/617, same envelope suffixes): base cases at 1.0, then the
    // ghost layers at 0.2 (GhostLayerThree and Five stand in place), the offset case, the linked case (its envelope partner
    // LinkedPlotB / LinkedPlotD names it) and the soil cases (MarkerPlotB and D stand in place).
    private Assignment DeadCaseA => BaseLayerOne;
    private Assignment DeadCaseB => BaseLayerTwo;
    private Assignment DeadCaseC => BaseLayerThree;
    private Assignment DeadCaseD => BaseLayerFour;
    private Assignment CoverLayer => GhostLayerSix;
    private Assignment TopLayer => GhostLayerSeven;
    private Assignment VerticalPlot => PlotSeriesA;
    private Assignment CrossPlotA => LinkedPlotE;
    private Assignment CrossPlotB => LinkedPlotF;
    // The patterns of the default combinations (AnnotationToolCommand.DefaultContent.cs CreateCombination):
    // the four base layers, and the vertical case between the ghost layers and the linked case
    // (the place VerticalPlot takes in AnnotationToolCommand.DirectionalCombinations.cs).
    private Assignment BasePlotA => BaseLayerOne;
    private Assignment BasePlotB => BaseLayerTwo;
    private Assignment BasePlotC => BaseLayerThree;
    private Assignment BasePlotD => BaseLayerFour;
    private Assignment OffsetPlot => PlotSeriesA;

    // The paired seismic cases of AnnotationToolCommand.CombinationLadder.cs/.DirectionalCombinations.cs: the X case and its
    // alternate, the Y case and its alternate, on the slots ResolveCallSites fills from
    // CaseKey18..21 (pins 21..24), next to LinkedPlotA..D on CaseKey23/24/26/27 (pins 14..17).
    private Assignment PairPlotA => PlotSeriesD;
    private Assignment PairPlotB => PlotSeriesE;
    private Assignment PairPlotC => PlotSeriesF;
    private Assignment PairPlotD => MarkerPlotA;

    // The load patterns the case keys default to (GetPin01..28, ArgumentFlags.Initialize): pin N is
    // slot N of PopulateSlots; the kinds line up (pins 14..19 and 25..28 on the seven-kind slots the
    // seismic and marker cases take, 21..24 on the four eight-kind slots of the pairs); slots 29..32
    // have no pin.
    private LoadCaseElement LoadPin01 => slot01;
    private LoadCaseElement LoadPin02 => slot02;
    private LoadCaseElement LoadPin03 => slot03;
    private LoadCaseElement LoadPin04 => slot04;
    private LoadCaseElement LoadPin05 => slot05;
    private LoadCaseElement LoadPin06 => slot06;
    private LoadCaseElement LoadPin07 => slot07;
    private LoadCaseElement LoadPin08 => slot08;
    private LoadCaseElement LoadPin09 => slot09;
    private LoadCaseElement LoadPin10 => slot10;
    private LoadCaseElement LoadPin11 => slot11;
    private LoadCaseElement LoadPin12 => slot12;
    private LoadCaseElement LoadPin13 => slot13;
    private LoadCaseElement LoadPin14 => slot14;
    private LoadCaseElement LoadPin15 => slot15;
    private LoadCaseElement LoadPin16 => slot16;
    private LoadCaseElement LoadPin17 => slot17;
    private LoadCaseElement LoadPin18 => slot18;
    private LoadCaseElement LoadPin19 => slot19;
    private LoadCaseElement LoadPin20 => slot20;
    private LoadCaseElement LoadPin21 => slot21;
    private LoadCaseElement LoadPin22 => slot22;
    private LoadCaseElement LoadPin23 => slot23;
    private LoadCaseElement LoadPin24 => slot24;
    private LoadCaseElement LoadPin25 => slot25;
    private LoadCaseElement LoadPin26 => slot26;
    private LoadCaseElement LoadPin27 => slot27;
    private LoadCaseElement LoadPin28 => slot28;

    // The default load patterns BuildScene weights: slot01, slot03 and slot09 are created under the
    // very string ids LoadPattern.LookupTypeLabel gives Dead, Live and Snow; the live variants are
    // the two other slots of Live's kind (SlotKind.Value2: slot04, slot08).
    private LoadCaseElement DeadLoad => slot01;
    private LoadCaseElement LiveLoad => slot03;
    private LoadCaseElement LiveLoadB => slot04;
    private LoadCaseElement LiveLoadC => slot08;
    private LoadCaseElement SnowLoad => slot09;

    /// <summary>
    /// Derives a combination from <paramref name="source"/>: a new combination named
    /// <paramref name="name"/> next to it, with the same settings and the same terms, where each
    /// substitution (From, To, Factor) puts To at Factor in place of the term on From (From and To
    /// may be the same case to change only the factor). A term whose case is null is left out.
    /// The last three flags are the new combination's own (as the combination constructor takes
    /// them); the collected leaf combinations are read by no step here and are left as they are.
    /// </summary>
    internal Annotation2 CloneCombination(Annotation2 source, string name, System.Collections.Generic.List<Annotation2> collected, bool flag, bool copyOrigin, bool sealedFlag, params (Assignment From, Assignment To, double Factor)[] substitutions)
    {
        Annotation2 combination = new Annotation2(source.Parent, this, name, true, false, false, true, default(AnnotationFlags), flag, copyOrigin, sealedFlag);
        combination.SetCalcerLiteral(Annotation2.ValueDescriptor, false, source.GetCalcerValue(Annotation2.ValueDescriptor));
        combination.SetCalcerLiteral(Annotation2.ActiveDescriptor, false, source.GetCalcerValue(Annotation2.ActiveDescriptor));
        combination.SetCalcerLiteral(Annotation2.VisibleDescriptor, false, source.GetCalcerValue(Annotation2.VisibleDescriptor));
        combination.SetCalcerLiteral(Annotation2.EnabledDescriptor, false, source.GetCalcerValue(Annotation2.EnabledDescriptor));
        combination.SetCalcerLiteral(Annotation2.ReadOnlyDescriptor, false, source.GetCalcerValue(Annotation2.ReadOnlyDescriptor));
        foreach (Cell3 term in source.Items)
        {
            Assignment target = term.GetTargetValue();
            double factor = (double)term.GetCalcerValue(Cell3.LiteralKey);
            foreach ((Assignment From, Assignment To, double Factor) substitution in substitutions)
            {
                if (substitution.From != null && ReferenceEquals(substitution.From, target))
                {
                    target = substitution.To;
                    factor = substitution.Factor;
                    break;
                }
            }
            if (target != null)
            {
                combination.CreateEntry(target, factor, false, false);
            }
        }
        return combination;
    }

    // The same derivation under the names its callers give it.
    internal Annotation2 DeriveCombination(Annotation2 source, string name, System.Collections.Generic.List<Annotation2> collected, bool flag, bool copyOrigin, bool sealedFlag, params (Assignment From, Assignment To, double Factor)[] substitutions) => CloneCombination(source, name, collected, flag, copyOrigin, sealedFlag, substitutions);
    internal Annotation2 CreateVariant(Annotation2 source, string name, System.Collections.Generic.List<Annotation2> collected, bool flag, bool copyOrigin, bool sealedFlag, params (Assignment From, Assignment To, double Factor)[] substitutions) => CloneCombination(source, name, collected, flag, copyOrigin, sealedFlag, substitutions);
    internal Annotation2 AddEnvelope(Annotation2 source, string name, System.Collections.Generic.List<Annotation2> collected, bool flag, bool copyOrigin, bool sealedFlag, params (Assignment From, Assignment To, double Factor)[] substitutions) => CloneCombination(source, name, collected, flag, copyOrigin, sealedFlag, substitutions);

    // ---- Units the value nodes name (AnnotationToolCommand.Units.cs) ----
    // RenameCommand names its two rows "Force" and "Moment" with Standard4 and Standard5: the force unit (Total, made from
    // the metric force unit) and the moment unit (Summary, the metric force times the metre).
    internal static ComparableItem Standard4 => Total;
    internal static ComparableItem Standard5 => Summary;
    // Plain factors and ratios (a weight, a rate, a numeric factor, a default scale): the dimensionless unit. Evidence is the
    // name the code gives each row: Factor; Rate (ItemRateCalcer.BaseRate); NumericType (GridSheet.FactorKey); DefaultValueKind
    // (EdgeRef.ScaleLiteral, a scale). DefaultCommand and the two LiteralCalcModel units have no such name (a doubt); no unit
    // can be made without a name id of its own, so they stay on the plain number.
    internal static ComparableItem Factor => Standard2;
    internal static ComparableItem Rate => Standard2;
    internal static ComparableItem NumericType => Standard2;
    internal static ComparableItem DefaultCommand => Standard2;
    internal static ComparableItem DefaultValueKind => Standard2;
    // LiteralCalcModel's three decimal literals: nothing names a dimension for them, so the plain number.
    internal static ComparableItem PrimaryCommand => Standard2;
    internal static ComparableItem SecondaryCommand => Standard2;
    // A count (SensitivityMeasureSet's scale beside a plain factor and a centimetre length): the flagged dimensionless unit,
    // the one Integer and NumberUnit_Int name.
    internal static ComparableItem CountStyle => Literal;
    // A height (LevelCommands: the strict range beside the default range of width and offset) and DeckFilledSection's
    // computed input F beside its inputs A..E: lengths, in the unit of their siblings.
    internal static ComparableItem StrictRange => Standard;
    internal static ComparableItem Computed => Standard;
    // The compact (centimetre) length of a band width, and the fine length of a tolerance beside a limit in metres.
    internal static ComparableItem Compact => Standard3;
    internal static ComparableItem Precise => Standard3;
    // ILClass's third weight row beside the gram and pound per cubic centimetre: the third unit weight, per cubic metre.
    internal static ComparableItem TertiaryCategory => GramPerCubicMeter;

    // ---- Static members the other classes read ----
    // ModelTolerance: the tolerance the region split merges its points within (AnnotationToolCommand.RegionGeometry.cs: SplitContour's model
    // tolerance), the model's point tolerance that RoundValue and Snap round to (Tolerance, 1E-07).
    internal static double ModelTolerance => Tolerance;
    // ConditionKey and ObjectKey: no other code writes or reads them, so they are keys of their own (a join with KeyNode2/KeyNode4 rested
    // on declaration order only; with ConditionKey = KeyNode2 = Value the condition rule would read its own key). ConditionKey is the key a
    // scene object's ConditionRule gives a value (the host's Value when it has one, SceneObject.cs); ObjectKey is the key the object's
    // own keys host points back at the object by (SceneObject.cs: keys.SetCalcerLiteral(ObjectKey, true, this)).
    internal static readonly LiteralValue ConditionKey = CalcerKey.Framework(typeof(AnnotationToolCommand), "Condition", typeof(object));
    internal static readonly LiteralValue ObjectKey = CalcerKey.Framework(typeof(AnnotationToolCommand), "Object", typeof(CalcerKeys2));
    // The value a condition rule reads from its host (ConditionRule.TryEvaluate): of the keys the scene objects' rule host gives
    // them (wallRule: the storey, the section path, the owner), the section key, the one not fixed by a literal (a doubt).
    internal static LiteralValue Value => KeyNode2;

    /// <summary>The line colour of a new section or sheet (CalcerKeys2.LineColorKey): drawn from the document's seeded Random, opaque.</summary>
    internal static (bool, byte, byte, byte, byte)? RandomLineColor()
    {
        lock (random)
        {
            return (true, 255, (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
        }
    }

    /// <summary>The model path of a new record (CalcerKeys2.ModelPathKey): none until the record is tied to a model file.</summary>
    internal static string GetDefaultValue() => string.Empty;

    /// <summary>The command of a new soil sheet (GridSheet, CalcerKeys2.CommandKey): a new general number format, as the sheet's own format row.</summary>
    internal static NumberFormat CreateDefault() => new NumberFormat(NumberKind.General);

    // ---- Angles and points ----
    /// <summary>An angle in degrees brought into 0 (inclusive) .. 360 (exclusive).</summary>
    internal static double NormalizeDegrees(double degrees)
    {
        double result = degrees % 360.0;
        if (result < 0.0)
        {
            result += 360.0;
        }
        return result;
    }

    /// <summary>Folds an angle in radians into 0 .. pi/2, as RegionBuilder2's twin does (2.5 gives pi - 2.5, -0.3 gives 0.3).</summary>
    internal static double NormalizeAngle(double angle)
    {
        angle = Math.Abs(angle);
        if (angle > Math.PI / 2.0)
        {
            angle = Math.PI - angle;
        }
        return angle;
    }

    /// <summary>Two directions (radians) are the Same, Reversed (opposite) or Crossing, within <paramref name="tolerance"/>.</summary>
    internal static AngleRelation CompareAngles(double first, double second, double tolerance)
    {
        double difference = Math.Abs(Math.IEEERemainder(first - second, 2.0 * Math.PI));
        if (difference <= tolerance)
        {
            return AngleRelation.Same;
        }
        if (Math.Abs(Math.PI - difference) <= tolerance)
        {
            return AngleRelation.Reversed;
        }
        return AngleRelation.Crossing;
    }

    // A point on a frame's axis (RegionBuilder2.FacesAndAngleSection): the same test, with the same four arguments, as PointOnLine.
    internal static bool IsPointOnSegment(Point3D point, Segment3D segment, double tolerance, double distance) => PointOnLine(point, segment, tolerance, distance);

    /// <summary>Whether two points coincide (X, Y and Z): within the larger of an absolute and a model tolerance.</summary>
    internal static bool PointsCoincide(Point3D first, Point3D second, double absoluteTolerance, double tolerance)
    {
        return AreEqual3D(first, second, Math.Max(absoluteTolerance, tolerance));
    }

    // ---- Regions ----
    /// <summary>
    /// Area and centroid of <paramref name="regions"/> (outlines add, holes subtract, as ComputeAreaCentroid), with their
    /// extents widened into the four bounds and the second moments (Ix, Iy, Ixy, J about the origin) added to the four sums.
    /// The bounds come in as (first X or Y bound, ...) in the order the callers start them: low X, low Y, high X, high Y.
    /// </summary>
    internal static (double, double, double) ComputeRegionProperties(IEnumerable<Region> regions, ref double minX, ref double minY, ref double maxX, ref double maxY, double tolerance, ref double sumIx, ref double sumIy, ref double sumIxy, ref double sumJ)
    {
        double area = 0.0;
        double sumQx = 0.0;
        double sumQy = 0.0;
        foreach (Region region in regions)
        {
            for (int index = 0; index < region.ContourList.Count; index++)
            {
                List<Point3D> polygon = new List<Point3D>(GeometryHelper.SampleCurvePoints(region.ContourList[index], tolerance > 0.0 ? tolerance : 0.1));
                if (polygon.Count < 3)
                {
                    continue;
                }
                foreach (Point3D p in polygon)
                {
                    minX = Math.Min(minX, p.X);
                    maxX = Math.Max(maxX, p.X);
                    minY = Math.Min(minY, p.Y);
                    maxY = Math.Max(maxY, p.Y);
                }
                double ix = 0.0, iy = 0.0, ixy = 0.0, j = 0.0;
                global::SectionProperties.Compute(polygon, out double partArea, out double partQx, out double partQy, ref ix, ref iy, ref ixy, ref j);
                // The outline (first contour) adds and every further contour (a hole) subtracts, whatever its winding.
                double sign = (partArea < 0.0 ? -1.0 : 1.0) * (index == 0 ? 1.0 : -1.0);
                area += sign * partArea;
                sumQx += sign * partQx;
                sumQy += sign * partQy;
                sumIx += sign * ix;
                sumIy += sign * iy;
                sumIxy += sign * ixy;
                sumJ += sign * j;
            }
        }
        return (area, sumQy / area, sumQx / area);
    }

    /// <summary>
    /// Splits a sampled contour into the loops it closes: where the path comes back to a point it passed, the part between
    /// is cut out as a loop of its own. Loops wound like the whole contour are outlines, the others holes (null when none).
    /// The points are sampled at <paramref name="tolerance"/> and merged within <paramref name="modelTolerance"/>.
    /// </summary>
    private static (List<List<Point3D>> outlines, List<List<Point3D>> holes) SplitContour(ICurve contour, double tolerance, double modelTolerance)
    {
        List<Point3D> points = RemoveDuplicatePoints(GeometryHelper.SampleCurvePoints(contour, tolerance), modelTolerance);
        if (points.Count > 1 && AreEqual3D(points[0], points[points.Count - 1], modelTolerance))
        {
            points.RemoveAt(points.Count - 1);
        }
        List<List<Point3D>> loops = new List<List<Point3D>>();
        List<Point3D> path = new List<Point3D>();
        foreach (Point3D point in points)
        {
            int earlier = path.FindIndex(p => AreEqual3D(p, point, modelTolerance));
            if (earlier >= 0)
            {
                loops.Add(path.GetRange(earlier, path.Count - earlier));
                path.RemoveRange(earlier + 1, path.Count - earlier - 1);
                continue;
            }
            path.Add(point);
        }
        loops.Add(path);
        bool clockwise = IsClockwise(points, modelTolerance);
        List<List<Point3D>> outlines = null;
        List<List<Point3D>> holes = null;
        foreach (List<Point3D> loop in loops)
        {
            if (loop.Count < 3)
            {
                continue;
            }
            if (IsClockwise(loop, modelTolerance) == clockwise)
            {
                (outlines ??= new List<List<Point3D>>()).Add(loop);
            }
            else
            {
                (holes ??= new List<List<Point3D>>()).Add(loop);
            }
        }
        return (outlines, holes);
    }

    /// <summary>
    /// The outer boundaries of the cells a ContourGraph closed: an edge two cells share (the same wall run both ways) is
    /// inside and dropped; the edges left are chained end to start into loops, each loop once.
    /// </summary>
    internal static List<List<(PipeSegment, double, GraphNode, GraphNode)>> CreateRegions(List<List<(PipeSegment, double, GraphNode, GraphNode)>> cells)
    {
        List<(PipeSegment, double, GraphNode, GraphNode)> edges = new List<(PipeSegment, double, GraphNode, GraphNode)>();
        foreach (List<(PipeSegment, double, GraphNode, GraphNode)> cell in cells ?? new List<List<(PipeSegment, double, GraphNode, GraphNode)>>())
        {
            foreach ((PipeSegment, double, GraphNode, GraphNode) edge in cell)
            {
                int twin = edges.FindIndex(e => ReferenceEquals(e.Item1, edge.Item1) && SameNode(e.Item3, edge.Item4) && SameNode(e.Item4, edge.Item3));
                if (twin >= 0)
                {
                    edges.RemoveAt(twin);
                }
                else
                {
                    edges.Add(edge);
                }
            }
        }
        List<List<(PipeSegment, double, GraphNode, GraphNode)>> loops = new List<List<(PipeSegment, double, GraphNode, GraphNode)>>();
        while (edges.Count > 0)
        {
            List<(PipeSegment, double, GraphNode, GraphNode)> loop = new List<(PipeSegment, double, GraphNode, GraphNode)> { edges[0] };
            edges.RemoveAt(0);
            while (!SameNode(loop[loop.Count - 1].Item4, loop[0].Item3))
            {
                int next = edges.FindIndex(e => SameNode(e.Item3, loop[loop.Count - 1].Item4));
                if (next < 0)
                {
                    break;
                }
                loop.Add(edges[next]);
                edges.RemoveAt(next);
            }
            if (loop.Count >= 3 && SameNode(loop[loop.Count - 1].Item4, loop[0].Item3))
            {
                loops.Add(loop);
            }
        }
        return loops;
    }

    private static bool SameNode(GraphNode first, GraphNode second)
    {
        return ReferenceEquals(first, second) || (first != null && second != null && AreEqual2D(first.GetX(), first.GetY(), second.GetX(), second.GetY(), 1E-07));
    }


    // ---- The links and settings the main window reaches through the building ----
    [NonSerialized]
    private EtabsLink etabsApi;
    /// <summary>The link to the running ETABS (attach, save, open, refresh).</summary>
    internal EtabsLink ETABSApi => etabsApi ??= new EtabsLink();

    private ModelDataFile dataFile;
    /// <summary>The data file the building is kept in (its Location).</summary>
    internal ModelDataFile SQLite => dataFile ??= new ModelDataFile();

    private ChartWindowState chartWindow;
    /// <summary>The chart window and interpolation settings the style picker changes.</summary>
    internal ChartWindowState GetCDB() => chartWindow ??= new ChartWindowState();

    [NonSerialized]
    private ModelTowerArray towerArray;
    /// <summary>The draw stamps of the building's objects (the plans draw only what is newer than their last stamp).</summary>
    internal ModelTowerArray GetModelTowerArray() => towerArray ??= new ModelTowerArray();

    [NonSerialized]
    private System.Collections.ObjectModel.ObservableCollection<ItemGroup> namedGroups;
    /// <summary>
    /// The named selection sets the main window lists, saves and deletes: one file each in the program's data folder
    /// (the sets belong to the machine, not to the model's file), read when the model first asks for them.
    /// </summary>
    internal System.Collections.ObjectModel.ObservableCollection<ItemGroup> NamedGroups => namedGroups ??= new System.Collections.ObjectModel.ObservableCollection<ItemGroup>(
        ItemGroup.ReadSaved(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString(994781235), StringDecoder.GetString(994781430)));

    // The model history (undo steps) under the name the main window's loader uses.
    internal CalcerContext History => GetHistory();

    /// <summary>
    /// Lets go of what the running program holds on the model before a model read from file replaces it (Open): the
    /// running tool stops and the history is forgotten.
    /// </summary>
    internal void Clear()
    {
        CommandSet.Reset();
        GetHistory().Reset();
    }

    // The storeys (the style picker's data).
    internal SortedObservableList<StoryInfo> Storys() => UIListStories;

    // ---- The design codes the Code*Dialog windows edit ----
    // The document keeps six design-code lists (DimensionLayers1..6, of DimensionLayer) each followed by a holder of one
    // item (layerItemsA..F), as it keeps a material list followed by the holders of its default materials (nodeSet,
    // jointSet ...). The selected code of a kind is the holder's item, made in its list on first use. The validation names
    // the codes in the order concrete frame, steel frame, shear wall: the first three lists; the code ribbon's other three codes,
    // composite beam, slab and foundation, open the last three lists in that order. (Which list holds which kind rests on order
    // only, a doubt: the code ribbon, WinMain_PageCode, has six codes, concrete, composite beam, steel, shear wall,
    // slab, foundation; no code reads a list by its number, so only where a saved code is kept depends on it.)
    /// <summary>
    /// The concrete frame design code (the keys WinMain.Shear reads: design type, interaction, angle ratio, column and beam
    /// sections, result, the two checks). Made with the resistance factors (0.9, 0.65, 0.75 ...) of concrete design.
    /// </summary>
    internal DesignCodeKind Selected_DesignCode_ConcreteFrame
    {
        get => SelectedCode(ref layerItemsA, DimensionLayers1, list => new DesignCodeKind(list, this, "Concrete", true)) as DesignCodeKind;
        set => SelectCode(ref layerItemsA, value);
    }

    /// <summary>The steel frame design code: the same keys, made with its sheet layouts (CodeItems) instead of the concrete factors.</summary>
    internal DesignCodeKind Selected_DesignCode_SteelFrame
    {
        get => SelectedCode(ref layerItemsB, DimensionLayers2, list => new DesignCodeKind(list, this, "Steel", false)) as DesignCodeKind;
        set => SelectCode(ref layerItemsB, value);
    }

    /// <summary>
    /// The shear wall design code: WinMain.WallDesign reads its result set (a DesignResultSet) and check set (a CheckSet), the two
    /// values DesignParameterCalcer keeps under ZeroIndex and OneIndex; its child groups are FirstCodeItems/SecondCodeItems.
    /// </summary>
    internal DesignParameterCalcer Selected_DesignCode_ShearWall
    {
        get => SelectedCode(ref layerItemsC, DimensionLayers3, list => new DesignParameterCalcer(list, this, "Shear Wall", false, null)) as DesignParameterCalcer;
        set => SelectCode(ref layerItemsC, value);
    }

    private DimensionLayer SelectedCode(ref CalcerHolder<DimensionLayer> holder, ItemCollection<DimensionLayer> list, Func<CalcerNode, DimensionLayer> make)
    {
        holder ??= new CalcerHolder<DimensionLayer>(this, GetDocument(), false, false);
        DimensionLayer code = holder.GetValue();
        if (code == null)
        {
            code = list.FirstOrDefault() ?? make(list);
            holder.SetValue(code);
        }
        return code;
    }

    private void SelectCode(ref CalcerHolder<DimensionLayer> holder, DimensionLayer code)
    {
        holder ??= new CalcerHolder<DimensionLayer>(this, GetDocument(), false, false);
        holder.SetValue(code);
    }

    // ---- The section lists under the names the tools and the registry give them ----
    // The wall sections the wall tools offer (both wall lists, as the BeamLoad choices; WallTool, WallPlacementPanel and
    // AddWallSpsB pass the same list with the same caption 994795934 and take its First() as the fallback wall type).
    // CreateStartCaseList (the arch-wall sections button, a drop panel's load, AddWallSpsB's default) is that list too: the
    // model declares only the two wall lists, which the import, the defaults, the export and the shear-wall choices all
    // take as one pair, and no first-commit code tells an arch wall's section from another but by its (hidden) name.
    internal IEnumerable<PersistentBase> ArchWallSections => CreateSecondCaseTable();
    internal IEnumerable<PersistentBase> CreateStartCaseList() => CreateSecondCaseTable();
    // The drawing's entity records (ItemRegistry.GetEntityRecords concatenates Entities, CalcerOptions, Markers,
    // ChartItemSource, Labels): the area-section pair, the wall-section pair, then the panel list declared beside them.
    internal ItemCollection<RequestHandlerBase> Entities => RequestHandlers;
    internal ItemCollection<PersistentBase> Markers => PersistentItems;
    internal ItemCollection<PanelItem> Labels => AuxiliaryItems;
    // The frame sections (both lists, as ArgumentPairReader.SectionMatching.cs concatenates them).
    internal IEnumerable<NamedItem3> GetEntities() => ConnectionRules.Concat(CalcerSource);
    // The design sheets (the defaults make one); a new list entry takes the first as its section.
    internal ItemCollection<DesignSheet> FinishDesign => DesignSheets;

    // The response spectrum functions (WinMain.DefineMenu's button, CursorKeys' function choice): the IPathSegment list.
    internal ItemCollection<IPathSegment> BuildCommandSet() => valves;
    // The P-Delta load sets (WinMain.DefineMenu's button): the load-factor sets, one factor per load case (dead 1.2 ...).
    internal SortedObservableList<SecondaryModel> GetPDeltaCases() => CreateSecondaryList();
    // The diaphragms under the name of the settings dialog (tag 4), as GetDiaphragms.
    internal SortedObservableList<CaseRule> GetDiaphragmModel() => GetDiaphragms();
    // The load patterns (LoadCaseElement) and the floor levels (BuildingLevel), as the lists of those kinds.
    internal System.Collections.Generic.IEnumerable<LoadCaseElement> GetLoadPatternsModel() => CreateRepeatList();
    internal System.Collections.Generic.IEnumerable<BuildingLevel> GetFloorLevelsModel() => CreateTargetList();

    // ---- The groups (FilterContext) of the building scope ----
    private ItemCollection<FilterContext> groups;

    /// <summary>The list the building's own groups are made in.</summary>
    internal ItemCollection<FilterContext> GetContainer() => groups ??= new ItemCollection<FilterContext>(this, false, GetContext());

    /// <summary>The building's own groups.</summary>
    internal IEnumerable<FilterContext> GetFilters() => GetContainer();

    /// <summary>The building's groups as a list (the descriptor of the slab group list, titled as the group dialog).</summary>
    internal SortedObservableList<FilterContext> GetFilterList()
    {
        return SortedObservableList<FilterContext>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994735521)), StringDecoder.GetString(994773383), StringDecoder.GetString(994773383), StringDecoder.GetString(994818859), null), GetContainer(), true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[0], null, null, null, false);
    }

    // Every group of the scope (names unique together with the frame scope's) and the ones the checks are applied to.
    internal IEnumerable<FilterContext> GetAllGroups() => GetFilters();
    internal IEnumerable<FilterContext> GetRuleGroups() => GetFilters();
    // The group picker's two sources, the two UIList_Groups_Slab merges: the building's groups and the frame scope's.
    internal IEnumerable<FilterContext> GetVisibleContexts() => GetFilters();
    internal IEnumerable<FilterContext> GetSelectedContexts() => GetPrimaryKey().GetFilters();


    // ---- The default load patterns by kind (PopulateSlots): super dead is the one slot of its own kind between dead and
    // live (slot02, SlotKind.Value1), wall and cladding the two slots of the next permanent kind (slot05, slot06: Value3),
    // roof live the one slot of the kind before snow (slot07: Value4). BuildScene weights them as such: super dead as dead
    // (1.2), wall and cladding at full mass, roof live at 0.5 and 0.2 of mass.
    private LoadCaseElement SuperDeadLoad => slot02;
    private LoadCaseElement WallLoad => slot05;
    private LoadCaseElement CladdingLoad => slot06;
    private LoadCaseElement RoofLiveLoad => slot07;

    // The openings of the defaults are made in the panel list (AuxiliaryItems, of PanelItem = OpeningBase).
    private ItemCollection<PanelItem> openings => AuxiliaryItems;

    /// <summary>
    /// A gravity pattern made by PopulateSlots (slots 01 to 09) joins every load-factor set the model already has, at factor
    /// 1.0, so each set keeps one factor line per gravity pattern (SecondaryModel); a new model has no set yet and makes
    /// its own with the default factors afterwards (BuildScene).
    /// </summary>
    private void OnRepeatItem(LoadCaseElement element)
    {
        if (element == null || SecondaryItems == null)
        {
            return;
        }
        foreach (SecondaryModel factors in SecondaryItems.ToArray())
        {
            factors.SetFactor(element, 1d);
        }
    }

    /// <summary>
    /// Turns a gravity combination into its directional variant: the soil pressure cases (MarkerPlotB..E) take 1.6 on the
    /// side the direction loads and 0.9 on the side it relieves, as the lateral variants of the same builders set them
    /// (BuildLadder.DeriveAlongX / BuildStructure: +X gives B 1.6 and C 0.9, -X the reverse; +Y gives D 1.6 and E 0.9, -Y
    /// the reverse). The cases of the other axis keep their factor.
    /// </summary>
    private void ApplyDirection(Annotation2 combination, bool alongX, int sign)
    {
        if (combination == null)
        {
            return;
        }
        Assignment loaded = alongX ? (sign >= 0 ? MarkerPlotB : MarkerPlotC) : (sign >= 0 ? MarkerPlotD : MarkerPlotE);
        Assignment relieved = alongX ? (sign >= 0 ? MarkerPlotC : MarkerPlotB) : (sign >= 0 ? MarkerPlotE : MarkerPlotD);
        foreach (Cell3 term in combination.Items.ToArray())
        {
            object target = term.GetTargetValue();
            if (loaded != null && ReferenceEquals(target, loaded))
            {
                term.SetCalcerLiteral(Cell3.LiteralKey, false, 1.6);
            }
            else if (relieved != null && ReferenceEquals(target, relieved))
            {
                term.SetCalcerLiteral(Cell3.LiteralKey, false, 0.9);
            }
        }
    }


    // ---- The lists the validation checks the names of (AnnotationToolCommand.Validation.cs) ----
    // The section records are checked as ItemRegistry.GetEntityRecords reads them together: the panel list (openings) is
    // common to the floor/area sections (upper: CalcerOptions, RequestHandlers) and the wall sections (lower:
    // PersistentItems, ChartItemSource), so an opening may share a name with a floor or with a wall section.
    private IEnumerable<CalcerBase> CommonCalcers => AuxiliaryItems;
    private IEnumerable<CalcerBase> UpperCalcers => CalcerOptions.Concat<CalcerBase>(RequestHandlers);
    private IEnumerable<CalcerBase> LowerCalcers => PersistentItems.Concat<CalcerBase>(ChartItemSource);
    // The five parameter lists the validation names besides the six it names directly (table, numeric, flag, choice, list,
    // text): grid between flag and choice, cable between choice and list, and hinge, support and offset for the rest.
    private ItemCollection<DynamicResult16> OptionalRules => gridParameters;
    private ItemCollection<DynamicResult11> OpeningRules => cableParameters;
    private ItemCollection<DynamicResult24> AuxiliaryRules => hingeParameters;
    private ItemCollection<DynamicResult25> SupplementaryRules => supportParameters;
    private ItemCollection<DynamicResult22> PlateRules => offsetParameters;



    /// <summary>Deletes a group from the building's own groups (the group list's delete button, ShapeListWindow).</summary>
    internal bool RemoveGroup(FilterContext group) => group != null && GetContainer().Remove(group);

    /// <summary>The building's name (the scenario toolbar binds its caption to it).</summary>
    public string Name => GetCalcerValue(ItemCountKey) as string;

    /// <summary>
    /// Whether the building may be written: the main window saves it only when its own validation (Validate) reports no
    /// error.
    /// </summary>
    internal bool CanSave()
    {
        BuildOptions report = new BuildOptions();
        Validate(report);
        return !report.HasErrors();
    }

    /// <summary>
    /// Reads the model of the running SAFE, the first of the three read commands of the argument list (BuildMenu2): as its
    /// two twins read ETABS and SAP2000, with the slab pass SAFE's models are read for (ArgumentPairReader: BuildPass.Slab).
    /// </summary>
    private void ReadApiData(System.Collections.IEnumerable b)
    {
        // Without a live connection, report the missing API link and skip reading.
        if (!PrilaFens.WinMain.IsConnectedSafe)
        {
            PrilaFens.WinMain.winMainThis.ReportAPI();
            return;
        }
        PrilaFens.WinMain.isInAPICalc = true;
        PrilaFens.WinMain.winMainThis.Read_F2k_API(false, PrilaFens.WinMain.safe_cSapModel2020, BuildPass.Slab);
        PrilaFens.WinMain.isInAPICalc = false;
    }

    // The update passes BuildScene runs once every default exists: the pattern slots are looked up again from the patterns
    // (PopulateSlots without creating), and the combination slots again from the load cases (ResolveCallSites).
    private void UpdateLoadPatterns() => PopulateSlots(false);
    private void UpdateCombinations() => ResolveCallSites();


    // ---- The element hosts and the child-item choices under their obfuscated names ----
    // GetChildTemplates/GetListTool: the rows that offer child items (NodeMerger.ChoiceProperty; EntityRelation/ITagged.RawDesignResults) call one
    // member on them for the list (Materialize), with the very title of a CommandBase's child-item list (994745018, BuildQuery),
    // and only the two CommandBase defaults hold ChildItem2s. The frame row takes the toolbar section, whose children are the
    // frame kinds (beam, column, brace: ElementKind.Frame, as NodeMerger tags itself Frame); the area rows take the command menu.
    // (A join with primaryNumeric/hingeRule rested on declaration order only and gave types without that member.)
    // GetBasePlateHost/GetTaggedHost/GetKindedHost: the rule host each element kind is made with (BasePlateElement, ITagged, IKindedElement), beside the scene
    // objects' common host (wallRule, SceneObject). Nothing else names them and no default step makes them, so each is a host of
    // its own, made on first use like the document's other rule hosts (owner key = the building). (A join with calcKeyD..F rested
    // on declaration order only.)
    private CalcerKeys2 basePlateHost;
    private CalcerKeys2 taggedHost;
    private CalcerKeys2 kindedHost;
    private CalcerKeys2 placeholderHost;
    internal CalcerKeys2 GetBasePlateHost() => basePlateHost ??= MakeRuleHost();
    internal CalcerKeys2 GetTaggedHost() => taggedHost ??= MakeRuleHost();
    internal CalcerKeys2 GetKindedHost() => kindedHost ??= MakeRuleHost();

    private CalcerKeys2 MakeRuleHost()
    {
        CalcerKeys2 host = new CalcerKeys2(this, GetDocument());
        host.SetCalcerLiteral(OwnerKey, false, this);
        return host;
    }


    // A new drop panel (DropPanel) takes the first floor section, as a new wall arc takes the first wall section
    // (AnnotationToolCommand.SectionLists.cs: ChartItemSource.FirstOrDefault): the floor-section list the defaults seed.
    private ItemCollection<RequestHandlerBase> OffsetTemplates => CalcerOptions;

    // InitializeCalcers starts from the cleared argument set, as the import's clearing step does (GetLayout().Reset()).
    private void ResetDefaults() => GetLayout().Reset();


    // A scene object's parent choices (SceneObject / Annotation: ParentProperty, of ItemCalcer): the document's ItemCalcer list.
    internal ItemCollection<ItemCalcer> GetParentOptions() => ItemCalcers;

    // The building view's redraw counter (UC_DaModel_TD_Building: currOfDrawedAll), the same counter the plan view takes
    // from GetModelTowerArray().GetCurrentDataOfDrawed() for the same field.
    internal ModelTowerArray GetAttributeClipboard() => GetModelTowerArray();

    // A new frame's default scale when no grid parameter matches (NodeMerger): the document's default grid parameter, kept
    // beside gridParameters as the ratio default (GetRatio, read by the same constructor) is kept beside numericParameters.
    internal DynamicResult16 CreateDefaultScale() => gridRule;


    // The grid lines of the model's grid system (settings dialog): the default grid system's two line lists, the pair
    // InitializeCalcers clears and orders together (FirstSeries, DetailRows), as the X and the Y lines.
    private DimensionLayout GetGridSystem() => tileIndex?.GetValue() ?? OrderedSteps?.OfType<DimensionLayout>().FirstOrDefault();
    internal SortedObservableList<Candle> GetGridXModel() => GetGridSystem()?.CreateFirstSeriesList();
    internal SortedObservableList<Candle> GetGridYModel() => GetGridSystem()?.CreateDetailRowsList();


    /// <summary>
    /// Whether a group may stand in the building's own groups: it has a name and no other of them has it (the rule the
    /// validation applies to the pooled group names, AnnotationToolCommand.Validation.cs).
    /// </summary>
    internal bool IsSatisfyWithOutFrame(FilterContext group)
    {
        string name = group?.ToString();
        return !string.IsNullOrEmpty(name) && !GetFilters().Any(other => !ReferenceEquals(other, group) && other.ToString() == name);
    }


    // The placeholder's children row (IPlaceholder: EntityRelation.RawDesignResults) is the tagged element's row of the same
    // key and item type (ITagged.BuildListCalcer: GetListTool()), so it lists the same default's items.
    internal CommandMenu BuildChildList() => GetListTool();
    // The placeholder's rule host (IPlaceholder), in the place where the other element kinds take theirs (GetBasePlateHost, GetTaggedHost, GetKindedHost): a
    // host of its own, made the same way.
    internal CalcerKeys2 GetDefaultHost() => placeholderHost ??= MakeRuleHost();


    // The extra input of the three advanced settings dialogs (WinMain.SettingsDialogs: the only branches that set one): the list the
    // dialog edits, as the settings records (DB_SettingsData Floor/Wall/StairCoverData.Apply) recognise their target by it.
    internal ItemCollection<ArgSet> UIAdvRedesignedDimensions => stud_FLOORSPARAMETRICS;
    internal ItemCollection<BandPlot> UIAdvRedesignControl => stud_WALLSPARAMETRICS;
    internal ItemCollection<AxisKind3> UIAdvBoundaries => stud_LANDINGSPARAMETRICS;



    // ---- The members the element rows, the import, the save and the settings dialogs call (list C, second pass) ----

    // The design items a frame or wall row picks (NodeMerger/PileElement/IFlaggedElement: CalcItem<CommandDescriptor>): the
    // command items of the selected design codes, the same items the validation checks the names of (AnnotationToolCommand.Validation.cs:
    // ConcreteFrame.CodeItems, SteelFrame.CodeItems, ShearWall.First/SecondCodeItems). The plan links (CodeFilters.Constructor.cs) read the
    // Command row for a concrete report and the Parameter row for a steel (Dimension) report, so Command offers the concrete frame
    // code's items and Parameter the steel frame code's; the Target row, which the wall's shear row shares (IFlaggedElement: same
    // caption ids 994648440/994648342), offers the shear wall code's two groups.
    internal IEnumerable<CommandDescriptor> GetConcreteFrameCodeItems() => Selected_DesignCode_ConcreteFrame.CodeItems;
    internal IEnumerable<CommandDescriptor> GetSteelFrameCodeItems() => Selected_DesignCode_SteelFrame.CodeItems;
    internal IEnumerable<CommandDescriptor> GetShearWallCodeItems() => Selected_DesignCode_ShearWall.FirstCodeItems.Concat(Selected_DesignCode_ShearWall.SecondCodeItems);

    // A new wall arc's offset row (ArcEntity: EntityRelation.FromPreviousRaw, of DynamicResult22, whose choices are
    // offsetParameters): the first of the two offset defaults the document keeps beside that list, else the list's first item.
    internal DynamicResult22 GetDefaultOffset() => primaryOffset ?? offsetParameters?.FirstOrDefault();

    // The three item sets the import empties right after the load-case settings (ArgumentPairReader.AnalysisImport.cs: GetLayout().Reset(),
    // then these, then the combinations and load cases they point at): the selected design codes, whose item lists are the other
    // named item sets of the model besides the combinations (validation order: concrete frame, steel frame, shear wall).
    internal DesignCodeKind GetSecondLayout() => Selected_DesignCode_ConcreteFrame;
    internal DesignCodeKind GetThirdLayout() => Selected_DesignCode_SteelFrame;
    internal DesignParameterCalcer GetFourthLayout() => Selected_DesignCode_ShearWall;

    // The two child-item commands the document keeps (CommandBase: a list of ChildItem2 records and its BuildQuery, titled
    // 994745018 like the rows that offer them: Annotation.PropertyChildren, ProfileKey.ListLiteral, EntityRelation.RawDesignResults).
    // The toolbar section makes the beam, column and brace child items; the command menu makes the edit, rename, duplicate and
    // delete items. No default step makes them, so each is made on first use under the document (CommandBase ignores the name).
    internal CommandMenu GetListTool() => settingsGroup ??= new CommandMenu(this, this, string.Empty);
    internal ToolbarSection GetChildTemplates() => tendonRule ??= new ToolbarSection(this, this, string.Empty);
    // BuildScene counts its child items once every pattern exists (they are made on the first load pattern).
    private ToolbarSection childSource => GetChildTemplates();

    // ---- The settings dialogs of the main window (WinMain.SettingsDialogs btn__) ----
    // No list of the document carries the titles these dialogs show; each is the list its name and ribbon place name.

    /// <summary>The model a table dialog edits, made when the dialog opens (WinMain.SettingsDialogs: tags "1" to "3").</summary>
    internal sealed class DialogModel
    {
        private readonly Func<object> make;

        internal DialogModel(Func<object> make)
        {
            this.make = make;
        }

        internal object CreateModel() => make();
    }

    // Load types: the load patterns (LoadCaseElement: each with its action kind), as GetLoadPatternsModel.
    internal DialogModel GetLoadTypes() => new DialogModel(() => CreateRepeatList());
    // Load cases: the case list with its add commands (BuildMenu over Blocks), the cases the combinations take terms on.
    internal DialogModel GetLoadCases() => new DialogModel(() => BuildMenu());
    // Load combinations: every combination of the model, the five combination lists together (the other buttons open one each).
    internal DialogModel GetLoadCombinations() => new DialogModel(() => BuildingStore.Concat(braceRows).Concat(Annotations).Concat(parentLayer).Concat(Elements).ToList());

    // Centre of mass and sway limit: storey quantities, shown over the storeys (as the storey table, tag "9").
    internal SortedObservableList<StoryInfo> GetCenterMassModel() => UIListStories;
    internal SortedObservableList<StoryInfo> GetLimitSwayModel() => UIListStories;
    // Column and beam ultimate forces: the frames the forces are read for, the columns and the beams of the storey structures,
    // picked as the main window's Select Columns / Select Beams spell them out (WinMain.SelectByKind, WinMain.DelegateCache: a column's
    // ends share X and Y; a beam is a non-vertical line with both ends on one storey at one Z).
    private IEnumerable<NodeMerger> GetStoreyFrames() => Containers.Where(container => ElementRules.Any(story => story.GetOwnerNode() == container)).SelectMany(container => container.GetChildren()).OfType<NodeMerger>();
    private static bool IsColumnFrame(NodeMerger line) => line.GetStartEndpoint().GetX() == line.GetEndEndpoint().GetX() && line.GetStartEndpoint().GetY() == line.GetEndEndpoint().GetY();
    internal IEnumerable<NodeMerger> GetColumnUltimateForcesModel() => GetStoreyFrames().Where(IsColumnFrame).ToList();
    internal IEnumerable<NodeMerger> GetBeamUltimateForcesModel() => GetStoreyFrames().Where(line => !IsColumnFrame(line) && ReferenceEquals(line.GetStartEndpoint().GetStory(), line.GetEndEndpoint().GetStory()) && line.GetStartEndpoint().GetZ() == line.GetEndEndpoint().GetZ()).ToList();
    // Frame beams and frame columns: the two frame-section lists no other dialog opens (BuildSummaryResults over CalcerSource,
    // the sections the beam tools place from through ResultColumnsByCode; BuildDetailResults over ResultsDetailList).
    internal SortedObservableList<NamedItem3> GetFrameBeamsModel() => BuildSummaryResults();
    internal SortedObservableList<NamedItem3> GetFrameColumnsModel() => BuildDetailResults();
    // Column rebar ratio: the building's own rows (MaxRebarRatio/MinRebarRatio, which the column design reads, WinMain.ApplyFrameChanges).
    internal IEnumerable<AnnotationToolCommand> GetColumnRebarRatioModel() => new[] { this };
    // Member sizes: the structural section list with its add command (StructSections over PrimarySource).
    internal SortedObservableList<PrimaryItem> GetMemberSizesModel() => StructSections();
    // Snap, log and report settings: the drawing context (units, arc segmentation, pen sets: ContextKey), the save slot the
    // model keeps, and the design summary entries whose region row places them on the report page (ListEntry).
    internal IEnumerable<ContextKey> GetSnapSettingsModel() => new[] { GetPenSet() };
    internal IEnumerable<SaveSlot> GetLogSettingsModel() => new[] { saveSlot };
    internal SortedObservableList<ListEntry> GetReportSettingsModel() => UIList_Daftarchehs;

    // ---- Before the building is written (WinMain.AnchorFinder SaveContext.Save) ----
    /// <summary>A part of the building that keeps state outside it and writes it back before the building is saved.</summary>
    internal interface ISaveListener
    {
        void OnSaving();
    }

    // The two optional parts the save tells first (skipped when null): nothing attaches one yet.
    [NonSerialized]
    internal ISaveListener dje_zKV9Z25VS5M7JVD58YHF25_ejd;
    [NonSerialized]
    internal ISaveListener dje_zYS3WGXZ5FQK9GYL2W2LBQ_ejd;


    // ---- Groups, sections and load cases (list C, second pass) ----

    /// <summary>
    /// Whether the building takes a new group's condition (IsSatisfyRestrain, then every storey the same way): holding no value
    /// for it, the building gets the condition's default, as the validation gives every storey each group's value
    /// (ValidateElementRules); it is satisfied when the condition then gives a value here. The change is recorded, so
    /// IsSatisfyRestrain takes it back when a later host refuses.
    /// </summary>
    internal bool IsSatisfyForSelection(CalcerKey condition)
    {
        if (condition == null)
        {
            return false;
        }
        if (IsEmpty(condition))
        {
            SetCalcerLiteral(condition, true, condition.DefaultValue);
        }
        return IsValid(condition);
    }

    /// <summary>
    /// BuildScene's section pass, once every material and bar default exists: each frame section resolves its material again
    /// (NamedItem3.CalcValueKey, the material the plan links read), so a section whose material was made after it is current.
    /// </summary>
    private void UpdateSections()
    {
        foreach (NamedItem3 section in CalcerSource.Concat(ResultsDetailList).Concat(ConnectionRules).ToArray())
        {
            section.IsValid(NamedItem3.CalcValueKey);
        }
    }

    // BuildScene's group pass: every storey takes the value of each group of the scopes, the walk the validation makes
    // (ValidateElementRules; it reports nothing).
    private void UpdateGroups() => ValidateElementRules(new BuildOptions());

    // The load patterns that have no load case of their own yet (a pattern's case bears its name: CalcContext.HasSameKind,
    // as AddCaseAssignment names it).
    private List<LoadCaseElement> GetPatternsWithoutCase()
    {
        return Columns.Where(pattern => !Blocks.Any(new CalcContext { Element = pattern }.HasSameKind)).ToList();
    }

    /// <summary>
    /// The load-case list's first generate command (BuildMenu; status 994743382 as the combination generators): every load
    /// pattern without a case gets its own, as each pattern the document makes does (AddCaseAssignment).
    /// </summary>
    private void UpdateFlows(System.Collections.IEnumerable b)
    {
        foreach (LoadCaseElement pattern in GetPatternsWithoutCase())
        {
            AddCaseAssignment(pattern);
        }
        GetDocument().RecordUndo(StringDecoder.GetString(994743856));
        GetDocument().Refresh();
    }

    /// <summary>
    /// The second generate command: the patterns without a case are offered in a check list (as the list's rename command offers
    /// its pairs, CheckListDialog, titled with the command's own caption), and each one picked gets its case.
    /// </summary>
    private void PromptNewElements(System.Collections.IEnumerable b)
    {
        App.Views.CheckListDialog dialog = new App.Views.CheckListDialog(this, GetPatternsWithoutCase(), StringDecoder.GetString(994744642));
        dialog.Owner = PrilaFens.WinMain.winMainThis.GetToppestDialog();
        dialog.ShowDialog();
        if (dialog.GetDialogAccepted())
        {
            IEnumerable<object> selected = dialog.GetSelectedItems();
            if (selected != null)
            {
                foreach (LoadCaseElement pattern in selected.OfType<LoadCaseElement>())
                {
                    AddCaseAssignment(pattern);
                }
            }
        }
        GetDocument().RecordUndo(StringDecoder.GetString(994744642));
        GetDocument().Refresh();
    }

    /// <summary>
    /// The third combination generator (the combination lists' third generate command with its dialog 994730136, whose id is also
    /// the prefix BuildScene seeds it with beside BuildLadder and BuildStructure, same arguments as BuildLadder): the ladder's
    /// combinations with the two earthquake directions crossed. The five gravity cases are the ladder's; each lateral and uplift
    /// case takes the X and the Y earthquake together at full scale (xScale, yScale) in the four sign pairs (+X+Y, +X-Y, -X+Y,
    /// -X-Y), the paired cases of both directions at 1.4, and the soil cases loaded on the sides the two directions load (1.6)
    /// and relieved on the others (0.9), as the ladder's derivations set them per direction. Names, the 0.35 switch of the dead
    /// factors and the envelopes are the ladder's.
    /// </summary>
    private void BuildCrossLadder(ItemCollection<Annotation2> store, bool nodeFlag, string prefix, double spectralValue, double xScale, double yScale, double reserved, bool createEnvelopes)
    {
        ResolveCallSites();
        List<Annotation2> combinations = new List<Annotation2>();
        List<Annotation2> collected = new List<Annotation2>();
        int counter = 1;
        bool spectral = spectralValue == 0.35;

        Annotation2 NewCombination()
        {
            int index = counter++;
            return new Annotation2(store, this, prefix + index.ToString(), true, false, false, true, AnnotationFlags.LinearAdditive, nodeFlag, false, false);
        }

        void Include(Annotation2 combination, object component, double factor)
        {
            if (component != null)
            {
                combination.AddComponent((AnnotationComponent)component, factor, false, false);
            }
        }

        void IncludeDead(Annotation2 combination, double factor)
        {
            Include(combination, DeadCaseA, factor);
            Include(combination, DeadCaseB, factor);
            Include(combination, DeadCaseC, factor);
            Include(combination, DeadCaseD, factor);
        }

        void IncludeSoil(Annotation2 combination, double fixedFactor)
        {
            Include(combination, MarkerPlotB, fixedFactor);
            Include(combination, MarkerPlotC, fixedFactor);
            Include(combination, MarkerPlotD, fixedFactor);
            Include(combination, MarkerPlotE, fixedFactor);
        }

        void Register(Annotation2 combination)
        {
            combinations.Add(combination);
            IEnumerable<Annotation2> nodes = CollectNodes(combination, nodeFlag);
            if (nodes != null)
            {
                collected.AddRange(nodes);
            }
        }

        // The gravity cases, as the ladder makes them.
        Annotation2 first = NewCombination();
        IncludeDead(first, 1.4);
        IncludeSoil(first, 1.6);
        Register(first);
        foreach ((Assignment roof, double roofFactor, double liveB, double liveD, double coverFactor) in new[]
        {
            (GhostLayerSeven, 0.5, 1.6, 1.6, 1.6),
            (GhostLayerFive, 0.5, 1.6, 1.6, 1.6),
            (GhostLayerSeven, 1.6, 0.5, 0.5, 1d),
            (GhostLayerFive, 1.6, 0.5, 0.5, 1d),
        })
        {
            Annotation2 gravity = NewCombination();
            IncludeDead(gravity, 1.2);
            Include(gravity, GhostLayerOne, coverFactor);
            Include(gravity, GhostLayerTwo, liveB);
            Include(gravity, GhostLayerThree, coverFactor);
            Include(gravity, GhostLayerFour, liveD);
            Include(gravity, GhostLayerSix, coverFactor);
            Include(gravity, roof, roofFactor);
            IncludeSoil(gravity, 1.6);
            Register(gravity);
        }

        // The crossed lateral (gravity present) and uplift (gravity relieved) families.
        foreach (bool uplift in new[] { false, true })
        {
            foreach ((int signX, int signY) in new[] { (1, 1), (1, -1), (-1, 1), (-1, -1) })
            {
                Annotation2 lateral = NewCombination();
                if (uplift)
                {
                    IncludeDead(lateral, spectral ? 0.69 : 0.9);
                    Include(lateral, VerticalPlot, -1d);
                }
                else
                {
                    IncludeDead(lateral, spectral ? 1.41 : 1.2);
                    Include(lateral, GhostLayerOne, 1d);
                    Include(lateral, GhostLayerTwo, 0.5);
                    Include(lateral, GhostLayerThree, 1d);
                    Include(lateral, GhostLayerFour, 0.5);
                    Include(lateral, GhostLayerSix, 1d);
                    Include(lateral, GhostLayerSeven, 0.2);
                    Include(lateral, VerticalPlot, 1d);
                }
                Include(lateral, LinkedPlotA, signX * xScale);
                Include(lateral, LinkedPlotC, signY * yScale);
                // A negative direction takes the alternate of its paired case, as the ladder's derivations do.
                Include(lateral, signX > 0 ? PairPlotA : PairPlotB, 1.4);
                Include(lateral, signY > 0 ? PairPlotC : PairPlotD, 1.4);
                Include(lateral, MarkerPlotB, signX > 0 ? 1.6 : 0.9);
                Include(lateral, MarkerPlotC, signX > 0 ? 0.9 : 1.6);
                Include(lateral, MarkerPlotD, signY > 0 ? 1.6 : 0.9);
                Include(lateral, MarkerPlotE, signY > 0 ? 0.9 : 1.6);
                Register(lateral);
            }
        }

        if (createEnvelopes)
        {
            if (CollectionHelpers.HasAny<Annotation2>(combinations))
            {
                Annotation2 envelope = new Annotation2(store, this, StringDecoder.GetString(994745900) + prefix, false, false, false, false, AnnotationFlags.Envelope, nodeFlag, false, false);
                foreach (Annotation2 combination in combinations)
                {
                    envelope.AddComponent(combination, 1d, false, false);
                }
            }
            if (CollectionHelpers.HasAny<Annotation2>(collected))
            {
                Annotation2 nodeEnvelope = new Annotation2(store, this, StringDecoder.GetString(994733374) + prefix + StringDecoder.GetString(994733363), false, false, false, false, AnnotationFlags.Envelope, nodeFlag, false, false);
                foreach (Annotation2 node in collected)
                {
                    nodeEnvelope.AddComponent(node, 1d, false, false);
                }
            }
        }
    }

    /// <summary>
    /// The steel the command defines its decks with: its own default deck pairs the default concrete with GetLookupTable()
    /// (the unfilled deck's Scale, printed in the deck-material row); the filled deck's report prints the same row from here.
    /// </summary>
    internal Dimension GetDefinition() => GetLookupTable();
}
