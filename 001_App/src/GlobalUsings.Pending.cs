// The aliases of GlobalUsings.cs whose types are in files still pending (001_App/LeftOut.props), apart from it so that
// GlobalUsings.cs builds with the part of 001_App that compiles; the comments in GlobalUsings.cs tell what each group is.

global using DB_SettingsData = PrilaFens.DB_SettingsData;
global using WeightedEntry = Auto_ETABS_v18.src.VMODEL.WeightedEntry;
global using PointObjectRef = PrilaFens.PointObjectRef;
global using IFlaggedElement = PrilaFens.IFlaggedElement;
global using ElementDescriptor = PrilaFenS.Snippets.Codes.ElementDescriptor;
global using ConcreteBinding = PrilaFenS.ConcreteBinding;
global using Brace = ETABS_Integration.Model.ETABS_Object.Data.Files.Brace;
global using DelegateCache = FloorLoadCalcItem.DelegateCache;
global using IResultEntry = Dialogs.BDSRRIS;

