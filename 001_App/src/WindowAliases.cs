// Dialog names the main window's handlers use for classes the program holds under another name.

// A dialog's caption and header (key, title, description, category): the CalcerDescriptor and
// its ResourceKey (same constructor forms: new DialogInfo(new DialogCaption(8, id), t, t, "", null)).
global using DialogInfo = CalcerDescriptor;
global using DialogCaption = ResourceKey;

// Pick several of the given items (stories, groups, selection sets) and hand them back after OK:
// CheckListDialog (GetDialogAccepted, GetSelectedItems), made with (building, items, title).
global using BC_Select = App.Views.CheckListDialog;
global using ImgBoxAdder = App.Views.CheckListDialog;
global using SelectionSetDeleteDialog = App.Views.CheckListDialog;

// Ask for a new name that is not one of the given names: NameInputWindow (list, title).
global using SelectionSetSaveDialog = Views.NameInputWindow;

// The property panel's editor of a range value (RangeState): like a state value, it carries no members to edit, so
// the editor that holds a StateHolder2 and shows its text holds it too.
global using RangeStateEditor = App.Views.StateHolderEditor;
