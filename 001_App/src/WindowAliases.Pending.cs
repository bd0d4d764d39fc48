// The aliases of WindowAliases.cs whose types are in files still pending (001_App/LeftOut.props), apart from it so that
// WindowAliases.cs builds with the part of 001_App that compiles; the comments in WindowAliases.cs tell what each group is.

global using DialogInfo = CalcerDescriptor;
global using DialogCaption = ResourceKey;
global using BC_Select = App.Views.CheckListDialog;
global using ImgBoxAdder = App.Views.CheckListDialog;
global using SelectionSetDeleteDialog = App.Views.CheckListDialog;
