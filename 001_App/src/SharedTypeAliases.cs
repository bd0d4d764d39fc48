// Names that several parts use for one class already in the project; don't alias these again.

// ChartSeries' first argument, made from an EntityKind (ChartSeriesCalcer, SectionPlotCalcer, SpatialEntityDeserializer).
global using EntityDescriptor = SeriesSource;
// The calcer of an element set's region list: ElementSetProxy makes it as (its RegionList slot, RegionList, false, itself as
// the IElementSet), the shape of ElementCollectRule, which collects the bodies of the set's children (nothing else makes one).
global using RegionListCalcer = ElementCollectRule;
// The measure set a sensitivity report holds: FourthRowBinding and ScalarValueReader take it from report.GetRiskFactor(),
// which returns the MeasureSetBase in its RiskCell.
global using RiskFactor = MeasureSetBase;
// The command's processors (Processors, sorted by dependency) and a level's linked group (BuildingLevel.DynamicOperand):
// GroupCalcerBase has their passes (DependsOn(other), RefreshChildren(), LayoutRegions(builder), ApplyExtras(options)),
// registers itself in the source table, and GroupCalcerBase.DependsOn reads DynamicOperand as a GroupCalcerBase.
global using ElementModel = GroupCalcerBase;

// The bodies a profile builder yields (Dialogs.BodySet) for the files that don't import Dialogs (WinMain.cs, EntityRegistry ...).
global using BodySet = Dialogs.BodySet;
