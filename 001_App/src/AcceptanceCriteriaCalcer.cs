/*
 * Builds a three-row table of labelled cells from values the host supplies under fixed keys. Each
 * cell is a (label, arguments) pair, and every row opens with the same label cell that has no
 * arguments. The keys are read in a set order: version, state, name, type, count, width, depth,
 * area, length, material, grade and id. If any of them is missing, the method stops and hands back
 * an empty table while still reporting success. The third row holds only constant values and does
 * not read the host.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;
using Dialogs;

/// <summary>
/// The constructor passes `false` and a decoded string to `TableCalcer`; all row content comes from
/// `TryEvaluate`.
/// </summary>
[Serializable]
internal sealed class AcceptanceCriteriaCalcer : TableCalcer
{
	internal AcceptanceCriteriaCalcer(CalcerParent owner, ValueKey key)
		: base(owner, key, false, StringDecoder.GetString(994725065))
	{
	}

	/// <summary>
	/// Every path returns true. Callers must check whether `result` is empty, not the return value,
	/// to tell whether the table was built.
	/// </summary>
	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		ValueKey valueKey;
		ValuePair valuePair = host as ValuePair;
		if (valuePair != null)
		{
			valuePair.First();
		}
		else
		{
			new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		bool success = true;
		// Finished rows are stored as arrays, and `row` is then replaced with a new list. Later
		// additions therefore cannot change a row that is already in the table.
		List<IEnumerable<(string, object[])>> table = new List<IEnumerable<(string, object[])>>();
		if (!host.TryGetValue2(CalcerBase.Version2, out object versionValue))
		{
			// An early return drops any rows already built, so the caller never sees a partial
			// table.
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		// The `dynamic` conversion is bound at run time and throws if the stored value cannot
		// become `EtabsVersion`. The other `dynamic` conversions below behave the same way.
		EtabsVersion etabsVersion = (dynamic)versionValue;
		if (!host.TryGetValue2(CalcerKeys.StateKey, out object stateValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		CountRecord countRecord = (dynamic)stateValue;
		List<(string, object[])> row = new List<(string, object[])>();
		row.Add((StringDecoder.GetString(994684970), new object[0]));
		// Both branches use the same label; `countRecord.Kind` only picks which decoded text
		// becomes its argument.
		if (countRecord.Kind == CountKind.Single)
		{
			row.Add((StringDecoder.GetString(994691024), new object[1] { StringDecoder.GetString(994705089) }));
		}
		else
		{
			row.Add((StringDecoder.GetString(994691024), new object[1] { StringDecoder.GetString(994705029) }));
		}
		valueKey = CalcerKeys.NameKey;
		if (!host.TryGetValue2(valueKey, out object nameValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		row.Add((StringDecoder.GetString(994685129), new object[1] { nameValue }));
		valueKey = CalcerKeys.TypeKey;
		if (!host.TryGetValue2(valueKey, out object typeValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		row.Add((StringDecoder.GetString(994685145), new object[1] { typeValue }));
		// First row: header cell, kind cell, name and type. That makes four cells.
		table.Add(row.ToArray());
		row = new List<(string, object[])>();
		row.Add((StringDecoder.GetString(994684970), new object[0]));
		valueKey = CalcerKeys.CountKey;
		if (!host.TryGetValue2(valueKey, out object countValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		row.Add((StringDecoder.GetString(994685160), new object[1] { countValue }));
		valueKey = CalcerKeys.WidthKey;
		if (!host.TryGetValue2(valueKey, out object widthValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		row.Add((StringDecoder.GetString(994685177), new object[1] { widthValue }));
		valueKey = CalcerKeys.DepthKey;
		if (!host.TryGetValue2(valueKey, out object depthValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		// The depth value is shown as `rebar.Describe()`, while count, width, length, material and
		// grade are passed through unchanged.
		Rebar rebar = (dynamic)depthValue;
		row.Add((StringDecoder.GetString(994685070), new object[1] { rebar.Describe() }));
		valueKey = CalcerKeys.AreaKey;
		if (!host.TryGetValue2(valueKey, out object areaValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		// Both the area value and the id value below are converted to a type and shown through
		// `ToString()`.
		LoadCaseInfo loadCaseInfo = (dynamic)areaValue;
		row.Add((StringDecoder.GetString(994685084), new object[1] { loadCaseInfo.ToString() }));
		valueKey = CalcerKeys.LengthKey;
		if (!host.TryGetValue2(valueKey, out object lengthValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		row.Add((StringDecoder.GetString(994685103), new object[1] { lengthValue }));
		valueKey = CalcerKeys.MaterialKey;
		if (!host.TryGetValue2(valueKey, out object materialValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		row.Add((StringDecoder.GetString(994685116), new object[1] { materialValue }));
		valueKey = CalcerKeys.GradeKey;
		if (!host.TryGetValue2(valueKey, out object gradeValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		row.Add((StringDecoder.GetString(994685774), new object[1] { gradeValue }));
		valueKey = CalcerKeys.IdKey;
		if (!host.TryGetValue2(valueKey, out object idValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		AlignmentValue alignmentValue = (dynamic)idValue;
		row.Add((StringDecoder.GetString(994685784), new object[1] { alignmentValue.ToString() }));
		// Second row: header cell plus seven host values. That makes eight cells.
		table.Add(row.ToArray());
		row = new List<(string, object[])>();
		row.Add((StringDecoder.GetString(994684970), new object[0]));
		row.Add((StringDecoder.GetString(994685801), new object[1] { StringDecoder.GetString(994828774) }));
		// These two numbers are literals and do not depend on any host value.
		row.Add((StringDecoder.GetString(994685816), new object[1] { 0.8 }));
		row.Add((StringDecoder.GetString(994685706), new object[1] { 0.5 }));
		table.Add(row.ToArray());
		// When every key is present, the result always has exactly three rows.
		result = table;
		return success;
	}
}
