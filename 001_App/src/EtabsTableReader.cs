/*
 * Groups item names from a calculation host into rows of at most eight names, each row starting
 * with the header text. A missing version gives an empty result that counts as success, a missing
 * header fails with a null result, and missing items still return rows but report the evaluation
 * as incomplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class EtabsTableReader : TableReaderBase {
    internal EtabsTableReader(ReaderContext context, CalcerKey key) : base(context, key, false, StringDecoder.GetString(994725065)) {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result) {
        if (host is ValuePair pair)
            pair.First();
        else
            new EmptyDataSource(Array.Empty<ICalcerHost>());

        bool complete = true;
        if (!host.TryGetValue2(CalcerBase.Version2, out dynamic version)) {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        EtabsVersion etabsVersion = version;

        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out dynamic header)) {
            result = null;
            return false;
        }
        string headerText = header;

        if (!host.TryGetValue2(ItemKeys.Items, out dynamic items))
            complete = false;
        // Missing items fall back to an empty list, so the loop adds no rows.
        IList itemList = items ?? new ArrayList();

        var rows = new List<IEnumerable<(string, object[])>>();
        var names = new List<string> { headerText };
        int count = 0;
        foreach (NamedItem3 item in itemList) {
            names.Add(item.GetName());
            count++;
            // Each chunk holds the header plus eight names, so 19 items give chunks of 8, 8 and 3
            // names.
            if (count == 8) {
                rows.Add(new[] { (StringDecoder.GetString(995059225), names.Cast<object>().ToArray()) });
                names = new List<string> { headerText };
                count = 0;
            }
        }
        // Flushes the last partial chunk, which would otherwise lose the 3 trailing names in that
        // example.
        if (count > 0)
            rows.Add(new[] { (StringDecoder.GetString(995059225), names.Cast<object>().ToArray()) });

        result = rows;
        // Rows built so far are returned even when the items were missing and this is false.
        return complete;
    }
}
