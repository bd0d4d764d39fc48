/*
 * Builds a labelled parameter table from values held by a calcer host, choosing the rows by the
 * host's version value. Each row pairs a decoded label with a one-element object array. The rows
 * for one version are collected and appended as a single group. The method reports success even
 * when inputs are missing: in that case, and for unhandled versions, the result is an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;
using BuildingDB.DB;

[Serializable]
internal sealed class ParameterListCalcer : ValueSourceBase {
    internal ParameterListCalcer(CalcerNode b, CalcerKey e) : base(b, e, false, StringDecoder.GetString(994725065)) { }
    /// <summary>
    /// Returns true on every path. A missing host value gives an empty list rather than false, so
    /// callers cannot tell missing input from an unsupported version.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost b, out object e) {
        List<ValueTuple<string, object[]>> rtn;
        // mem holds the key currently being read, and mbs holds the dynamic value fetched for it.
        // Both are reused for each lookup in turn.
        CalcerKey mem;
        dynamic mbs;
        List<IEnumerable<ValueTuple<string, object[]>>> data;
        var pair = b as ValuePair;
        if (pair != null)
            pair.First();
        else
            new EmptyDataSource(Array.Empty<ICalcerHost>());
        // Outer result list; the branches below add at most one group to it.
        data = new List<IEnumerable<ValueTuple<string, object[]>>>();
        dynamic version;
        if (!b.TryGetValue2(CalcerBase.Version2, out version)) {
            e = new List<IEnumerable<ValueTuple<string, object[]>>>();
            return true;
        }
        // Assigning a dynamic value to a typed variable converts it at runtime. A value that
        // cannot convert throws RuntimeBinderException instead of producing an empty result.
        EtabsVersion ver = version;
        dynamic index;
        if (!b.TryGetValue2(ValuationSheet.IndexLiteral, out index)) {
            e = new List<IEnumerable<ValueTuple<string, object[]>>>();
            return true;
        }
        CountRecord count = index;
        // Slab rows, in order: the two width values, the rebar name, the spacing text, three fixed
        // numbers and the alignment text, for seven rows in all.
        if (ver == EtabsVersion.Safe2016_Slab) {
            rtn = new List<ValueTuple<string, object[]>>();
            mem = ValuationSheet.MinWidth;
            if (!b.TryGetValue2(mem, out mbs)) {
                e = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            // The fetched value is stored as is in the row's array, without conversion.
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994695992), new object[] { (mbs) }));
            mem = ValuationSheet.MaxWidth;
            if (!b.TryGetValue2(mem, out mbs)) {
                e = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994696137), new object[] { (mbs) }));
            mem = ValuationSheet.FirstValue;
            if (!b.TryGetValue2(mem, out mbs)) {
                e = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            // Only the rebar's name goes into the row, not the rebar object.
            Rebar slabRebar = mbs;
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994696158), new object[] { (slabRebar.GetName()) }));
            mem = ValuationSheet.Spacing;
            if (!b.TryGetValue2(mem, out mbs)) {
                e = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            LoadCaseInfo loadCase = mbs;
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994696172), new object[] { (loadCase.ToString()) }));
            // These three numbers are constants and are not read from the host.
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994696191), new object[] { (2.5) }));
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994696076), new object[] { (4.0) }));
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994696094), new object[] { (2.5) }));
            mem = ValuationSheet.Alignment;
            if (!b.TryGetValue2(mem, out mbs)) {
                e = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            AlignmentValue alignment = mbs;
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994696104), new object[] { (alignment.ToString()) }));
            // The rows are copied to an array and added as one group.
            data.Add(rtn.ToArray());
        } else if (ver == EtabsVersion.Safe2016_Beam) {
            rtn = new List<ValueTuple<string, object[]>>();
            mem = ValuationSheet.TopPadding;
            if (!b.TryGetValue2(mem, out mbs)) {
                e = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994695992), new object[] { (mbs) }));
            mem = ValuationSheet.BottomPadding;
            if (!b.TryGetValue2(mem, out mbs)) {
                e = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994696137), new object[] { (mbs) }));
            mem = ValuationSheet.LeftValue;
            if (!b.TryGetValue2(mem, out mbs)) {
                e = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            Rebar firstRebar = mbs;
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994696121), new object[] { (firstRebar.GetName()) }));
            mem = ValuationSheet.RightValue;
            if (!b.TryGetValue2(mem, out mbs)) {
                e = new List<IEnumerable<ValueTuple<string, object[]>>>();
                return true;
            }
            Rebar secondRebar = mbs;
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994695758), new object[] { (secondRebar.GetName()) }));
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994696191), new object[] { (5.0) }));
            rtn.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994695775), new object[] { (5.0) }));
            data.Add(rtn.ToArray());
        }
        // Any version other than slab or beam reaches here with data still empty.
        e = data;
        return true;
    }
}
