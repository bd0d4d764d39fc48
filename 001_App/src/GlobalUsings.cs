// Names the files use for a namespace or type that lives under another name, or in a namespace
// its users do not import. One alias here points them all at the real place, so the files keep
// their own lines.

// Namespaces named under a second name: the interfaces of CalcerInterop.* and IF.* are the ones
// of Dialogs (ICalcerHost, IPropertyEntryList, AUDD, ...); MelteRen.UI.* is DaDB.UI.*; DB_SettingsData.* is
// PrilaFens.DB_SettingsData.* for files outside namespace PrilaFens.
global using CalcerInterop = Dialogs;
global using IF = Dialogs;
global using MelteRen = DaDB;
global using ArmData = ARM;
global using DB_SettingsData = PrilaFens.DB_SettingsData;

// Types in a namespace their users (global-namespace files) do not import.
global using XPFData = XPF.XPFData;
global using WeightedEntry = Auto_ETABS_v18.src.VMODEL.WeightedEntry;
global using PointObjectRef = PrilaFens.PointObjectRef;
global using IFlaggedElement = PrilaFens.IFlaggedElement;
global using ElementDescriptor = PrilaFenS.Snippets.Codes.ElementDescriptor;
global using ConcreteBinding = PrilaFenS.ConcreteBinding;
global using Brace = ETABS_Integration.Model.ETABS_Object.Data.Files.Brace;

// Enums named twice: the constructors' parameter types show which name the value has to be.
global using SlotKind = ActionKind;
global using SlabType = SectionKind;
global using SegmentKind = SectionKind;
global using ParentMode = FlagOption;
global using CommentStyle = FlagOption;
global using PlacementMode = FlagOption;
global using EntryKind = TextKind;
global using EditTarget = ChangeSource;
global using PointKind = ReinfKind;
global using HatchKind = ReinfKind;
global using ExpectedStatus = NamedKind;
global using BarsAsType = LiteralKindD;
global using ElementCategory = SectionKind;
global using CalcerPlacement = SectionKind;

// Helpers named twice: the same members under another class name.
global using CollectionChecks = CollectionHelpers;
global using RtlDetector = RtlHelper;
global using ArmIdFormatter = ArmDataReader;

// The selector cache of the calculation items (the compiler's lambda holder): FloorLoadCalcItem
// holds it; ColumnDesignItem, LiteralCalcerGroup,
// DynamicValue, FrameAnalysis and the others name it DelegateCache. Classes with a nested
// DelegateCache of their own still use theirs.
global using DelegateCache = FloorLoadCalcItem.DelegateCache;

// What an element set's children gather into a point list (ItemSourceNode, IChild.Collect): its
// array is the value of NamedItem3.PointList, an IEnumerable<BDSRRIS>.
global using IResultEntry = Dialogs.BDSRRIS;
