using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// The report of a calculation sheet under its layer key (DesignFactorsSheet, ColumnDefinitions):
/// one group listing each value the sheet holds, by the title of its key, in the order the keys
/// were set. It is built in the form of the sheet reports beside it (EtabsReportBuilder,
/// SectionPropertiesExporter): a list of groups of (caption, values) entries.
/// </summary>
[Serializable]
internal sealed class LayerBinding : ValueSourceBase
{
    private readonly CalcerKey ownKey;

    internal LayerBinding(CalcerOwner owner, CalcerKey key)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        ownKey = key;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        List<IEnumerable<(string, object[])>> groups = new List<IEnumerable<(string, object[])>>();
        CalcerKeys2 sheet = host as CalcerKeys2 ?? (host as ValuePair)?.First() as CalcerKeys2;
        if (sheet == null)
        {
            // Nothing to list: an empty report, as the sheet reports give for missing inputs.
            result = groups;
            return true;
        }
        List<(string, object[])> entries = new List<(string, object[])>();
        foreach (CalcerKey key in sheet.GetKeys())
        {
            // The report itself and the sheet's name and caption are not values of the sheet.
            if (key == ownKey || key == CalcerKeys2.ItemCountKey || key == CalcerKeys2.Label2)
            {
                continue;
            }
            if (sheet.TryGetValue2(key, out object value))
            {
                string caption = key.GetDescriptor()?.Title ?? string.Empty;
                entries.Add((caption, new object[] { value }));
            }
        }
        if (entries.Count != 0)
        {
            groups.Add(entries.ToArray());
        }
        result = groups;
        return true;
    }
}
