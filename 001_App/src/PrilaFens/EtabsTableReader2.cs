/*
 * Turns a host's list of named items into rows of table text grouped under a label. It reads three
 * values from the host in turn: a version, a label and the list, and converts each through a
 * dynamic call site that is built lazily and cached in CallSiteCache. The names are split into
 * rows of at most eight, each row led by the label and wrapped as a single keyed tuple, and the
 * list of rows is the result. Whether a value is missing decides both the result and the returned
 * flag.
 */
using Dialogs;
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
namespace PrilaFenS {
    [Serializable]
    sealed class EtabsTableReader2 : ValueSourceBase {
        internal EtabsTableReader2(CalcerNode context, CalcerKey definition) : base(context, definition, false, StringDecoder.GetString(994725065)) {
        }
        internal override bool TryEvaluate(ICalcerHost host, out object result) {
            ValuePair pair = host as ValuePair;
            if (pair != null)
             pair.First();
            else
             new EmptyDataSource(System.Array.Empty<ICalcerHost>());
            bool success = true;
            string label;
            object versionValue;
            // With no version on the host, evaluation ends early with an empty row list and still
            // reports success.
            if (!host.TryGetValue2(CalcerBase.Version2, out versionValue)) {
                result = new List<System.Collections.Generic.IEnumerable<System.ValueTuple<System.String, System.Object[]>>>();
                return true;
            }
            if (CallSiteCache.VersionCallSite == null) {
                CallSiteCache.VersionCallSite = CallSite<Func<CallSite, object, BuildingDB.DB.EtabsVersion>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(CSharpBinderFlags.None, typeof(BuildingDB.DB.EtabsVersion), typeof(EtabsTableReader2)));
            }
            // Converts the version value to EtabsVersion through the dynamic binder; a value that
            // cannot be converted makes the call site throw.
            CallSiteCache.VersionCallSite.Target(CallSiteCache.VersionCallSite, versionValue);
            object labelValue;
            // A missing label is the only case that returns false with a null result.
            if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out labelValue)) {
                result = null;
                return false;
            }
            if (CallSiteCache.StringCallSite == null) {
                CallSiteCache.StringCallSite = CallSite<Func<CallSite, object, string>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(CSharpBinderFlags.None, typeof(string), typeof(EtabsTableReader2)));
            }
            label = CallSiteCache.StringCallSite.Target(CallSiteCache.StringCallSite, labelValue);
            object listValue;
            // A missing list does not stop evaluation: rows are still built from whatever
            // listValue holds, but the flag returned at the end becomes false.
            if (!host.TryGetValue2(GridLevelCommand.ListProperty, out listValue)) { success = false; }
            if (CallSiteCache.ListCallSite == null) {
                CallSiteCache.ListCallSite = CallSite<Func<CallSite, object, System.Collections.IList>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(CSharpBinderFlags.None, typeof(System.Collections.IList), typeof(EtabsTableReader2)));
            }
            System.Collections.IList items = CallSiteCache.ListCallSite.Target(CallSiteCache.ListCallSite, listValue);
            List<System.Collections.Generic.IEnumerable<System.ValueTuple<System.String, System.Object[]>>> rows = new List<System.Collections.Generic.IEnumerable<System.ValueTuple<System.String, System.Object[]>>>();
            List<string> row = new List<string>();
            row.Add(label);
            int count = 0;
            // A null list is read as empty, which yields no rows. Each element is cast to
            // NamedItem3, so an element of another type throws.
            foreach (NamedItem3 item in items ?? System.Array.Empty<object>()) {
                row.Add(item.ReadName());
                count++;
                // After eight names the row is closed and a new one is started with the label
                // again. For 19 items this gives rows of 8, 8 and 3 names, which is 9, 9 and 4
                // entries counting the label.
                if (count == 8) {
                    rows.Add(new (System.String, System.Object[])[]{(StringDecoder.GetString(995059225), System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<System.Object>(row)))});
                    row = new List<string>();
                    row.Add(label);
                    count = 0;
                }
            }
            // Adds the last partial row. When the item count is an exact multiple of eight, count
            // is 0 here and no label-only row is added.
            if (count > 0) {
                rows.Add(new (System.String, System.Object[])[]{(StringDecoder.GetString(995059225), System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<System.Object>(row)))});
            }
            result = rows;
            return success;
        }
        /// <summary>
        /// Holds one call site per conversion target; each is created on first use and then reused
        /// by every later evaluation.
        /// </summary>
        static class CallSiteCache {
            public static CallSite<Func<CallSite, object, BuildingDB.DB.EtabsVersion>> VersionCallSite;
            public static CallSite<Func<CallSite, object, string>> StringCallSite;
            public static CallSite<Func<CallSite, object, System.Collections.IList>> ListCallSite;
        }
    }
}
