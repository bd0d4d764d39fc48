/*
 * Declares the saved state of one model entity as a serializable object graph derived from
 * EntityBase: many typed ItemCollection and CalcerHolder members plus single rule and parameter
 * fields, all written to the file together. Fields marked NonSerialized, such as the tool host,
 * modelData, refreshCount, isBusy and the Assignment and LoadCaseElement slots, exist only while
 * the program runs and come back at their default values when a saved model is read back. They
 * must be set again before use. Static fields, such as the literal and typed value nodes, the
 * Comparable entries, random, ScaleFactor, Tolerance and Semaphore, belong to the type, are shared
 * by every instance and are never written with an instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;

[Serializable]
internal sealed partial class AnnotationToolCommand : EntityBase {
    /// <summary>
    /// Both collections hold EntityBase items, the same base type as this class, so saving one
    /// entity also writes every entity reachable from it. An entity found in both collections is
    /// stored once and restored as a single shared object.
    /// </summary>
    internal ItemCollection<EntityBase> enemies;
    internal ItemCollection<EntityBase> allies;
    /// <summary>
    /// Static, so one value applies to every instance at once and it is not saved with a model.
    /// </summary>
    private static double Tolerance;
    /// <summary>
    /// One generator shared by every instance; as a static it is never written to the file.
    /// </summary>
    internal static Random random;
    /// <summary>
    /// Left out of the file, so a model read back has null here until code assigns it again.
    /// </summary>
    [NonSerialized]
    internal ModelData2 modelData;
    /// <summary>
    /// These key nodes are static and not readonly. Any code with internal access can replace them,
    /// and every instance sees the new value at once.
    /// </summary>
    internal static LiteralValue OwnerKey;
    internal static LiteralValue KeyNode1;
    internal static LiteralValue KeyNode2;
    internal static LiteralValue KeyNode3;
    internal static LiteralValue KeyNode4;
    internal static TypedValueNode LengthNode;
    internal static TypedValueNode FactorNode;
    internal static TypedValueNode ScaleNode;
    internal static TypedValueNode DistanceNode;
    internal static LiteralValue ResultNode;
    internal static LiteralValue GridNode;
    /// <summary>
    /// Static readonly, so these three can only be assigned in a static initializer or static
    /// constructor and stay fixed after that.
    /// </summary>
    internal static readonly LiteralValue ClearedLiteral;
    internal static readonly LiteralValue CheckedLiteral;
    internal static readonly LiteralValue UncheckedLiteral;
    internal static TypedValueNode NodeE;
    /// <summary>
    /// Saved with the instance, so CalcerHolder&lt;int&gt; and everything it holds must be
    /// serializable, or writing the model throws SerializationException.
    /// </summary>
    internal CalcerHolder<int> scoresByPlayer;
    internal static UnitRegistry unitRegistry;
    /// <summary>
    /// Comparable01 to Comparable37 are 37 static entries shared by all instances and never saved.
    /// </summary>
    internal static ComparableItem Comparable01;
    internal static ComparableItem Comparable02;
    internal static ComparableItem Comparable03;
    internal static ComparableItem Comparable04;
    internal static ComparableItem Comparable05;
    internal static ComparableItem Comparable06;
    internal static ComparableItem Comparable07;
    internal static ComparableItem Comparable08;
    internal static ComparableItem Comparable09;
    internal static ComparableItem Comparable10;
    internal static ComparableItem Comparable11;
    internal static ComparableItem Comparable12;
    internal static ComparableItem Comparable13;
    internal static ComparableItem Comparable14;
    internal static ComparableItem Comparable15;
    internal static ComparableItem Comparable16;
    internal static ComparableItem Comparable17;
    internal static ComparableItem Comparable18;
    internal static ComparableItem Comparable19;
    internal static ComparableItem Comparable20;
    internal static ComparableItem Comparable21;
    internal static ComparableItem Comparable22;
    internal static ComparableItem Comparable23;
    internal static ComparableItem Comparable24;
    internal static ComparableItem Comparable25;
    internal static ComparableItem Comparable26;
    internal static ComparableItem Comparable27;
    internal static ComparableItem Comparable28;
    internal static ComparableItem Comparable29;
    internal static ComparableItem Comparable30;
    internal static ComparableItem Comparable31;
    internal static ComparableItem Comparable32;
    internal static ComparableItem Comparable33;
    internal static ComparableItem Comparable34;
    internal static ComparableItem Comparable35;
    internal static ComparableItem Comparable36;
    internal static ComparableItem Comparable37;
    /// <summary>
    /// Runtime-only: a model read back has 0 here unless code sets it, because the formatter does
    /// not run field initializers.
    /// </summary>
    [NonSerialized]internal int refreshCount;
    /// <summary>
    /// The tool host belongs to the running program: it is not written to the file, and a model read back gets a
    /// new one (MakeClockOnLoad), as the constructor makes it.
    /// </summary>
    [NonSerialized]private StopLayout clock;
    /// <summary>
    /// Readonly only limits assignment to a constructor. The field is not NonSerialized, so
    /// deserialization still fills it with the stored list even though no constructor runs.
    /// </summary>
    internal readonly CalcerList<INodeVisitor> nodeVisitors;
    /// <summary>
    /// Saved with the model. Its type matches ElementChecks, and if it points at an entry of that
    /// collection, the formatter keeps the shared reference across a save and load.
    /// </summary>
    private CheckTarget currentPlayer;
    /// <summary>
    /// Entries and the collections after it are serialized and matched by field name when read
    /// back. Renaming or removing one stops older files from loading unless versioning is handled.
    /// </summary>
    internal ItemCollection
    <CalcEntry>
    Entries;
    internal ItemCollection
    <ConvertedValue>
    buildings;
    internal ItemCollection
    <BuildingElement>
    Containers;
    internal ItemCollection
    <StoryInfo>
    ElementRules;
    internal ItemCollection
    <NamedItem3>
    CalcerSource;
    internal ItemCollection
    <NamedItem3>
    ResultsDetailList;
    internal ItemCollection
    <NamedItem3>
    ConnectionRules;
    internal ItemCollection
    <RequestHandlerBase>
    CalcerOptions;
    internal ItemCollection
    <RequestHandlerBase>
    RequestHandlers;
    internal ItemCollection
    <PersistentBase>
    ChartItemSource;
    internal ItemCollection
    <PersistentBase>
    PersistentItems;
    internal ItemCollection
    <PanelItem>
    AuxiliaryItems;
    internal ItemCollection
    <CheckTarget>
    ElementChecks;
    internal ItemCollection
    <BuildingLevel>
    Levels;
    internal ItemCollection
    <GroupCalcerBase>
    Processors;
    internal ItemCollection
    <Rebar>
    Rebars;
    internal ItemCollection
    <LoadCaseElement>
    Columns;
    internal ItemCollection
    <Assignment>
    Blocks;
    internal ItemCollection
    <IPathSegment>
    valves;
    internal ItemCollection
    <Annotation2>
    BuildingStore;
    internal ItemCollection
    <Annotation2>
    braceRows;
    internal ItemCollection
    <Annotation2>
    Annotations;
    internal ItemCollection
    <Annotation2>
    parentLayer;
    internal ItemCollection
    <Annotation2>
    Elements;
    internal ItemCollection
    <DynamicResult30>
    PrimaryItems;
    internal ItemCollection
    <SecondaryModel>
    SecondaryItems;
    internal ItemCollection
    <CaseRule>
    TertiaryItems;
    internal ItemCollection
    <ArgSet>
    SecondarySource;
    internal ItemCollection
    <AxisKind3>
    TertiarySource;
    internal ItemCollection
    <BandPlot>
    CalcerListSource;
    internal ItemCollection
    <ColumnDrawingBase>
    OrderedSteps;
    internal ItemCollection
    <BlockSource>
    FinalSteps;
    internal ItemCollection
    <UnitItem>
    UnitSource;
    internal ItemCollection
    <UnitItem>
    AltUnitSource;
    internal ItemCollection
    <AreaItem>
    SectionItems;
    internal ItemCollection
    <AreaItem>
    AreaList;
    internal ItemCollection
    <GridSheet>
    TendonRules;
    internal ItemCollection
    <CalcItemBase>
    CalcItems;
    internal ItemCollection
    <DesignSheet>
    DesignSheets;
    internal ItemCollection
    <ModelSheet>
    StrutRules;
    internal ItemCollection
    <ArgumentInfo>
    BindingSources;
    internal ItemCollection
    <ListEntry>
    ListSource;
    internal ItemCollection
    <SourceItem>
    PrimarySource;
    internal ItemCollection
    <NodeMerger>
    LabelSource;
    internal ItemCollection
    <IFlaggedElement>
    TableSource;
    internal ItemCollection
    <ArcEntity>
    ChartSource;
    internal ItemCollection
    <OffsetKind>
    Offsets;
    internal ItemCollection
    <ItemCalcer>
    ItemCalcers;
    /// <summary>
    /// Like Tolerance, static and writable: shared by every instance and not stored in the file.
    /// </summary>
    internal static double ScaleFactor;
    internal CalcerHolder
    <DimensionLayout>
    tileIndex;
    /// <summary>
    /// From here through MarkerPlotE, every Assignment field is private and NonSerialized, so each
    /// one is null after a load until it is set again.
    /// </summary>
    [NonSerialized]
    private Assignment BaseLayerOne;
    [NonSerialized]
    private Assignment BaseLayerTwo;
    [NonSerialized]
    private Assignment BaseLayerThree;
    [NonSerialized]
    private Assignment BaseLayerFour;
    [NonSerialized]
    private Assignment GhostLayerOne;
    [NonSerialized]
    private Assignment GhostLayerTwo;
    [NonSerialized]
    private Assignment GhostLayerThree;
    [NonSerialized]
    private Assignment GhostLayerFour;
    [NonSerialized]
    private Assignment GhostLayerFive;
    [NonSerialized]
    private Assignment GhostLayerSix;
    [NonSerialized]
    private Assignment GhostLayerSeven;
    [NonSerialized]
    private Assignment GhostLayerEight;
    [NonSerialized]
    private Assignment GhostLayerNine;
    [NonSerialized]
    private Assignment GhostLayerTen;
    [NonSerialized]
    private Assignment GhostLayerEleven;
    [NonSerialized]
    private Assignment LinkedPlotA;
    [NonSerialized]
    private Assignment LinkedPlotB;
    [NonSerialized]
    private Assignment LinkedPlotC;
    [NonSerialized]
    private Assignment LinkedPlotD;
    [NonSerialized]
    private Assignment LinkedPlotE;
    [NonSerialized]
    private Assignment LinkedPlotF;
    [NonSerialized]
    private Assignment PlotSeriesA;
    [NonSerialized]
    private Assignment PlotSeriesB;
    [NonSerialized]
    private Assignment PlotSeriesC;
    [NonSerialized]
    private Assignment PlotSeriesD;
    [NonSerialized]
    private Assignment PlotSeriesE;
    [NonSerialized]
    private Assignment PlotSeriesF;
    [NonSerialized]
    private Assignment MarkerPlotA;
    [NonSerialized]
    private Assignment MarkerPlotB;
    [NonSerialized]
    private Assignment MarkerPlotC;
    [NonSerialized]
    private Assignment MarkerPlotD;
    [NonSerialized]
    private Assignment MarkerPlotE;
    /// <summary>
    /// slot01 to slot32 are 32 runtime-only LoadCaseElement references, the same type that Columns
    /// stores. An object they point to is saved only if it is reachable some other way, such as
    /// through Columns, and the slot itself is null after a load.
    /// </summary>
    [NonSerialized]
    private LoadCaseElement slot01;
    [NonSerialized]
    private LoadCaseElement slot02;
    [NonSerialized]
    private LoadCaseElement slot03;
    [NonSerialized]
    private LoadCaseElement slot04;
    [NonSerialized]
    private LoadCaseElement slot05;
    [NonSerialized]
    private LoadCaseElement slot06;
    [NonSerialized]
    private LoadCaseElement slot07;
    [NonSerialized]
    private LoadCaseElement slot08;
    [NonSerialized]
    private LoadCaseElement slot09;
    [NonSerialized]
    private LoadCaseElement slot10;
    [NonSerialized]
    private LoadCaseElement slot11;
    [NonSerialized]
    private LoadCaseElement slot12;
    [NonSerialized]
    private LoadCaseElement slot13;
    [NonSerialized]
    private LoadCaseElement slot14;
    [NonSerialized]
    private LoadCaseElement slot15;
    [NonSerialized]
    private LoadCaseElement slot16;
    [NonSerialized]
    private LoadCaseElement slot17;
    [NonSerialized]
    private LoadCaseElement slot18;
    [NonSerialized]
    private LoadCaseElement slot19;
    [NonSerialized]
    private LoadCaseElement slot20;
    [NonSerialized]
    private LoadCaseElement slot21;
    [NonSerialized]
    private LoadCaseElement slot22;
    [NonSerialized]
    private LoadCaseElement slot23;
    [NonSerialized]
    private LoadCaseElement slot24;
    [NonSerialized]
    private LoadCaseElement slot25;
    [NonSerialized]
    private LoadCaseElement slot26;
    [NonSerialized]
    private LoadCaseElement slot27;
    [NonSerialized]
    private LoadCaseElement slot28;
    [NonSerialized]
    private LoadCaseElement slot29;
    [NonSerialized]
    private LoadCaseElement slot30;
    [NonSerialized]
    private LoadCaseElement slot31;
    [NonSerialized]
    private LoadCaseElement slot32;
    /// <summary>
    /// The single fields from here to mainBuilding are saved. Several share a type with a
    /// collection: inventoryA and inventoryB with ElementRules, inventoryC with Levels,
    /// loadCaseRule with TertiaryItems, defaultSlab with RequestHandlers and CalcerOptions, and
    /// pierRule and spanRule with Rebars. One that points into its collection still does so after a
    /// load.
    /// </summary>
    private StoryInfo inventoryA;
    private StoryInfo inventoryB;
    private BuildingLevel inventoryC;
    private WeatherState frameRule;
    private CalcerKeys2 generalRule;
    private CalcerKeys2 beamRule;
    private CalcerKeys2 columnRule;
    private CalcerKeys2 wallRule;
    private CalcerKeys2 slabRule;
    private CalcerKeys2 braceRule;
    private CaseRule loadCaseRule;
    private RequestHandlerBase defaultSlab;
    private Rebar pierRule;
    private Rebar spanRule;
    private CalcerHolder
    <ConvertedValue>
    nodeSet;
    private CalcerHolder
    <CaseItem>
    jointSet;
    private CalcerHolder
    <Dimension>
    areaSet;
    private CalcerHolder
    <Dimension>
    highGradeSet;
    private CalcerHolder
    <Dimension>
    frameSet;
    private InputMap inputMap;
    private ArgumentFlags scoreBoard;
    private AxisKind axisKind;
    private PanelParameter cameraRig;
    private TimerState audioBank;
    private RingProfile resourcePool;
    private MapGrid timerState;
    private ContextKey playerStates;
    private RangeConfig eventChannel;
    private SaveSlot saveSlot;
    private ResultOption mainUnit;
    private SweepProfile mainBuilding;
    /// <summary>
    /// Saved collections. materialRule shares MaterialEntry with reportRules, so it can refer to
    /// one of its entries, and that shared reference survives a save and load.
    /// </summary>
    internal ItemCollection
    <NamedItem4>
    seismicRules;
    internal ItemCollection
    <FinalState>
    windRules;
    internal ItemCollection
    <MaterialEntry>
    reportRules;
    private MaterialEntry materialRule;
    private CalcerKeys2 calcEngine;
    private CommandMenu settingsGroup;
    /// <summary>
    /// Each parameter collection from here on has a single saved field of the same element type:
    /// numericParameters with primaryNumeric, flagParameters with primaryFlag, gridParameters with
    /// gridRule, choiceParameters with primaryChoice, cableParameters with cableRule,
    /// hingeParameters with hingeRule and supportParameters with supportRule. offsetParameters
    /// pairs with both primaryOffset and secondaryOffset, while textParameters, listParameters and
    /// tableParameters have no such partner.
    /// </summary>
    internal ItemCollection
    <CalcerKeys>
    numericParameters;
    private CalcerKeys primaryNumeric;
    internal ItemCollection
    <ArcRecord>
    flagParameters;
    private ArcRecord primaryFlag;
    internal ItemCollection
    <DynamicResult16>
    gridParameters;
    private DynamicResult16 gridRule;
    internal ItemCollection
    <ChoiceParameter>
    choiceParameters;
    private ChoiceParameter primaryChoice;
    internal ItemCollection
    <DynamicResult21>
    textParameters;
    private CalcerKeys2 engineHost;
    private ToolbarSection tendonRule;
    internal ItemCollection
    <DynamicResult11>
    cableParameters;
    private DynamicResult11 cableRule;
    internal ItemCollection
    <DynamicResult13>
    listParameters;
    internal ItemCollection
    <DynamicResult12>
    tableParameters;
    private CalcerKeys2 calcKeyA;
    private CalcerKeys2 calcKeyB;
    private CalcerKeys2 calcKeyC;
    private CalcerKeys2 calcKeyD;
    private CalcerKeys2 calcKeyE;
    private CalcerKeys2 calcKeyF;
    private ResultCache resultCache;
    internal ItemCollection
    <DynamicResult24>
    hingeParameters;
    private DynamicResult24 hingeRule;
    internal ItemCollection
    <DynamicResult25>
    supportParameters;
    private DynamicResult25 supportRule;
    internal ItemCollection
    <DynamicResult22>
    offsetParameters;
    private DynamicResult22 primaryOffset;
    private DynamicResult22 secondaryOffset;
    /// <summary>
    /// DimensionLayers1 to DimensionLayers6 all hold DimensionLayer, and each is followed by a
    /// CalcerHolder of its own item type, LayerItemA to LayerItemF; the last holder is named
    /// missionIndex. All twelve fields are saved.
    /// </summary>
    internal ItemCollection
    <DimensionLayer>
    DimensionLayers1;
    private CalcerHolder
    <LayerItemA>
    layerItemsA;
    internal ItemCollection
    <DimensionLayer>
    DimensionLayers2;
    private CalcerHolder
    <LayerItemB>
    layerItemsB;
    internal ItemCollection
    <DimensionLayer>
    DimensionLayers3;
    private CalcerHolder
    <LayerItemC>
    layerItemsC;
    private CalcerKeys2 calcKeyG;
    private CalcerKeys2 calcKeyH;
    internal ItemCollection
    <DimensionLayer>
    DimensionLayers4;
    private CalcerHolder
    <LayerItemD>
    layerItemsD;
    internal ItemCollection
    <DimensionLayer>
    DimensionLayers5;
    private CalcerHolder
    <LayerItemE>
    layerItemsE;
    internal ItemCollection
    <DimensionLayer>
    DimensionLayers6;
    private CalcerHolder
    <LayerItemF>
    missionIndex;
    /// <summary>
    /// Saved, so the value the flag has when the model is written is in the file and comes back on
    /// load.
    /// </summary>
    private bool isDirty;
    /// <summary>
    /// One SemaphoreSlim for the whole type, shared by every instance and thread. Being static, it
    /// is never part of the file, which matters because SemaphoreSlim is not a serializable type.
    /// </summary>
    private static readonly SemaphoreSlim Semaphore;
    /// <summary>
    /// Not saved, so a model read back starts with false here.
    /// </summary>
    [NonSerialized]private bool isBusy;
}
