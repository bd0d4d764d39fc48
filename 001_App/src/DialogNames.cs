// The dialog and property-grid contracts go by several names in the decompiled files (each file got
// its own name for the same obfuscated interface). Each name below is the interface it points at.

// What a dialog row or panel entry is: one keyed item (Dialogs.DUPI, Key).
global using IKeyed = Dialogs.DUPI;
global using IPropertyItem = Dialogs.DUPI;
global using IDisplayItem = Dialogs.DUPI;
global using IKeyedItem = Dialogs.DUPI;
global using IItem = Dialogs.DUPI;
global using IPanelItem = Dialogs.DUPI;
global using IPropertyEntry = Dialogs.DUPI;
global using IPropertyUiItem = Dialogs.DUPI;
global using IDialogItem = Dialogs.DUPI;

// A row holding a value (Dialogs.DUPIV: default, format, type, read-only, get and set).
global using IValueItem = Dialogs.DUPIV;
global using IPropertyValue = Dialogs.DUPIV;
global using IPropertyItemValue = Dialogs.DUPIV;

// A row that shows a calculated key of a host (Dialogs.DUPIVPIFT).
global using IValueProperty = Dialogs.DUPIVPIFT;
global using IPropertyValueItem = Dialogs.DUPIVPIFT;

// A list of rows with its view mode and commands (Dialogs.DUPIVEC).
global using IItemCollection = Dialogs.DUPIVEC;

// What can be reset (Dialogs.DUDUI).
global using IResettable = Dialogs.DUDUI;

// A dialog that tells whether it was accepted (Dialogs.AUDD).
global using IConfirmable = Dialogs.AUDD;
global using IAcceptDialog = Dialogs.AUDD;
global using IConfirmDialog = Dialogs.AUDD;
global using IModalDialog = Dialogs.AUDD;
global using IDialogResult = Dialogs.AUDD;
global using IWindowWithChangeStatus = Dialogs.AUDD;

// A row that makes its value from a calculation key of its owner.
global using ICalcerSource = Dialogs.ICalcerOwner;
global using IOwnedCalcer = Dialogs.ICalcerOwner;

// A row that runs a command.
global using ICommandItem = Dialogs.ICommandProvider;

// What tells of changed rows (Dialogs.DUPIL) and the rows it names.
global using IChangeSource = Dialogs.DUPIL;
global using IChangeItem = Dialogs.DUPI;
global using PropertyChangeArgs = ItemsChangedArgs;

// What makes the row of a calculated key (Dialogs.ICalcResolver).
global using DDDADGPUFT = Dialogs.ICalcResolver;
global using IItemFilter = Dialogs.ICalcResolver;

// The same contracts under the names of other files.
global using IPropertyEntryList = Dialogs.DUPIL;
global using IItemsViewSource = Dialogs.DUPIVEC;
global using ItemId = CalcerContracts.D.A.ItemId;

// The edit history a row records its changes in: the same class as EditingManager (CalcerContext).
global using dje_zQ9USE23HVKE3Z4D2TL4GD_ejd = CalcerContext;

// The row type of the registration hooks (CalcerBase: Dictionary<object, DUPI>) under the names
// those overrides give it.
global using CloneInfo = Dialogs.DUPI;
global using ComponentInfo = Dialogs.DUPI;
global using DependencyInfo = Dialogs.DUPI;
global using DesignMember = Dialogs.DUPI;
global using GridEntry = Dialogs.DUPI;
global using IDemandPair = Dialogs.DUPI;
global using IDependency = Dialogs.DUPI;
global using IDesignItem = Dialogs.DUPI;
global using IDetailItem = Dialogs.DUPI;
global using IDisplayEntry = Dialogs.DUPI;
global using IDisplayPart = Dialogs.DUPI;
global using IEditorItem = Dialogs.DUPI;
global using IElement = Dialogs.DUPI;
global using IInputItem = Dialogs.DUPI;
global using IItemInfo = Dialogs.DUPI;
global using IPropertyInfo = Dialogs.DUPI;
global using IPropertyRow = Dialogs.DUPI;
global using IUIState = Dialogs.DUPI;
global using IUiPart = Dialogs.DUPI;
global using IViewItem = Dialogs.DUPI;
global using IViewPart = Dialogs.DUPI;
global using OutputEntry = Dialogs.DUPI;
global using OutputItem = Dialogs.DUPI;
global using OverrideEntry = Dialogs.DUPI;
global using PropertyEntry = Dialogs.DUPI;
global using RegisteredItem = Dialogs.DUPI;
global using RowInfo = Dialogs.DUPI;
global using StateEntry = Dialogs.DUPI;
global using TableReference = Dialogs.DUPI;

// The document a dialog edits (its CM, undo stack and item source, and its static region helpers):
// the building model, AnnotationToolCommand (the type of WinMain.building that the callers pass).
global using DialogContext = AnnotationToolCommand;
global using ColorPalette = AnnotationToolCommand;

// A menu entry's text and colour (key, title, description, category, colour): a CalcerDescriptor.
global using MenuItemModel = CalcerDescriptor;
global using ItemDetails = CalcerDescriptor;
global using TabViewModel = CalcerDescriptor;

// The key a menu entry or tab is stored under (level and id).
global using TabModel = ResourceKey;

// The items of a tool's side panel (ToolBase: rows and buttons shown while a tool runs).
global using UIPropertyItemInfo = Dialogs.DUPI;
global using TiPiUIPanel = Dialogs.DUPI;
global using IUserInterfaceUnit = Dialogs.DUPI;
global using IProItem = Dialogs.DUPI;
global using IComponentViewModel = Dialogs.DUPI;

// A command of a list dialog's toolbar (DUPIVEC.GetCommands).
global using IActionItem = ItemCommand;

// One text entry of an editable list (keywords).
global using KeywordItem = FileItem;

// The options of the copy tools (story to copy to, delete the originals).
global using TipStoryImportOptions = TipStoryMoveOptions;

// The context menu of a ribbon button, tab or menu entry (language, help keywords, help).
global using MenuContext = RibbonContextMenu;
global using ItemContextMenu = RibbonContextMenu;

// The grid (axis) system a grid tool works on.
global using GridSystemOption = DimensionLayout;

// A key of a row's value, built with the key's six-argument form (owner type, descriptor, value
// type, default, list, owned).
global using PropiertyBuilder = CalcerKey;

// The data context of the building drawing view (Views/BuildingViewControl): the imported drawing
// placed in the model, as DrawingView's DrawingViewModel.
global using BuildingViewModel = BlockSource;

// The content row of a story argument (ArgumentInfo): a point of the story's element, made with
// the element point's fourteen-argument form.
global using DetailPanel = PlacementCalcer;

// What a row's presenter is (DUPIVPIFT.GetPresenter()): the resolver that makes its choices.
global using DetailPresenter = Dialogs.ICalcResolver;

// The owner node of a model record (EntityRecord's parent): subclasses pass the owner node there.
global using Project = CalcerNode;

// The marker item of the pickers (FloatingMenu names its holder so).
global using Sentinels = SelectionSentinels;
