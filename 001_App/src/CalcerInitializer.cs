using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// EntityRecord's calcer on CalcerBase.MODEL_IN_TRANSLATION (a bool key nothing else computes or reads).
/// The record's model-file rows are its ChildrenCalcer groups (set to an empty array beside this calcer),
/// so the record is in the translated model when it has at least one row to write.
/// </summary>
[Serializable]
internal sealed class CalcerInitializer : ValueSourceBase
{
    private readonly EntityRecord record;

    internal CalcerInitializer(CalcerNode owner, CalcerKey key, EntityRecord record)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        this.record = record;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        if (!host.TryGetValue2(EntityRecord.ChildrenCalcer, out object value))
        {
            result = false;
            return false;
        }
        IEnumerable<IEnumerable<(string, object[])>> groups = value as IEnumerable<IEnumerable<(string, object[])>>;
        result = groups != null && groups.Any(group => group != null && group.Any());
        return true;
    }
}
