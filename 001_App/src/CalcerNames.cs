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

// The source kind of a tagged profile (ITagged, ConstraintKind), which ProfileSourceType wraps.

// The range kind an edge span keeps (ChartSeriesCalcer reads it from a key and hands it to EdgeSpan).
global using BoxedValue = Tuple1;

// A dependent of a DependencySource, asked whether it accepts the source's change.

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
