/*
 * Turns the set's current values into one result. It reads the literal settings and two converted
 * values, packs them into a single SensitivityMeasureItem inside one ChildItem, writes a summary
 * line to the report, and returns a one-element list.
 */
using System.Collections.Generic;

internal sealed partial class SensitivityMeasureSet
{
	internal override List<ChildItem> CalculateResults(ReportBuilder report, RegionBuilder2 combo, BuildContext context, double factor, string multiplierValue)
	{
		double shift = GetLiteral(ShiftDescriptor);
		ItemSlot maturity = GetLiteral(MaturityDescriptor);
		ChoiceValue tenor = GetLiteral(InfoKey);
		BucketItem bucket = GetLiteral(BucketDescriptor);
		bool enabled = GetLiteral(EnabledDescriptor);
		double tolerance = GetLiteral(ValueKey);
		Coordinate2 frequency = GetLiteral(FrequencyDescriptor);
		// Scale and valuation are read through combo.ApplyConversions, unlike the seven settings
		// above, which come straight from GetLiteral.
		double scale = combo.ApplyConversions(this, new ValueDescriptor[] { ScaleKey });
		ValuationData valuation = combo.ApplyConversions(this, new ValueDescriptor[] { MeasureSetBase.ValuationKey });
		SensitivityMeasureItem measure = new SensitivityMeasureItem(multiplierValue, valuation, factor, shift, scale, tenor, maturity, bucket, enabled, tolerance, frequency);
		ChildItem addedBoard = new ChildItem(combo, RegionBuilder2.TextKey01, RegionBuilder2.TextKey02, new NamedItem[] { measure });
		List<ChildItem> list = new List<ChildItem> { addedBoard };
		report.AddText(RegionBuilder2.TextKey01 + StringDecoder.GetString(994596599) + addedBoard.Title + addedBoard.GetSummary(), context, false, false, 0);
		return list;
	}
}
