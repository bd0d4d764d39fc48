/*
 * Builds a two-row summary from values read off a host: an item count, an operator and a width. It
 * returns an empty list when a value after the count is missing or unsuitable, and it fails only
 * when the count itself is missing.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class SummaryExporter : ValueSourceBase
{
	internal SummaryExporter(CalcerNode b, CalcerKey e) : base(b, e, false, StringDecoder.GetString(994725065))
	{
	}

	internal override bool TryEvaluate(ICalcerHost b, out object e)
	{
		List<IEnumerable<ValueTuple<string, object[]>>> i;
		ValuePair m = b as ValuePair;
		if (m != null)
		{
			m.First();
		}
		else
		{
			new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		string p;
		OperatorKind r;
		bool s = true;
		double x;
		object y;
		if (!b.TryGetValue2(CalcerKeys2.ItemCountKey, out y))
		{
			e = null;
			return false;
		}
		// The dynamic conversions run at run time, so a stored value of the wrong type throws
		// instead of making the method return false.
		p = (dynamic)y;
		object z;
		if (!b.TryGetValue2(NamedItem3.CalcValueKey, out z))
		{
			e = new List<IEnumerable<ValueTuple<string, object[]>>>();
			return true;
		}
		r = (dynamic)z;
		// Only a ConvertedValue operator produces rows. Any other kind gives an empty list with
		// true.
		if (!(r is ConvertedValue))
		{
			e = new List<IEnumerable<ValueTuple<string, object[]>>>();
			return true;
		}
		object width;
		if (!b.TryGetValue2(ColumnDesignLegacyJob.WidthKey, out width))
		{
			e = new List<IEnumerable<ValueTuple<string, object[]>>>();
			return true;
		}
		x = (dynamic)width;
		i = new List<IEnumerable<ValueTuple<string, object[]>>>();
		i.Add(new ValueTuple<string, object[]>[4]
		{
			new ValueTuple<string, object[]>(StringDecoder.GetString(994757762), new object[1] { p }),
			new ValueTuple<string, object[]>(StringDecoder.GetString(994687650), new object[1] { r.ReadName() }),
			new ValueTuple<string, object[]>(StringDecoder.GetString(995073512), new object[1] { StringDecoder.GetString(994800912) }),
			new ValueTuple<string, object[]>(StringDecoder.GetString(994804429), new object[1] { x })
		});
		// The second row repeats the count p, followed by two fixed values of 1.
		i.Add(new ValueTuple<string, object[]>[3]
		{
			new ValueTuple<string, object[]>(StringDecoder.GetString(994757762), new object[1] { p }),
			new ValueTuple<string, object[]>(StringDecoder.GetString(994637652), new object[1] { 1 }),
			new ValueTuple<string, object[]>(StringDecoder.GetString(994637673), new object[1] { 1 })
		});
		e = i;
		return s;
	}
}
