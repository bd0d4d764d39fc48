// The dialog and property-grid contracts go by several names in the decompiled files (each file got
// its own name for the same obfuscated interface). Each name below is the interface it points at.

// What a dialog row or panel entry is: one keyed item (Dialogs.IPropertyItem, Key).

// A row holding a value (Dialogs.IPropertyItemValue: default, format, type, read-only, get and set).

// A row that shows a calculated key of a host (Dialogs.IPropertyValueItem).

// A list of rows with its view mode and commands (Dialogs.IEditableCollection).

// What can be reset (Dialogs.IResettable).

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
