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
    internal CalcerContext aqmz() => GetHistory();
    internal CalcerContext agbb() => GetHistory();
    internal CalcerContext GetModel() => GetHistory();
    // AddPrimaryItem names the undo step and refreshes through it, as the sibling add handlers do through GetHistory().
    internal CalcerContext GetOwnerView() => GetHistory();

    // The unit and argument settings the values are read through.
    internal ArgumentFlags GetHost() => GetLayout();
    internal ArgumentFlags ahfw() => GetLayout();
    internal AxisKind ahfx() => GetCalcEngine();
    internal InputMap ahfv() => GetRegion();
    internal BuildingLevel ahfd() => GetDefaultRoot();
    // The hosts the load passes read their settings keys from: the document's one AxisKind (as RegionBuilder2.12 reads its
    // AxisKind keys from ahfx()) and its one ChoiceValue holder, the region (the seismic pass reads the four-kind category,
    // default Third = factor 1.0, from ahfv(); the wind passes switch the same four kinds, default Third = 1.0).
    internal AxisKind GetSettings() => GetCalcEngine();
    internal InputMap GetCategorySettings() => GetRegion();
    internal InputMap GetChoices() => GetRegion();

    // Every scene object of the model, storey by storey: the drawing-wide form of BuildingElement.GetObjects()/GetElements()
    // (each storey's objects), as GetPointPairs (AnnotationToolCommand.18.cs) walks them and their children.
    internal System.Collections.Generic.IEnumerable<SceneObject> GetObjects() => SelectAllItems();
    internal System.Collections.Generic.IEnumerable<SceneObject> GetElements() => SelectAllItems();

    // The lists offered in the property grids (the order of the list builders).
    internal SortedObservableList<AxisKind3> ahbz() => Struct_Br_Sections();
    internal SortedObservableList<NodeMerger> ahcg() => Horizontal_Stiffener();
    internal SortedObservableList<IFlaggedElement> ahci() => Vertical_Stiffener();
    internal MergedCollection<AreaRef> ahco() => UIListSlabs();
    internal SortedObservableList<ItemCalcer> ahcp() => SlabWithRebar();
    internal MergedCollection<FilterContext> ahct() => UIList_Groups_Slab();

    // The document's collections under their other names.
    internal ItemCollection<BuildingLevel> DeflectionRules { get => Levels; set => Levels = value; }
    internal ItemCollection<BuildingLevel> dje_zXSJKP46MKYNJG2Q_ejd => Levels;
    internal ItemCollection<Rebar> ColumnRules { get => Rebars; set => Rebars = value; }
    internal ItemCollection<Rebar> rebars => Rebars;
    internal ItemCollection<RequestHandlerBase> AreaSections => CalcerOptions;
    internal ItemCollection<RequestHandlerBase> dje_z39H6YBTLTFRG7XMAT5BR4_ejd => RequestHandlers;
    internal ItemCollection<NamedItem3> sections => ConnectionRules;
    internal ItemCollection<NamedItem3> SectionProperties => ConnectionRules;
    internal ItemCollection<NamedItem3> FrameSections => ConnectionRules;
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
    // The document's one NamedItem4 list, as ElementNode finds a tag in it by name.
    internal ItemCollection<NamedItem4> dje_zUCKMG6TXBZZ752NF3Y92W_ejd => seismicRules;
    private ItemCollection<NamedItem4> namedItems { get => seismicRules; set => seismicRules = value; }
    internal ItemCollection<FinalState> WindRules => windRules;
    internal ItemCollection<FinalState> SecondaryTags => windRules;
    private ItemCollection<FinalState> finalStates { get => windRules; set => windRules = value; }
    internal ItemCollection<MaterialEntry> ReportRules => reportRules;
    internal ItemCollection<BandPlot> dje_z9B4KVVF2MGTA3KKSWKHHV_ejd => CalcerListSource;
    internal CalcerHolder<DimensionLayout> CoordinateSystems => tileIndex;
    internal System.Collections.ObjectModel.ObservableCollection<NamedGuid> Stories => CellItems;

    // The default-building state (AnnotationToolCommand.19.cs): whether the document is new (set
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
    // The list the import makes its contours in (ArgumentPairReader.2.cs: new Contour(calcModel.ContourSections, ...)), the one
    // BuildScene makes the default Contour in (AnnotationToolCommand.19.cs: new Contour(areas, ...)).
    internal ItemCollection<AreaItem> ContourSections => AreaList;
    // The mat sections the import hands to BuildFoundMat (ArgumentPairReader.6.cs: FoundationSections then ExtraFoundationSections):
    // the contours of AreaList (FoundMatCommand takes its mat section from AreaList as a Contour), then the list declared beside it
    // that the defaults seed with the one item named 994825215 (AnnotationToolCommand.3.cs), the name the import's default mat section is found by.
    internal System.Collections.Generic.IEnumerable<Contour> FoundationSections => System.Linq.Enumerable.OfType<Contour>(AreaList);
    internal System.Collections.Generic.IEnumerable<Contour> ExtraFoundationSections => System.Linq.Enumerable.OfType<Contour>(SectionItems);

    // The unique names of new items (GetUniqueName).
    internal string NextFreeName(System.Collections.Generic.IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator) => GetUniqueName(items, baseName, startIndex, matchPartial, allowPlain, separator);
    internal static string MakeUniqueName(System.Collections.Generic.IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator) => GetUniqueName(items, baseName, startIndex, matchPartial, allowPlain, separator);
    internal static string CreateUniqueName(System.Collections.Generic.IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator) => GetUniqueName(items, baseName, startIndex, matchPartial, allowPlain, separator);
    private string CreateScope(System.Collections.Generic.IEnumerable<object> items, string baseName, int startIndex, bool matchPartial, bool allowPlain, string separator) => GetUniqueName(items, baseName, startIndex, matchPartial, allowPlain, separator);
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
    internal ItemCollection<PersistentBase> dje_zXBJ28UHBQXSL8RGULMESWYMPDETA_ejd => PersistentItems;
    // The second list of each pair the import concatenates (ArgumentPairReader.10.cs: wall sections after
    // PersistentItems, area sections after RequestHandlers): the list the defaults seed (AnnotationToolCommand.3.cs).
    internal ItemCollection<PersistentBase> dje_zN67HUJJWUQJ6RTR4ERPKNPMUCQHQ_ejd => ChartItemSource;
    internal ItemCollection<PersistentBase> OtherWallSections => ChartItemSource;
    internal ItemCollection<RequestHandlerBase> dje_zD2YXL9AUMYLYHZMSRQDDQ_ejd => CalcerOptions;
    // The frame-section pair, concatenated by the import the same way (ArgumentPairReader.10.cs:31): the extra list, then
    // the seeded one, whose first item is the default section (ConstraintKind; FramePlanItem takes CalcerSource.First()).
    internal ItemCollection<NamedItem3> dje_zSXWNVGP2_ejd => ConnectionRules;
    internal ItemCollection<NamedItem3> dje_zCNKDD3E5H77TLXA_ejd => CalcerSource;
    // The same pairs under the import's other names (ArgumentPairReader.6.cs: AreaSections then ExtraAreaSections,
    // PanelSections then ExtraPanelSections).
    internal ItemCollection<RequestHandlerBase> ExtraAreaSections => RequestHandlers;
    internal ItemCollection<PersistentBase> PanelSections => PersistentItems;
    internal ItemCollection<PersistentBase> ExtraPanelSections => ChartItemSource;
    // The frame-section pair (ArgumentPairReader.6.cs: FrameSections then ExtraFrameSections), as ArgumentPairReader.10.cs:31 concatenates it.
    internal ItemCollection<NamedItem3> ExtraFrameSections => CalcerSource;
    // The floor/area sections offered as choices (both lists).
    internal System.Collections.Generic.IEnumerable<RequestHandlerBase> CreateFirstCaseTable() => System.Linq.Enumerable.Concat(CalcerOptions, RequestHandlers);
    // The wall sections offered as choices (both lists).
    internal System.Collections.Generic.IEnumerable<PersistentBase> CreateSecondCaseTable() => System.Linq.Enumerable.Concat(PersistentItems, ChartItemSource);
    // The BeamLoad choices GroupQueryBuilder offers for any BeamLoad key: the same wall-section list the
    // first-commit CalcItem<BeamLoad> rows take (ConstraintKind.CreateLabelProperty, ArcEntity).
    internal System.Collections.Generic.IEnumerable<PersistentBase> CreateCaseCommandList() => CreateSecondCaseTable();
    internal ItemCollection<OffsetKind> OffsetSource => Offsets;
    // The document's arguments (ArgumentInfo), as AnalysisDrawing walks GetSource().BindingSources to place them (RegionBuilder2.13 takes their extents).
    internal ItemCollection<ArgumentInfo> Arguments => BindingSources;
    // The load patterns (LoadCaseElement: action kind, auto-load state, auto-load record), as the wind distribution walks them (RegionBuilder2.4.cs).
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
    // BandPlot / AreaPlot / ArgSet in them): the lists the document's defaults make those types in (AnnotationToolCommand.3.cs).
    internal ItemCollection<BandPlot> stud_WALLSPARAMETRICS => CalcerListSource;
    internal ItemCollection<AxisKind3> stud_LANDINGSPARAMETRICS => TertiarySource;
    internal ItemCollection<ArgSet> stud_FLOORSPARAMETRICS => SecondarySource;

    // The choices of the parameter rows (NodeMerger.4.cs, ITagged.cs): the document's list of that
    // parameter kind, one list per item type (no constructor in these files makes them yet).
    internal ItemCollection<CalcerKeys> ahgr() => numericParameters;
    internal ItemCollection<ArcRecord> ahgv() => flagParameters;
    internal ItemCollection<DynamicResult16> ahgz() => gridParameters;
    internal ItemCollection<ChoiceParameter> ahhd() => choiceParameters;
    internal ItemCollection<DynamicResult21> ahhh() => textParameters;
    internal ItemCollection<DynamicResult24> ahie() => hingeParameters;
    internal ItemCollection<IFlaggedElement> agxi() => TableSource;
    // The default frame modifiers (CalcerKeys, title 994672377 'modifiers' like the area's DynamicResult24 rows): the single CalcerKeys
    // the document keeps beside numericParameters, the list NodeMerger's modifier row (RatioProperty) offers through ahgr().
    internal CalcerKeys GetRatio() => primaryNumeric;
    // The group every scene object always holds among its children (SceneObject.cs:83/108-117 keep GetThirdEntity() there), which
    // SymbolNode2 leaves out of the groups an object shares; the document's only single MaterialGroup.
    internal MaterialGroup GetActiveItem() => GetThirdEntity();

    // The keys that tie the rule nodes together (made in the static constructor as KeyNode1..3,
    // in the order the rules use them).
    private static LiteralValue FrameRuleKey => KeyNode1;
    private static LiteralValue SectionKey => KeyNode2;
    // The same key as the finish/texture reports take an element's section under (PrilaFens/WinMain_6.cs).
    internal static LiteralValue Section => KeyNode2;
    private static LiteralValue WallRuleKey => KeyNode3;
    // The same two keys under the names the storey's own calcers chain by (StoryInfo.cs: Parent as FrameRule, Source as WallRule).
    internal static LiteralValue ParentKey => KeyNode1;
    internal static LiteralValue SourceKey => KeyNode3;
    // The storey key as the storey's groups store/read it (GroupCalcerBase, PointTupleConverter, BuildingRuleEvaluator).
    internal static LiteralValue agpp => KeyNode1;
    internal CalcerContext aqmy() => GetContext();

    // The keys of the document's own rows (PrilaFens/AnnotationToolCommand.cs), in the order the
    // static constructor makes them: four numbers (a centimetre length, two plain factors, a metre
    // length), then the default mass source (DynamicResult30) and the default soil (GridSheet).
    private static TypedValueNode zBase => LengthNode;
    private static TypedValueNode percentMax => FactorNode;
    private static TypedValueNode percentMin => ScaleNode;
    private static TypedValueNode sandSize => DistanceNode;
    // The same rows as the design code reads them (PrilaFens/WinMain.5.xaml.cs: the rebar ratio limits in percent, the aggregate size).
    internal static TypedValueNode MaxRebarRatio => FactorNode;
    internal static TypedValueNode MinRebarRatio => ScaleNode;
    internal static TypedValueNode MaxAggregateSize => DistanceNode;
    private static LiteralValue defaultMassSource => ResultNode;
    private static LiteralValue defaultSoil => GridNode;

    // The document's active mass source is stored under the default-mass-source key.
    private static LiteralValue MassSourceKey => ResultNode;
    // The same key as the import's active item (ArgumentPairReader.5.cs: reset, then set to the mass source flagged default).
    internal static LiteralValue ActiveItemKey => ResultNode;

    // Their choices: the mass sources (the DynamicResult30 list) and the soils (the GridSheet items).
    internal SortedObservableList<DynamicResult30> GetMassSources() => CreatePrimaryList();
    internal System.Collections.Generic.IEnumerable<GridSheet> CreateGridCommand() => TendonRules;

    // The lists the settings dialogs open (first-commit WinMain.26.xaml.cs / WinMain.25.xaml.cs), each the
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
    // WinMain.25's OverturningMomentX button) with the same three commands, its generator taking agsk where X takes agsi.
    internal SortedObservableList<Annotation2> GetOverturningCombinationsY() => BuildList();
    // The soil-stress combinations (WinMain.25's LoadCombinationsSoilStress button): the one combination list no other button opens
    // (BuildingStore, braceRows, parentLayer and Elements are the other four), the service list BuildScene fills with unfactored
    // (factor 1, no linked pattern) combinations.
    internal ItemCollection<Annotation2> CreateMainCommand() => Annotations;
    // The calculation items (ItemGroup2 lists its children under the same title, 994773008).
    internal System.Collections.Generic.IEnumerable<CalcItemBase> CreateExportCommands() => CalcItems;
    // A combination term's load case (Cell3.SourceKey): the cases Annotation2 makes its new terms from (AttachUnlinkedSource,
    // AddLocationSet: GetTool().BuildMenu() minus the cases already taken).
    internal SortedObservableList<Assignment> GetResultColumns() => BuildMenu();

    // The load cases of the combinations, by their obfuscated names (declaration order) and by
    // the names the combination builders use.
    private Assignment agrt => BaseLayerOne;
    private Assignment agru => BaseLayerTwo;
    private Assignment agrv => BaseLayerThree;
    private Assignment agrw => BaseLayerFour;
    private Assignment agrx => GhostLayerOne;
    private Assignment agry => GhostLayerTwo;
    private Assignment agsa => GhostLayerFour;
    private Assignment agsc => GhostLayerSix;
    private Assignment agsd => GhostLayerSeven;
    private Assignment agsi => LinkedPlotA;
    private Assignment agsk => LinkedPlotC;
    private Assignment agsl => LinkedPlotD;
    private Assignment agso => PlotSeriesA;
    private Assignment agsw => MarkerPlotC;
    private Assignment agsy => MarkerPlotE;
    private Assignment DeadCaseA => BaseLayerOne;
    private Assignment DeadCaseB => BaseLayerTwo;
    private Assignment DeadCaseC => BaseLayerThree;
    private Assignment DeadCaseD => BaseLayerFour;
    private Assignment CoverLayer => GhostLayerSix;
    private Assignment TopLayer => GhostLayerSeven;
    private Assignment VerticalPlot => PlotSeriesA;
    private Assignment CrossPlotA => LinkedPlotE;
    private Assignment CrossPlotB => LinkedPlotF;
    // The patterns of the default combinations (AnnotationToolCommand.19.cs CreateCombination):
    // the four base layers, and the vertical case between the ghost layers and the linked case
    // (the place VerticalPlot takes in AnnotationToolCommand.14.cs).
    private Assignment BasePlotA => BaseLayerOne;
    private Assignment BasePlotB => BaseLayerTwo;
    private Assignment BasePlotC => BaseLayerThree;
    private Assignment BasePlotD => BaseLayerFour;
    private Assignment OffsetPlot => PlotSeriesA;

    // The paired seismic cases of AnnotationToolCommand.10.cs/.14.cs: the X case and its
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
    internal Annotation2 ahbn(Annotation2 source, string name, System.Collections.Generic.List<Annotation2> collected, bool flag, bool copyOrigin, bool sealedFlag, params (Assignment From, Assignment To, double Factor)[] substitutions) => CloneCombination(source, name, collected, flag, copyOrigin, sealedFlag, substitutions);
}
