/*
 * Turns values read from a calculation host into one export row of labelled entries. TryEvaluate
 * reads its inputs in a fixed order through TryGetValue2 and stops at the first that is missing.
 * Most missing inputs yield an empty list and a true result. A missing item-count value yields
 * null and false. The enabled flag chooses the text placed in the fourth entry.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;

[Serializable]
internal sealed class RowExporter2
    : RowExporterBase
{
    internal RowExporter2(
        CalcerContext context,
        CalcerKey key)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
    }

    /// <summary>
    /// The result is a list of rows, each a sequence of (label, values) pairs; callers must tell an
    /// empty list with true (inputs absent) from null with false (item count absent).
    /// </summary>
    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object value)
    {
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            pair.First();
        }
        else
        {
            new EmptyDataSource(Array.Empty<Dialogs.ICalcerHost>());
        }
        bool success = true;

        // ورودی ها
        dynamic per;
        if (!host.TryGetValue2(CalcerBase.Version2, out per))
        {
            value = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        EtabsVersion version = per;

        dynamic plane;
        // This is the only input whose absence makes the method report failure.
        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out plane))
        {
            value = null;
            return false;
        }
        string result = plane;

        dynamic database;
        if (!host.TryGetValue2(ColumnSummary.Element, out database))
        {
            value = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        OperatorKind PrjData = database;
        // The element value must be a ConvertedValue at runtime; any other kind gives the empty
        // result, like a missing input.
        if (!((object)PrjData is ConvertedValue))
        {
            value = new List<IEnumerable<(string, object[])>>();
            return true;
        }

        dynamic health;
        if (!host.TryGetValue2(Contour.Kind, out health))
        {
            value = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        PatternSpec PlanData = health;

        dynamic grid;
        if (!host.TryGetValue2(Contour.IsEnabled, out grid))
        {
            value = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        bool exelSheetCheck = grid;

        dynamic mass;
        if (!host.TryGetValue2(Contour.Diameter, out mass))
        {
            value = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double Val = mass;

        dynamic description;
        // The name info is optional, so the return of TryGetValue2 is ignored; a null becomes
        // empty, so the third entry then holds only the element's text.
        host.TryGetValue2(ColumnSummary.NameInfo, out description);
        string message = description;
        if (message == null) message = string.Empty;

        // Only one row is ever added, so the list holds a single row on success.
        List<IEnumerable<(string, object[])>> render = new List<IEnumerable<(string, object[])>>();
        string head = string.Empty;
        head = StringDecoder.GetString(994742265);

        // Both branches build the same seven entries except for the fourth entry's value.
        if (exelSheetCheck)
        {
            // Each entry pairs a decoded label with a one-element value array; the diameter value
            // fills two entries.
            render.Add(new (string, object[])[]
            {
                (StringDecoder.GetString(994659552), new object[] { result }),
                (StringDecoder.GetString(994659568), new object[] { head }),
                (StringDecoder.GetString(994687650), new object[] { PrjData.ToString() + message }),
                (StringDecoder.GetString(994659457), new object[] { StringDecoder.GetString(994659474) }),
                (StringDecoder.GetString(994685784), new object[] { PlanData.ToString() }),
                (StringDecoder.GetString(994659517), new object[] { Val }),
                (StringDecoder.GetString(994660169), new object[] { Val })
            });
        }
        else
        {
            render.Add(new (string, object[])[]
            {
                (StringDecoder.GetString(994659552), new object[] { result }),
                (StringDecoder.GetString(994659568), new object[] { head }),
                (StringDecoder.GetString(994687650), new object[] { PrjData.ToString() + message }),
                (StringDecoder.GetString(994659457), new object[] { StringDecoder.GetString(994660177) }),
                (StringDecoder.GetString(994685784), new object[] { PlanData.ToString() }),
                (StringDecoder.GetString(994659517), new object[] { Val }),
                (StringDecoder.GetString(994660169), new object[] { Val })
            });
        }
        value = render;
        // success is never changed after it is set, so this path always returns true.
        return success;
    }
}
