/*
 * Builds one row of (label, arguments) pairs from the host's item count and version, with labels
 * and some arguments taken from StringDecoder. A missing count fails with a null result, while a
 * missing version succeeds with an empty list.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
internal sealed class VersionRecordReader : ValueReaderBase
{
    internal VersionRecordReader(ReaderContext context, CalcerKey key)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        // The source is computed but not passed to any later step.
        var source = host is ValuePair valuePair ? 
            valuePair.First() : 
            new EmptyDataSource(new Dialogs.ICalcerHost[0]);

        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out dynamic countValue))
        {
            result = null;
            return false;
        }
        // Dynamic conversion to string; a count stored as another type throws at run time rather
        // than failing the lookup.
        string count = countValue;

        if (!host.TryGetValue2(CalcerBase.Version2, out dynamic versionValue))
        {
            // Unlike a missing count, a missing version still counts as success, just with no
            // rows.
            result = new List<IEnumerable<ValueTuple<string, object[]>>>();
            return true;
        }
        BuildingDB.DB.EtabsVersion version = versionValue;

        var records = new List<IEnumerable<ValueTuple<string, object[]>>>();
        // Each branch adds exactly one row with the same count pair first. Version 0 gets two
        // pairs; any other version gets a different second argument plus a third pair.
        if (version == 0)
        {
            records.Add(new[]
            {
                new ValueTuple<string, object[]>(StringDecoder.GetString(994757762), new object[] { count }),
                new ValueTuple<string, object[]>(StringDecoder.GetString(995073512), new object[] { StringDecoder.GetString(995059243) })
            });
        }
        else
        {
            records.Add(new[]
            {
                new ValueTuple<string, object[]>(StringDecoder.GetString(994757762), new object[] { count }),
                new ValueTuple<string, object[]>(StringDecoder.GetString(995073512), new object[] { StringDecoder.GetString(995059248) }),
                new ValueTuple<string, object[]>(StringDecoder.GetString(995059394), new object[] { StringDecoder.GetString(994759248) })
            });
        }
        result = records;
        return true;
    }
}
