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
