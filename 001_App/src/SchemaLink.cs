using System;
using System.Collections.Generic;
using Dialogs;
using ETABS_Integration.Model.ETABS_Object.Data.Files;

/// <summary>
/// The export rows (NamedItem3.Caption) of a section read from a property file (Brace): one set of
/// (label, values) pairs naming the section, its material, the file's XML text and its path. Written
/// as the XML branch of EtabsVersionReader, the same rows for a section kept in an XML file: the
/// brace holds its text under XmlKey and its path under FilePathKey.
/// </summary>
[Serializable]
internal sealed class SchemaLink : ValueEvaluator
{
	internal SchemaLink(CalcerOwner owner, CalcerKey key)
		: base(owner, key, false, StringDecoder.GetString(994725065))
	{
	}

	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		ValuePair pair = host as ValuePair;
		if (pair != null)
		{
			pair.First();
		}
		else
		{
			new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		object countValue;
		if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out countValue))
		{
			result = null;
			return false;
		}
		string itemCount = (dynamic)countValue;
		object groupValue;
		if (!host.TryGetValue2(NamedItem3.CalcValueKey, out groupValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		OperatorKind operatorKind = (dynamic)groupValue;
		if (!(operatorKind is ConvertedValue))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		object xmlTextValue;
		if (!host.TryGetValue2(Brace.XmlKey, out xmlTextValue))
		{
			result = null;
			return false;
		}
		string xmlText = (dynamic)xmlTextValue;
		object xmlPathValue;
		if (!host.TryGetValue2(Brace.FilePathKey, out xmlPathValue))
		{
			result = null;
			return false;
		}
		string xmlPath = (dynamic)xmlPathValue;
		List<IEnumerable<(string, object[])>> rows = new List<IEnumerable<(string, object[])>>();
		rows.Add(new (string, object[])[]
		{
			(StringDecoder.GetString(994757762), new object[] { itemCount }),
			(StringDecoder.GetString(994687650), new object[] { operatorKind.ToString() }),
			(StringDecoder.GetString(995073512), new object[] { xmlText }),
			(StringDecoder.GetString(995059979), new object[] { xmlPath })
		});
		result = rows;
		return true;
	}
}
