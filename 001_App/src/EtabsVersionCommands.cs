/*
 * Builds, from values read off the host, a list of command batches, each an ordered sequence of
 * controller method names with their arguments, and picks the batch by the ETABS version value.
 * The source value is passed to the iron-plan command, a missing source makes evaluation fail, and
 * a missing version yields an empty list.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class EtabsVersionCommands : CommandCalcer
{
    internal EtabsVersionCommands(CalcerContext context, CalcerKey key)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
    }

    /// <summary>
    /// Returns false only when the source value is absent; otherwise it returns true, even with an
    /// empty command list.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out var sourceValue))
        {
            result = null;
            return false;
        }
        // The dynamic cast converts at run time, so a value that cannot become a string throws
        // here.
        string source = (dynamic)sourceValue;

        if (!host.TryGetValue2(CalcerBase.Version2, out var versionValue))
        {
            result = new List<IEnumerable<ValueTuple<string, object[]>>>();
            return true;
        }
        EtabsVersion etabsVersion = (dynamic)versionValue;

        var commands = new List<IEnumerable<ValueTuple<string, object[]>>>();
        // Version 22 gets the plan step with "All"; every other version gets "CS" plus a deletion
        // step.
        if (etabsVersion == EtabsVersion._22)
        {
            commands.Add(new ValueTuple<string, object[]>[]
            {
                new ValueTuple<string, object[]>("EtabsController.CreateEtabsIronPlan", new object[]{source}),
                new ValueTuple<string, object[]>("EtabsController.CreateLeitherPlan", new object[]{"All"}),
            });
        }
        else
        {
            commands.Add(new ValueTuple<string, object[]>[]
            {
                new ValueTuple<string, object[]>("EtabsController.CreateEtabsIronPlan", new object[]{source}),
                new ValueTuple<string, object[]>("EtabsController.CreateLeitherPlan", new object[]{"CS"}),
                new ValueTuple<string, object[]>("EtabsController.DeleteDistressedElements", new object[]{"DeleteBalki"}),
            });
        }

        result = commands;
        return true;
    }
}
