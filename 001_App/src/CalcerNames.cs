// The calculation framework's classes go by many names in the decompiled files (each file got its
// own names for the same obfuscated class). Each name below is the class it points at.

// Keys (CalcerKey): built with the six-argument form (owner type, descriptor, value type, default, list, owned).

// Calculations of one key's value (ValueSourceBase): built with (owner, key, recalc, name), override TryEvaluate.

// Owners of calculation nodes (CalcerNode): the first argument of every node's constructor.
global using CalcerSession = CalcerNode;
global using CalcerOwner = CalcerNode;
global using CalcerScope = CalcerNode;
global using ModelNode = CalcerNode;
global using ModelContext = CalcerNode;
global using Job = CalcerNode;
global using GeneratorOwner = CalcerNode;
global using GraphicOwner = CalcerNode;
global using DrawerContext = CalcerNode;
global using FeatureContext = CalcerNode;
global using ObservableCalcerHost = CalcerNode;
global using NodeOwner = CalcerNode;
global using NodeContext = CalcerNode;
global using CalcerParent = CalcerNode;
global using Context = CalcerNode;
global using ParentNode = CalcerNode;
global using BuilderContext = CalcerNode;
global using CalcNode = CalcerNode;
global using CalcDocument = CalcerNode;
global using OwnerNode = CalcerNode;
global using ContextOwner = CalcerNode;
global using ReaderContext = CalcerNode;
global using ModelContainer = CalcerNode;
global using StateContext = CalcerNode;
global using RuleContext = CalcerNode;
global using CalcerHost = CalcerNode;
global using CaseNode = CalcerNode;
global using BinderScope = CalcerNode;
global using BindingTarget = CalcerNode;
global using EvaluatorOwner = CalcerNode;
global using ContextProvider = CalcerNode;
global using CalcerDocument = CalcerNode;
global using CalcerDatabase = CalcerNode;
global using WorkflowSlots = CalcerNode;
global using OperationOwner = CalcerNode;
global using ApplicationData = CalcerNode;
global using EvaluatorContext = CalcerNode;
global using DesignNode = CalcerNode;
global using CalcScope = CalcerNode;
global using NodeContextSource = CalcerNode;
global using CommandOwner = CalcerNode;
global using ModelDocument = CalcerNode;
global using AnnotationOwner = CalcerNode;
global using CommandContext = CalcerNode;
global using ReportOwner = CalcerNode;
global using BlockOwner = CalcerNode;
global using SiteContext = CalcerNode;
global using ElementOwner = CalcerNode;
global using SeriesContext = CalcerNode;
global using ReportSource = CalcerNode;
global using LoadHost = CalcerNode;
global using UndoOwner = CalcerNode;
global using ChangeEntry = CalcerNode;
global using ValueOwner = CalcerNode;
global using TrackedNode = CalcerNode;
global using CalcContext = CalcerNode;
global using ParseContext = CalcerNode;
global using ParserToken = CalcerNode;
global using ModelSource = CalcerNode;

// Named calculated objects (CalcerBase) under the names some files give their base.

// The context of one model's nodes: register and change history (CalcerContext).
global using NodeRegistry = CalcerContext;
global using UndoHistory = CalcerContext;
global using EditingManager = CalcerContext;
global using CalcerSettings = CalcerContext;

// A state of the history to come back to (CalcerContext.TakeSnapshot) under the names some windows give it.
global using SavedPosition = Snapshot;
global using StateSnapshot = Snapshot;

// Resource keys (level and id) under another name.

// A term of a calculation sheet is one of its blocks.

// Load cases and combinations of the model command (BuildMenu lists them) are Assignments too.

// The path source that reads through a stored host (Auto_ETABS_v15) and its owner and key names.
global using ValueContainer = CalcerNode;

// The range kind an edge span keeps (ChartSeriesCalcer reads it from a key and hands it to EdgeSpan).
global using BoxedValue = Tuple1;

// The property item type of the registration hooks (CalcerBase: Dictionary<object, IPropertyItem>) under the
// names those overrides give it.

// The column design item under the name LiteralCalcer gives its host (it reads the host's ManualFlag).

// The built-up section hands itself to its profile builder and profile feature as their data
// (BuiltUpSection.cs:63-65 is their only maker); the feature's key is a calculation key.

// The notes table of a column design (ColumnDesign) and of a section read from a property file (Brace): no rows of
// their own, the same empty report table that EmptyCompositePath gives on the same (owner, key) form.
global using DescriptionNote = EmptyCompositePath;
global using GroupLink = EmptyCompositePath;
// The export rows of a row that only adds items to a collection (CollectionAddNode: no option of its own, so none differs
// from its default) and the stress table of a beam design or a bridge steel section (no stress rows): the same empty
// report table on the same (owner, key) form.
global using DefaultValueRule = EmptyCompositePath;
global using UnitReportBuilder = EmptyCompositePath;
global using CalcerProperty = CalcerKey;
global using InputParam = CalcerKey;
global using PropertyKey = CalcerKey;
global using ValueNode = CalcerKey;
global using ObjectValueNode = CalcerKey;
global using PropertyNode = CalcerKey;
global using ReferenceValueNode = CalcerKey;
global using MemberInfoGetting = CalcerKey;
global using LiteralKey = CalcerKey;
global using CalcerField = CalcerKey;
global using ObjectPropertyNode = CalcerKey;
global using CalcerDefinition = CalcerKey;
global using Captor = CalcerKey;
global using CalcerPropertyKey = CalcerKey;
global using CalcerParameter = CalcerKey;
global using ValueDescriptor = CalcerKey;
global using TypedReferenceNode = CalcerKey;
global using ValueProperty = CalcerKey;
global using CalcerLiteral = CalcerKey;
global using SelectableValueNode = CalcerKey;
global using ReadOnlyMemberDecl = CalcerKey;
global using LiteralDescriptor = CalcerKey;
global using NTCalcMetaProp = CalcerKey;
global using ViewModelProperty = CalcerKey;
global using TypedPropertyKey = CalcerKey;
global using ValueKey = CalcerKey;
global using TypedListNode = CalcerKey;
global using ValueColumnNode = CalcerKey;
global using ListValueNode = CalcerKey;
global using ScalarValueNode = CalcerKey;
global using CalcerRegistration = CalcerKey;
global using Calcer = CalcerKey;
global using EnumValueNode = CalcerKey;
global using QueryKey = CalcerKey;
global using ParameterKey = CalcerKey;
global using CalcKey = CalcerKey;
global using ConversionKey = CalcerKey;
global using DesignParameterKey = CalcerKey;
global using NodeKey = CalcerKey;
global using CalcerColumn = CalcerKey;
global using Conversion = CalcerKey;
global using SourceToken = CalcerKey;
global using ParserScope = CalcerKey;
global using LiteralValue = CalcerKey;
global using ResolveStep = CalcerKey;
global using CalcerArg = CalcerKey;
global using ValueEvaluator = ValueSourceBase;
global using ProfileBuilderBase = ValueSourceBase;
global using CalcerFunction = ValueSourceBase;
global using ComputedCalcer = ValueSourceBase;
global using ShapeBuilderBase = ValueSourceBase;
global using CalcerEvaluator = ValueSourceBase;
global using CalcRuleBase = ValueSourceBase;
global using SiteGroupBase = ValueSourceBase;
global using RuleBase = ValueSourceBase;
global using SectionCalcerBase = ValueSourceBase;
global using ResolverBase = ValueSourceBase;
global using EvaluatorNode = ValueSourceBase;
global using EvaluatingCalcer = ValueSourceBase;
global using CalcerStep = ValueSourceBase;
global using ValueReaderBase = ValueSourceBase;
global using CommandCalcer = ValueSourceBase;
global using ExporterBase = ValueSourceBase;
global using RowExporterBase = ValueSourceBase;
global using SegmentSourceBase = ValueSourceBase;
global using SourceNode = ValueSourceBase;
global using CalcerOperation = ValueSourceBase;
global using UserIntegrator = ValueSourceBase;
global using FeatureBase = ValueSourceBase;
global using ScaleStateBase = ValueSourceBase;
global using EtabsWrapper = ValueSourceBase;
global using CheckRuleBase = ValueSourceBase;
global using FieldCalcer = ValueSourceBase;
global using ValueConverterBase = ValueSourceBase;
global using ComputedValueBase = ValueSourceBase;
global using CalcerRuleBase = ValueSourceBase;
global using TableCalcer = ValueSourceBase;
global using RegionCalcerBase = ValueSourceBase;
global using EtabsTableBase = ValueSourceBase;
global using CalcFormulaBase = ValueSourceBase;
global using ManejadorDireccionAsCalc3D = ValueSourceBase;
global using ProfileEvaluator = ValueSourceBase;
global using ReportNode = ValueSourceBase;
global using BarDrawerBase = ValueSourceBase;
global using SlabGenerator = ValueSourceBase;
global using LoadCalcer = ValueSourceBase;
global using ShapeEvaluator = ValueSourceBase;
global using ExpressionProcessor = ValueSourceBase;
global using ValueCalcerBase = ValueSourceBase;
global using ComputedCalcerBase = ValueSourceBase;
global using GraphicBase = ValueSourceBase;
global using CalcerFormula = ValueSourceBase;
global using SeriesFactory = ValueSourceBase;
global using FeatureBuilderBase = ValueSourceBase;
global using GeometryCalcer = ValueSourceBase;
global using DynamicOperationBase = ValueSourceBase;
global using ExpressionNode = ValueSourceBase;
global using TableEvaluator = ValueSourceBase;
global using SectionBuilderBase = ValueSourceBase;
global using RowBuilderBase = ValueSourceBase;
global using ExpressionEvaluatorBase = ValueSourceBase;
global using ValueCalculator = ValueSourceBase;
global using PointEvaluator = ValueSourceBase;
global using CalcRule = ValueSourceBase;
global using CustomSpectrum = ValueSourceBase;
global using ParentCalcer = ValueSourceBase;
global using NodeBuilder = ValueSourceBase;
global using GeometryCalcerBase = ValueSourceBase;
global using ReportBuilderBase = ValueSourceBase;
global using TableReaderBase = ValueSourceBase;
global using FeatureEvaluator = ValueSourceBase;
global using CalcerResolverBase = ValueSourceBase;
global using CalcerElement = CalcerBase;
global using CalcerGroup = CalcerBase;
global using AnnotationCalcerBase = CalcerBase;
global using TrussCalcerBase = CalcerBase;
global using OptionGroup = CalcerBase;
global using FrameCalcerBase = CalcerBase;
global using EvaluatedItem = CalcerBase;
global using FieldBase = CalcerBase;
global using ItemKey = ResourceKey;
global using CalcerTerm = Assignment;
global using WrappedValueResolver = Auto_ETABS_v15.WrappedValueResolver;
global using ValueToken = CalcerKey;
global using CalcerBinding = Dialogs.IPropertyItem;
global using CalcerComponent = Dialogs.IPropertyItem;
global using CalcerDatum = Dialogs.IPropertyItem;
global using CalcerPropertySnap = Dialogs.IPropertyItem;
global using ColumnBinding = Dialogs.IPropertyItem;
global using DBProperty = Dialogs.IPropertyItem;
global using DependencyEntry = Dialogs.IPropertyItem;
global using FieldEntry = Dialogs.IPropertyItem;
global using IBindingEntry = Dialogs.IPropertyItem;
global using ICalcerColumn = Dialogs.IPropertyItem;
global using IDataItem = Dialogs.IPropertyItem;
global using IPropertyControl = Dialogs.IPropertyItem;
global using ISectionNode = Dialogs.IPropertyItem;
global using ItemRegistration = Dialogs.IPropertyItem;
global using PropertyInfoEntry = Dialogs.IPropertyItem;
global using PropertyState = Dialogs.IPropertyItem;
global using StoredValue = Dialogs.IPropertyItem;
global using IOutputItem = Dialogs.IPropertyItem;
global using CalcerEntry = Dialogs.IPropertyItem;
global using ICalcerEntry = Dialogs.IPropertyItem;
global using ICalcerItem = Dialogs.IPropertyItem;
global using ICalcerProperty = Dialogs.IPropertyItem;
global using CalcerItem = ColumnDesignItem;
global using ChannelData = BuiltUpSection;
global using ProfileParameters = BuiltUpSection;
global using FeatureKey = CalcerKey;

// ExistsCheck (GridLevelCommand.cs) is built as EtabsTableReader2 builds on ValueSourceBase: the
// same four arguments (slot, key, false, label) and the same TryEvaluate override.
global using CalcerCheck = ValueSourceBase;
// DesignCodeKind's calcer on its layer's SectionKey, made as LayerBinding is made on a sheet's LayerKey (owner node,
// key) and read by no one else: the layer's rows, the report of the sheet's own values (LayerBinding).
global using LayerLink = LayerBinding;

// The owner another version's record-schema calcers keep (ValuePairCommand, RecordSchemaCalcer, RecordSchema: stored, never
// read): the calc object the calcer belongs to, as this version's calcers keep their owning section (a CalcerBase).
global using SchemaHost = CalcerBase;

// Eima2016Spectrum passes its earthquake argument in the key slot of its base (CustomSpectrum = ValueSourceBase: node, key,
// flag, label) and its building in the node slot, so the earthquake it is made for is the key it computes.
global using Earthquake = CalcerKey;
// The error a calculation fault is made with (Eima2016Spectrum's CalculationFault, which nothing makes and which keeps
// only its key): an exception, the program's plain error value.
global using ErrorInfo = System.Exception;
