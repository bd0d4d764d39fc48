/*
 * Two calcers. ConstantCalcer yields the value it was built with, and VersionListCalcer reads a
 * version value from its host and returns a list of entry collections.
 */
using Dialogs;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[Serializable]
internal sealed class ConstantCalcer : ColumnCalcer
{
    private readonly object Value;

    internal ConstantCalcer(ColumnDefinition Column, object Value)
        : base(Column, StringDecoder.GetString(994832364))
    {
        this.Value = Value;
    }

    /// <summary>
    /// Never fails and ignores Host, so every host receives the same object, including null if the
    /// calcer was built with null.
    /// </summary>
    internal override bool TryGetValue(ICalcerHost Host, out object Result)
    {
        Result = Value;
        return true;
    }

    public override string ToString()
    {
        // The call site is created on first use and cached in a static field. The member it
        // invokes is bound at run time against the actual type of Value.
        if (ValueCallSites.Describe == null)
        {
            ValueCallSites.Describe = CallSite<Func<CallSite, object, object>>.Create(
                Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(
                    CSharpBinderFlags.None,
                    StringDecoder.GetString(994787525),
                    null,
                    typeof(ConstantCalcer),
                    new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
        }

        dynamic described = ValueCallSites.Describe.Target(ValueCallSites.Describe, Value);
        return StringDecoder.GetString(994994992) + described;
    }

    private static class ValueCallSites
    {
        public static CallSite<Func<CallSite, object, object>> Describe;
    }
}

[Serializable]
internal sealed class VersionListCalcer : ParentCalcer
{
    internal VersionListCalcer(ParentNode Parent, ColumnDefinition Column)
        : base(Parent, Column, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost Host, out object Result)
    {
        ValuePair pair = Host as ValuePair;
        if (pair != null)
            pair.First();
        else
            new EmptyDataSource(Array.Empty<ICalcerHost>());

        List<IEnumerable<(string, object[])>> results = new List<IEnumerable<(string, object[])>>();

        object versionValue;
        // When the host has no version, the calcer still succeeds and returns an empty list
        // instead of failing.
        if (!Host.TryGetValue2(CalcerBase.Version2, out versionValue))
        {
            Result = new List<IEnumerable<(string, object[])>>();
            return true;
        }

        // The dynamic conversion turns the stored object into the version type at run time and
        // throws if it cannot.
        BuildingDB.DB.EtabsVersion version = (dynamic)versionValue;

        List<(string, object[])> entries = new List<(string, object[])>();
        results.Add(entries.ToArray());

        Result = results;
        return true;
    }
}
