// Names the files use for a namespace or type that lives under another name (or in a namespace
// its users do not import). One alias here points them all at the real place, so the files keep
// their own lines.
global using CalcerInterop = Dialogs;
global using IF = Dialogs;
global using MelteRen = DaDB;
global using DB_SettingsData = PrilaFens.DB_SettingsData;
global using WeightedEntry = Auto_ETABS_v18.src.VMODEL.WeightedEntry;
global using PointObjectRef = PrilaFens.PointObjectRef;
global using IFlaggedElement = PrilaFens.IFlaggedElement;
global using ElementDescriptor = PrilaFenS.Snippets.Codes.ElementDescriptor;
global using Brace = ETABS_Integration.Model.ETABS_Object.Data.Files.Brace;
global using SlotKind = ActionKind;
global using SlabType = SectionKind;
global using SegmentKind = SectionKind;
global using ParentMode = FlagOption;
global using CommentStyle = FlagOption;
global using dje_zJZY6UEZPALC2YPFZEBY4F4UH677ZNTG7WNUR8VX6_ejd = ShellKind;
global using ElementCategory = ShellKind;
global using CalcerPlacement = ShellKind;
global using ExpectedStatus = NamedKind;
global using BarsAsType = LiteralKindD;
global using XPFData = XPF.XPFData;
