/*
 * Builds an array of key and label string pairs from six boolean flags read from the host, adding
 * one pair for each flag that is true. The flags are read in a fixed order, first to sixth. If any
 * read fails, evaluation stops at once and yields an empty result, so a partly filled list is
 * never returned. When every read succeeds, the pairs keep that flag order.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class ElementTypeListCalcer : ValueSourceBase {
    internal ElementTypeListCalcer(CalcerNode parent, CalcerKey key) : base(parent, key, false, StringDecoder.GetString(994725065)) {
    }

    /// <summary>
    /// Always returns true, so callers see missing inputs only as an empty value and never through
    /// the return flag.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object value) {
        ValuePair pair = (object)host as ValuePair;
        if (pair != null) {
            pair.First();
        } else {
            new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        bool result = true;
        List<(string Key, string Label)> items = new List<(string, string)>();
        object versionValue;
        // A missing version ends evaluation before any flag is read, and the result is an empty
        // list rather than an empty array.
        if (!host.TryGetValue2(CalcerBase.Version2, out versionValue)) {
            value = new List<IEnumerable<(string, object[])>>();
            return true;
        }

        EtabsVersion version = (dynamic)versionValue;
        object firstValue;
        if (!host.TryGetValue2(ElementFlag.Option1Property, out firstValue)) {
            value = Array.Empty<string>();
            return true;
        }

        // The flag is converted to bool at runtime through dynamic, so a stored value that is not
        // a boolean throws here rather than failing at compile time.
        if ((dynamic)firstValue) {
            // The first and fourth options use one decoded string for both key and label, while
            // the other four use two separate strings.
            items.Add((StringDecoder.GetString(994826535), StringDecoder.GetString(994826535)));
        }

        object secondValue;
        if (!host.TryGetValue2(ElementFlag.Option2Property, out secondValue)) {
            value = Array.Empty<string>();
            return true;
        }

        if ((dynamic)secondValue) {
            items.Add((StringDecoder.GetString(994620999), StringDecoder.GetString(994757274)));
        }

        object thirdValue;
        if (!host.TryGetValue2(ElementFlag.Option3Property, out thirdValue)) {
            value = Array.Empty<string>();
            return true;
        }

        if ((dynamic)thirdValue) {
            items.Add((StringDecoder.GetString(994621043), StringDecoder.GetString(994757294)));
        }

        object fourthValue;
        if (!host.TryGetValue2(ElementFlag.Option4Property, out fourthValue)) {
            value = Array.Empty<string>();
            return true;
        }

        if ((dynamic)fourthValue) {
            items.Add((StringDecoder.GetString(994826559), StringDecoder.GetString(994826559)));
        }

        object fifthValue;
        if (!host.TryGetValue2(ElementFlag.Option5Property, out fifthValue)) {
            value = Array.Empty<string>();
            return true;
        }

        if ((dynamic)fifthValue) {
            items.Add((StringDecoder.GetString(994621136), StringDecoder.GetString(994757282)));
        }

        object sixthValue;
        if (!host.TryGetValue2(ElementFlag.Option6Property, out sixthValue)) {
            value = Array.Empty<string>();
            return true;
        }

        if ((dynamic)sixthValue) {
            items.Add((StringDecoder.GetString(994621084), StringDecoder.GetString(994757302)));
        }

        // Example: if only the second and fifth flags are true, the array holds two pairs, with
        // the second option's pair before the fifth's.
        value = items.ToArray();
        return result;
    }
}
