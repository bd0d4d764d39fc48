/*
 * Turns a host's item count into a list of named requests. TryEvaluate reads the item count and
 * then the version from the host. It fails with a null result when the count is missing and
 * succeeds with an empty list when the version is missing. Otherwise it returns one sequence of
 * two name/argument pairs: the first carries the item count and the second a fixed string.
 */
using BuildingDB.DB;
using Dialogs;
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class ItemCountCalcer : ValueSourceBase
{
    internal ItemCountCalcer(CalcerOwner owner, CalcerKey key)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        // If the host is a ValuePair, First() is called on it before any value is read.
        ValuePair pair = (object)host as ValuePair;
        if (pair != null)
        {
            pair.First();
        }
        else
        {
            new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        object countValue;
        // Without an item count, evaluation stops here and the version is never read.
        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out countValue))
        {
            result = null;
            return false;
        }
        // The dynamic conversion happens at runtime, so a stored value that cannot become a string
        // throws instead of returning false.
        string itemCount = (dynamic)countValue;

        object versionValue;
        if (!host.TryGetValue2(CalcerBase.Version2, out versionValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        EtabsVersion version = (dynamic)versionValue;

        var requests = new List<IEnumerable<(string, object[])>>();
        // A version equal to the type's default value takes this branch.
        if (version == default(EtabsVersion))
        {
            requests.Add(new (string, object[])[]
            {
                (StringDecoder.GetString(994757762), new object[] { itemCount }),
                (StringDecoder.GetString(995073512), new object[] { StringDecoder.GetString(995061212) })
            });
        }
        else
        {
            requests.Add(new (string, object[])[]
            {
                (StringDecoder.GetString(994757762), new object[] { itemCount }),
                (StringDecoder.GetString(995073512), new object[] { StringDecoder.GetString(995061212) })
            });
        }

        result = requests;
        return true;
    }
}
