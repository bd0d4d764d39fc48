// The aliases of SharedTypeAliases.cs whose types are in files still pending (001_App/LeftOut.props), apart from it so that
// SharedTypeAliases.cs builds with the part of 001_App that compiles; the comments in SharedTypeAliases.cs tell what each group is.

global using RegionListCalcer = ElementCollectRule;
global using dje_zEUE28H2GPRFMS8JEVBXSV6CLQU24YG4ZGX5J6ELB_ejd = ValueCalcer;
global using RiskFactor = MeasureSetBase;
global using dje_z98GA64XD4P97USKDPWRVEG3BH5EMELDYH3_ejd = GroupCalcerBase;
global using ElementModel = GroupCalcerBase;
global using BodySet = Dialogs.BodySet;
