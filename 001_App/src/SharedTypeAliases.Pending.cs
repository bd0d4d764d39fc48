// The aliases of SharedTypeAliases.cs whose types are in files still pending (001_App/LeftOut.props), apart from it so that
// SharedTypeAliases.cs builds with the part of 001_App that compiles; the comments in SharedTypeAliases.cs tell what each group is.

global using RegionListCalcer = ElementCollectRule;
global using RiskFactor = MeasureSetBase;
global using ElementModel = GroupCalcerBase;
global using BodySet = Dialogs.BodySet;
