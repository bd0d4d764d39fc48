/*
 * Turns values stored on a calculation host into labelled rows, and keeps a record collection for
 * command types. EtabsVersionReader reads an item count, an operator kind and a version from the
 * host. The version decides whether a binary or an XML text/path pair is read, and the four values
 * become one row of label/argument pairs. CommandBase builds its ChildItem2 collection in its
 * constructor and exposes it three ways: directly, through revalidation, and wrapped in a sorted
 * observable list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Numerics;
using BuildingDB.DB;
using NetTopologySuite.Geometries;

[System.Serializable]
internal sealed class EtabsVersionReader : CalcerEvaluator {
    /// <summary>
    /// The base receives false and a decoded label along with the owner context and key.
    /// </summary>
    internal EtabsVersionReader(CalcerOwner context, CalcerKey key) : base(context, key, false, StringDecoder.GetString(994725065)) {
    }
    /// <summary>
    /// There are three kinds of outcome. A missing item count, or a missing text/path for the
    /// chosen version, gives false with a null result. A missing group value, a non-ConvertedValue
    /// operator or a missing version gives true with an empty list. Otherwise the result is true
    /// with at most one row.
    /// </summary>
    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result) {
        ValuePair pair = host as ValuePair;
        if (pair != null) {
            pair.First();
        } else {
            new EmptyDataSource(System.Array.Empty<Dialogs.ICalcerHost>());
        }
        string itemCount;
        bool success = true;
        string binaryText, binaryPath, xmlText, xmlPath;
        object countValue;
        // The item count is mandatory, so its absence is a failure, unlike the later lookups that
        // fall back to an empty result.
        var hasItemCount = host.TryGetValue2(CalcerKeys2.ItemCountKey, out countValue);
        if (!hasItemCount) {
            result = null;
            return false;
        } else {
            // The dynamic cast converts at run time, and a value that cannot become a string
            // throws instead of returning false.
            itemCount = (dynamic)countValue;
        }
        object groupValue;
        var hasGroup = host.TryGetValue2(NamedItem3.CalcValueKey, out groupValue);
        if (!hasGroup) {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        OperatorKind operatorKind = (dynamic)groupValue;
        // Only ConvertedValue operators produce rows. Any other kind is treated as nothing to
        // report, not as an error.
        var isConverted = operatorKind is ConvertedValue;
        if (!isConverted) {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        object versionValue;
        var hasVersion = host.TryGetValue2(CalcerBase.Version2, out versionValue);
        if (!hasVersion) {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        BuildingDB.DB.EtabsVersion version = (dynamic)versionValue;
        var rows = new List<IEnumerable<(string, object[])>>();
        // Etabs2015 reads the binary text and path properties. Both must exist, or the whole
        // evaluation fails.
        if (version == BuildingDB.DB.EtabsVersion.Etabs2015) {
            object binaryTextValue;
            var hasBinaryText = host.TryGetValue2(ShellFrameCommand.BinaryTextProperty, out binaryTextValue);
            if (!hasBinaryText) {
                result = null;
                return false;
            } else {
                binaryText = (dynamic)binaryTextValue;
            }
            object binaryPathValue;
            var hasBinaryPath = host.TryGetValue2(ShellFrameCommand.BinaryPathProperty, out binaryPathValue);
            if (!hasBinaryPath) {
                result = null;
                return false;
            } else {
                binaryPath = (dynamic)binaryPathValue;
            }
            // The row holds four pairs: the count, the operator kind as a string, the text and the
            // path. The XML branch uses the same four labels, so callers see one shape for either
            // version.
            rows.Add(new System.ValueTuple<string, object[]>[]{new System.ValueTuple<string, object[]>(StringDecoder.GetString(994757762), new object[]{itemCount}), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994687650), new object[]{operatorKind.ToString()}), new System.ValueTuple<string, object[]>(StringDecoder.GetString(995073512), new object[]{binaryText}), new System.ValueTuple<string, object[]>(StringDecoder.GetString(995059979), new object[]{binaryPath})});
        } else {
            object xmlTextValue;
            // Only Etabs2016 and Etabs2022 take the XML path. Any other version skips both
            // branches and returns true with an empty list.
            var notXmlVersion = !(version == BuildingDB.DB.EtabsVersion.Etabs2016 || version == BuildingDB.DB.EtabsVersion.Etabs2022);
            if (!notXmlVersion) {
                var hasXmlText = host.TryGetValue2(ShellFrameCommand.XmlTextProperty, out xmlTextValue);
                if (!hasXmlText) {
                    result = null;
                    return false;
                } else {
                    xmlText = (dynamic)xmlTextValue;
                }
                object xmlPathValue;
                var hasXmlPath = host.TryGetValue2(ShellFrameCommand.XmlPathProperty, out xmlPathValue);
                if (!hasXmlPath) {
                    result = null;
                    return false;
                } else {
                    xmlPath = (dynamic)xmlPathValue;
                }
                rows.Add(new System.ValueTuple<string, object[]>[]{new System.ValueTuple<string, object[]>(StringDecoder.GetString(994757762), new object[]{itemCount}), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994687650), new object[]{operatorKind.ToString()}), new System.ValueTuple<string, object[]>(StringDecoder.GetString(995073512), new object[]{xmlText}), new System.ValueTuple<string, object[]>(StringDecoder.GetString(995059979), new object[]{xmlPath})});
            }
        }
        result = rows;
        return success;
    }
}
[System.Serializable]
internal abstract partial class CommandBase : CalcerBase {
    /// <summary>
    /// The record collection is created once per instance and reused by every member below.
    /// </summary>
    protected CalcerCollection<ChildItem2> records;
    internal CommandBase(CalcerOwner context, AnnotationToolCommand command, string name, params Dialogs.ICalcerHost[] dependencies) : base(context, command, dependencies) {
        // GetContext() is evaluated during construction, so the base constructor must already have
        // set up whatever it reads.
        this.records = new CalcerCollection<ChildItem2>(this, false, GetContext());
    }
    /// <summary>
    /// Returns the collection itself, so callers see later changes to it.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<ChildItem2> GetRecords() {
        return this.records;
    }
    internal void ReloadRecords() {
        // Delegates to the collection's ValidateItems, leaving the collection instance unchanged.
        this.records.ValidateItems();
    }
    protected override void ApplyValues(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> values) {
        base.ApplyValues(values);
    }
    /// <summary>
    /// Virtual so derived commands can supply another query. GetOrCreate wraps the same records
    /// with a descriptor built from decoded labels, CaseTextSource and the default view mode.
    /// </summary>
    internal virtual SortedObservableList<ChildItem2> BuildQuery() {
        return SortedObservableList<ChildItem2>.GetOrCreate(new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994640236)), StringDecoder.GetString(994745018), StringDecoder.GetString(994745018), StringDecoder.GetString(994818859), default(System.Nullable<(bool, byte, byte, byte, byte)>)), this.records, true, CaseTextSource, false, false, ViewMode.Default, null, null, null, null, false);
    }
}
