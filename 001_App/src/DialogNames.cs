// The dialog and property-grid contracts go by several names in the decompiled files (each file got
// its own name for the same obfuscated interface). Each name below is the interface it points at.

// What a dialog row or panel entry is: one keyed item (Dialogs.IPropertyItem, Key).

// A row holding a value (Dialogs.IPropertyItemValue: default, format, type, read-only, get and set).

// A row that shows a calculated key of a host (Dialogs.IPropertyValueItem).

// A list of rows with its view mode and commands (Dialogs.IEditableCollection).

// A dialog that tells whether it was accepted (Dialogs.AUDD).
global using IConfirmable = Dialogs.AUDD;
global using IAcceptDialog = Dialogs.AUDD;
global using IConfirmDialog = Dialogs.AUDD;
global using IModalDialog = Dialogs.AUDD;
global using IDialogResult = Dialogs.AUDD;
global using IWindowWithChangeStatus = Dialogs.AUDD;

// A row that makes its value from a calculation key of its owner.

// A row that runs a command.

// What tells of changed rows (Dialogs.IPropertyEntryList) and the rows it names.

// What makes the row of a calculated key (Dialogs.ICalcResolver).

// The same contracts under the names of other files.

// The edit history a row records its changes in: the same class as EditingManager (CalcerContext).

// The row type of the registration hooks (CalcerBase: Dictionary<object, IPropertyItem>) under the names
// those overrides give it.

// The document a dialog edits (its CM, undo stack and item source, and its static region helpers):
// the building model, AnnotationToolCommand (the type of WinMain.building that the callers pass).

// A menu entry's text and colour (key, title, description, category, colour): a CalcerDescriptor.

// The key a menu entry or tab is stored under (level and id).

// The items of a tool's side panel (ToolBase: rows and buttons shown while a tool runs).

// A command of a list dialog's toolbar (IEditableCollection.GetCommands).

// One text entry of an editable list (keywords).
global using KeywordItem = FileItem;

// The options of the copy tools (story to copy to, delete the originals).

// The context menu of a ribbon button, tab or menu entry (language, help keywords, help).

// The grid (axis) system a grid tool works on.
global using GridSystemOption = DimensionLayout;

// A key of a row's value, built with the key's six-argument form (owner type, descriptor, value
// type, default, list, owned).

// The data context of the building drawing view (Views/BuildingViewControl): the imported drawing
// placed in the model, as DrawingView's DrawingViewModel.

// The content row of a story argument (ArgumentInfo): a point of the story's element, made with
// the element point's fourteen-argument form.

// What a row's presenter is (IPropertyValueItem.GetPresenter()): the resolver that makes its choices.

// The owner node of a model record (EntityRecord's parent): subclasses pass the owner node there.
global using Project = CalcerNode;

// The marker item of the pickers (FloatingMenu names its holder so).
global using Sentinels = SelectionSentinels;
global using IKeyed = Dialogs.IPropertyItem;
global using IDisplayItem = Dialogs.IPropertyItem;
global using IKeyedItem = Dialogs.IPropertyItem;
global using IItem = Dialogs.IPropertyItem;
global using IPanelItem = Dialogs.IPropertyItem;
global using IPropertyEntry = Dialogs.IPropertyItem;
global using IPropertyUiItem = Dialogs.IPropertyItem;
global using IDialogItem = Dialogs.IPropertyItem;
global using IValueItem = Dialogs.IPropertyItemValue;
global using IPropertyValue = Dialogs.IPropertyItemValue;
global using IValueProperty = Dialogs.IPropertyValueItem;
global using IItemCollection = Dialogs.IEditableCollection;
global using ICalcerSource = Dialogs.ICalcerOwner;
global using IOwnedCalcer = Dialogs.ICalcerOwner;
global using ICommandItem = Dialogs.ICommandProvider;
global using IChangeSource = Dialogs.IPropertyEntryList;
global using IChangeItem = Dialogs.IPropertyItem;
global using PropertyChangeArgs = ItemsChangedArgs;
global using IItemFilter = Dialogs.ICalcResolver;
global using IItemsViewSource = Dialogs.IEditableCollection;
global using ItemId = CalcerContracts.D.A.ItemId;
global using CloneInfo = Dialogs.IPropertyItem;
global using ComponentInfo = Dialogs.IPropertyItem;
global using DependencyInfo = Dialogs.IPropertyItem;
global using DesignMember = Dialogs.IPropertyItem;
global using GridEntry = Dialogs.IPropertyItem;
global using IDemandPair = Dialogs.IPropertyItem;
global using IDependency = Dialogs.IPropertyItem;
global using IDesignItem = Dialogs.IPropertyItem;
global using IDetailItem = Dialogs.IPropertyItem;
global using IDisplayEntry = Dialogs.IPropertyItem;
global using IDisplayPart = Dialogs.IPropertyItem;
global using IEditorItem = Dialogs.IPropertyItem;
global using IElement = Dialogs.IPropertyItem;
global using IInputItem = Dialogs.IPropertyItem;
global using IItemInfo = Dialogs.IPropertyItem;
global using IPropertyInfo = Dialogs.IPropertyItem;
global using IPropertyRow = Dialogs.IPropertyItem;
global using IUIState = Dialogs.IPropertyItem;
global using IUiPart = Dialogs.IPropertyItem;
global using IViewItem = Dialogs.IPropertyItem;
global using IViewPart = Dialogs.IPropertyItem;
global using OutputEntry = Dialogs.IPropertyItem;
global using OutputItem = Dialogs.IPropertyItem;
global using OverrideEntry = Dialogs.IPropertyItem;
global using PropertyEntry = Dialogs.IPropertyItem;
global using RegisteredItem = Dialogs.IPropertyItem;
global using RowInfo = Dialogs.IPropertyItem;
global using StateEntry = Dialogs.IPropertyItem;
global using TableReference = Dialogs.IPropertyItem;
global using DialogContext = AnnotationToolCommand;
global using ColorPalette = AnnotationToolCommand;
global using MenuItemModel = CalcerDescriptor;
global using ItemDetails = CalcerDescriptor;
global using TabViewModel = CalcerDescriptor;
global using TabModel = ResourceKey;
global using UIPropertyItemInfo = Dialogs.IPropertyItem;
global using TiPiUIPanel = Dialogs.IPropertyItem;
global using IUserInterfaceUnit = Dialogs.IPropertyItem;
global using IProItem = Dialogs.IPropertyItem;
global using IComponentViewModel = Dialogs.IPropertyItem;
global using IActionItem = ItemCommand;
global using TipStoryImportOptions = TipStoryMoveOptions;
global using MenuContext = RibbonContextMenu;
global using ItemContextMenu = RibbonContextMenu;
global using PropiertyBuilder = CalcerKey;
global using BuildingViewModel = BlockSource;
global using DetailPanel = PlacementCalcer;
global using DetailPresenter = Dialogs.ICalcResolver;

