/*
 * Builds two rows of labelled fields from a name and a kind read from the host. It succeeds with
 * those rows only when both values are present and the kind is a ConvertedValue; otherwise it
 * returns an empty list or fails.
 */
using System.Collections.Generic;
using Dialogs;

[System.Serializable]
internal sealed class RowExporter3 : RowExporterBase
{
    internal RowExporter3(CalcerOwner owner, CalcerKey key)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        object nameValue;
        // A missing name is the only case that reports failure, with result set to null.
        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out nameValue))
        {
            result = null;
            return false;
        }
        // The dynamic conversion is resolved at run time and throws if the stored value cannot
        // become a string.
        string name = (dynamic)nameValue;

        object kindValue;
        // A missing kind still succeeds, returning an empty list rather than failing.
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out kindValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        OperatorKind kind = (dynamic)kindValue;

        if (!(kind is ConvertedValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }

        var rows = new List<IEnumerable<(string, object[])>>();
        // The first row pairs the name with the kind's text and a fixed third field. The second
        // row repeats the name with two fields set to 1.
        rows.Add(new (string, object[])[]
        {
            (StringDecoder.GetString(994757762), new object[] { name }),
            (StringDecoder.GetString(994687650), new object[] { kind.ToString() }),
            (StringDecoder.GetString(995073512), new object[] { StringDecoder.GetString(995073532) })
        });
        rows.Add(new (string, object[])[]
        {
            (StringDecoder.GetString(994757762), new object[] { name }),
            (StringDecoder.GetString(994637652), new object[] { 1 }),
            (StringDecoder.GetString(994637673), new object[] { 1 })
        });
        result = rows;
        return true;
    }
}
