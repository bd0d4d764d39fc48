/*
 * Builds a table-style summary for a model. It reads a version, a file name, a section, several
 * numeric inputs, an end style and an optional title from the calcer host, then returns a list of
 * rows, each a sequence of (label, values) pairs. The row layout depends on the version: v16
 * spreads the data over four rows, and any other version packs it into one 15-entry row. A missing
 * input ends evaluation early with a default result instead of the list.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class ModelSummaryReport : EvaluatingCalcer
{
	/// <summary>
	/// Passes the owner and key to the base calcer, along with a fixed false flag and a decoded
	/// string.
	/// </summary>
	internal ModelSummaryReport(CalcerOwner b, CalcerKey e)
		: base(b, e, false, StringDecoder.GetString(994725065))
	{
	}

	internal override bool TryEvaluate(Dialogs.ICalcerHost b, out object e)
	{
		ValuePair valuePair = b as ValuePair;
		if (valuePair != null)
		{
			valuePair.First();
		}
		else
		{
			new EmptyDataSource(Array.Empty<Dialogs.ICalcerHost>());
		}
		object versionValue;
		// A missing version yields an empty row list and still counts as success, so callers see
		// no rows rather than a failure.
		if (!b.TryGetValue2(CalcerBase.Version2, out versionValue))
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		// The dynamic conversions are bound at run time, so a stored value of an incompatible type
		// throws here rather than at compile time.
		BuildingDB.DB.EtabsVersion etabsVersion = (dynamic)versionValue;
		object value2;
		// Only a missing file name reports failure, returning false with a null result; every
		// other missing input still returns true.
		if (!b.TryGetValue2(CalcerKeys2.ItemCountKey, out value2))
		{
			e = null;
			return false;
		}
		string fileName = (dynamic)value2;
		object value3;
		if (!b.TryGetValue2(DeckFilledSection.SelfLiteral, out value3))
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		SectionItem section = (dynamic)value3;
		object value4;
		if (!b.TryGetValue2(DeckFilledSection.InputALiteral, out value4))
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		double ycoord = (dynamic)value4;
		object value5;
		// From this input on, a missing value yields the number 0.0 instead of an empty list, so
		// callers cannot assume the result is always a list.
		if (!b.TryGetValue2(DeckFilledSection.InputCLiteral, out value5))
		{
			e = 0.0;
			return true;
		}
		double num2 = (dynamic)value5;
		object value6;
		if (!b.TryGetValue2(DeckFilledSection.InputDLiteral, out value6))
		{
			e = 0.0;
			return true;
		}
		double vlshift = (dynamic)value6;
		object value7;
		if (!b.TryGetValue2(DeckFilledSection.InputELiteral, out value7))
		{
			e = 0.0;
			return true;
		}
		double h = (dynamic)value7;
		object inputFValue;
		if (!b.TryGetValue2(DeckFilledSection.InputFLiteral, out inputFValue))
		{
			e = 0.0;
			return true;
		}
		double inputF = (dynamic)inputFValue;
		object value8;
		if (!b.TryGetValue2(DeckFilledSection.CategoryLiteral, out value8))
		{
			e = 0.0;
			return true;
		}
		EndStyleType endStyle = (dynamic)value8;
		// Any end style whose Kind is not zero doubles h before it is used. For example, h = 0.25
		// and num2 = 0.5 give num3 = 1.0 with a nonzero Kind, or 0.75 with Kind 0.
		if (endStyle.Kind != 0)
		{
			h *= 2.0;
		}
		double num3 = h + num2;
		object value9;
		// The title is optional: the lookup's result is ignored, and a null title becomes an empty
		// suffix for the section names below.
		b.TryGetValue2(EntityRecord.TitleCalcer, out value9);
		string text2 = (dynamic)value9;
		if (text2 == null)
		{
			text2 = string.Empty;
		}
		List<IEnumerable<(string, object[])>> values = new List<IEnumerable<(string, object[])>>();
		// Every row starts with the file name pair. Other versions also add the section's source
		// definition name and write h under two labels.
		if (etabsVersion == BuildingDB.DB.EtabsVersion.v16)
		{
			values.Add(new (string, object[])[3]
			{
				(StringDecoder.GetString(994659552), new object[1] { fileName }),
				(StringDecoder.GetString(994659568), new object[1] { StringDecoder.GetString(994636398) }),
				(StringDecoder.GetString(994801269), new object[1] { StringDecoder.GetString(994636387) })
			});
			values.Add(new (string, object[])[4]
			{
				(StringDecoder.GetString(994659552), new object[1] { fileName }),
				(StringDecoder.GetString(994636400), new object[1] { StringDecoder.GetString(994624251) }),
				(StringDecoder.GetString(994636289), new object[1] { section.GetName() + text2 }),
				(StringDecoder.GetString(994636306), new object[1] { ycoord })
			});
			values.Add(new (string, object[])[5]
			{
				(StringDecoder.GetString(994659552), new object[1] { fileName }),
				(StringDecoder.GetString(994624142), new object[1] { vlshift }),
				(StringDecoder.GetString(994624159), new object[1] { h }),
				(StringDecoder.GetString(994624172), new object[1] { num3 }),
				(StringDecoder.GetString(994624191), new object[1] { 0.0 })
			});
			// This row carries only constants and does not depend on any input.
			values.Add(new (string, object[])[4]
			{
				(StringDecoder.GetString(994659552), new object[1] { fileName }),
				(StringDecoder.GetString(994636322), new object[1] { 1.0 }),
				(StringDecoder.GetString(994636336), new object[1] { 10.0 }),
				(StringDecoder.GetString(994690820), new object[1] { 1000.0 })
			});
		}
		else
		{
			values.Add(new (string, object[])[15]
			{
				(StringDecoder.GetString(994659552), new object[1] { fileName }),
				(StringDecoder.GetString(994659568), new object[1] { StringDecoder.GetString(994741875) }),
				(StringDecoder.GetString(994636400), new object[1] { StringDecoder.GetString(994638380) }),
				(StringDecoder.GetString(994636289), new object[1] { section.GetName() + text2 }),
				(StringDecoder.GetString(994638371), new object[1] { section.GetSource().GetDefinition().GetName() + text2 }),
				(StringDecoder.GetString(994636498), new object[1] { ycoord }),
				(StringDecoder.GetString(994638540), new object[1] { vlshift }),
				(StringDecoder.GetString(994638553), new object[1] { h }),
				(StringDecoder.GetString(994638567), new object[1] { h }),
				(StringDecoder.GetString(994638478), new object[1] { num3 }),
				(StringDecoder.GetString(994638485), new object[1] { 0.1 }),
				(StringDecoder.GetString(994638524), new object[1] { 0.0 }),
				(StringDecoder.GetString(994636542), new object[1] { 1.9 }),
				(StringDecoder.GetString(994636426), new object[1] { 15.0 }),
				(StringDecoder.GetString(994636432), new object[1] { 40.0 })
			});
		}
		// The list built here becomes the result, returned through the object out parameter.
		e = values;
		return true;
	}
}
