/*
 * Builds a section report as a list of row groups, each row a label string paired with an object
 * array of values, from values looked up on a calculation host. TryEvaluate reads the version,
 * name, width, cover, main and stirrup rebars, option flag and checked flag from the host, then
 * reads rebar properties through a ValuePair of a data source and each rebar. A missing name makes
 * evaluation fail with a null result; every other missing value yields an empty list and success.
 * The default version produces a short layout with a combined cover offset; any other version adds
 * rebar kinds, bar areas and spacing.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class SectionReportBuilder : ReportBuilderBase
{
	internal SectionReportBuilder(ReportSource b, CalcerKey e)
		: base(b, e, false, StringDecoder.GetString(994725065))
	{
	}

	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		ICalcerHost source;
		// When the host is a ValuePair, its First element is the source for rebar lookups;
		// otherwise an EmptyDataSource built from an empty array is used.
		if (host is ValuePair pair)
		{
			source = pair.First();
		}
		else
		{
			source = new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		// A missing version is not an error: the result is an empty list and true, so callers get
		// no rows rather than a failure.
		if (!host.TryGetValue2(CalcerBase.Version2, out object versionValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		EtabsVersion version = (dynamic)versionValue;
		// The name is the only lookup whose absence makes evaluation fail, returning null and
		// false.
		if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out object nameValue))
		{
			result = null;
			return false;
		}
		string name = (dynamic)nameValue;
		if (!host.TryGetValue2(BeamDesign.WidthKey, out object widthValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		double width = (dynamic)widthValue;
		// BeamDesign keeps the cover under Length: its constructor's callers pass the cover there and CalculateResults reads it there.
		if (!host.TryGetValue2(BeamDesign.Length, out object coverValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		double cover = (dynamic)coverValue;
		if (!host.TryGetValue2(BeamDesign.Diameter, out object mainRebarValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		Rebar mainRebar = (dynamic)mainRebarValue;
		if (!host.TryGetValue2(BeamDesign.InnerDiameter, out object stirrupValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		Rebar stirrup = (dynamic)stirrupValue;
		if (!host.TryGetValue2(BeamDesign.PrimaryOptionKey, out object firstOptionValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		bool useFirstOption = (dynamic)firstOptionValue;
		if (!host.TryGetValue2(BeamDesign.IsCheckedKey, out object isCheckedValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		bool isChecked = (dynamic)isCheckedValue;
		List<IEnumerable<(string, object[])>> list = new List<IEnumerable<(string, object[])>>();
		// The default EtabsVersion takes the short layout; any other value takes the detailed
		// layout with kinds, areas and spacing.
		if (version == default(EtabsVersion))
		{
			// Rebar properties are read through a ValuePair pairing the source with the rebar, not
			// from the host directly.
			if (!new ValuePair(source, mainRebar).TryGetValue(Rebar.DiameterKey, out object mainDiameterValue))
			{
				result = new List<IEnumerable<(string, object[])>>();
				return true;
			}
			double mainDiameter = (dynamic)mainDiameterValue;
			if (!new ValuePair(source, stirrup).TryGetValue(Rebar.DiameterKey, out object stirrupDiameterValue))
			{
				result = new List<IEnumerable<(string, object[])>>();
				return true;
			}
			double stirrupDiameter = (dynamic)stirrupDiameterValue;
			// The fifth row adds the stirrup diameter and half the main diameter to the cover,
			// e.g. cover 25, stirrup 10, main 20 gives 25 + 10 + 10 = 45. Width is shown by string
			// concatenation after a decoded prefix.
			list.Add(new (string, object[])[]
			{
				(StringDecoder.GetString(995058679), new object[1] { name }),
				(StringDecoder.GetString(994801269), new object[1] { StringDecoder.GetString(995058589) }),
				(StringDecoder.GetString(995058576), new object[1] { StringDecoder.GetString(995058598) + width.ToString() }),
				(StringDecoder.GetString(995058617), new object[1] { isChecked ? StringDecoder.GetString(995058269) : StringDecoder.GetString(995058248) }),
				(StringDecoder.GetString(995058256), new object[1] { cover + stirrupDiameter + mainDiameter / 2.0 }),
				(StringDecoder.GetString(995073896), new object[1] { mainRebar.GetLabel() }),
				(StringDecoder.GetString(995073033), new object[1] { useFirstOption ? StringDecoder.GetString(994687662) : StringDecoder.GetString(994759261) })
			});
		}
		else
		{
			if (!new ValuePair(source, mainRebar).TryGetValue(Rebar.KindKey, out object mainKindValue))
			{
				result = new List<IEnumerable<(string, object[])>>();
				return true;
			}
			OperatorKind mainKind = (dynamic)mainKindValue;
			if (!new ValuePair(source, stirrup).TryGetValue(Rebar.KindKey, out object stirrupKindValue))
			{
				result = new List<IEnumerable<(string, object[])>>();
				return true;
			}
			OperatorKind stirrupKind = (dynamic)stirrupKindValue;
			if (!new ValuePair(source, mainRebar).TryGetValue(Rebar.DiameterKey, out object mainDiameterValue))
			{
				result = new List<IEnumerable<(string, object[])>>();
				return true;
			}
			double mainDiameter = (dynamic)mainDiameterValue;
			if (!new ValuePair(source, stirrup).TryGetValue(Rebar.DiameterKey, out object stirrupDiameterValue))
			{
				result = new List<IEnumerable<(string, object[])>>();
				return true;
			}
			double stirrupDiameter = (dynamic)stirrupDiameterValue;
			// Circular bar area is pi times diameter squared over four, e.g. a diameter of 20
			// gives about 314.16 and a diameter of 10 about 78.54.
			double mainArea = 3.141592653589793 * mainDiameter * mainDiameter / 4.0;
			double stirrupArea = 3.141592653589793 * stirrupDiameter * stirrupDiameter / 4.0;
			// Spacing is required only in this branch, so a missing spacing empties the report
			// only for non-default versions.
			if (!host.TryGetValue2(BeamDesign.Spacing, out object spacingValue))
			{
				result = new List<IEnumerable<(string, object[])>>();
				return true;
			}
			double spacing = (dynamic)spacingValue;
			// Unlike the default branch, cover is reported here on its own, without the bar
			// diameters added to it.
			list.Add(new (string, object[])[]
			{
				(StringDecoder.GetString(995058679), new object[1] { name }),
				(StringDecoder.GetString(995058276), new object[1] { mainKind.GetDisplayName() }),
				(StringDecoder.GetString(995058290), new object[1] { stirrupKind.GetDisplayName() }),
				(StringDecoder.GetString(994801269), new object[1] { StringDecoder.GetString(994801481) }),
				(StringDecoder.GetString(995058576), new object[1] { StringDecoder.GetString(995058598) + width.ToString() }),
				(StringDecoder.GetString(995058617), new object[1] { isChecked ? StringDecoder.GetString(995058269) : StringDecoder.GetString(995058248) }),
				(StringDecoder.GetString(995073033), new object[1] { useFirstOption ? StringDecoder.GetString(994687662) : StringDecoder.GetString(994759261) }),
				(StringDecoder.GetString(995058256), new object[1] { cover }),
				(StringDecoder.GetString(995058197), new object[1] { mainArea }),
				(StringDecoder.GetString(995058215), new object[1] { stirrupArea }),
				(StringDecoder.GetString(995058226), new object[1] { spacing })
			});
		}
		// Either branch leaves exactly one row group in the list.
		result = list;
		return true;
	}
}
