/*
 * A value source whose evaluation always succeeds and returns a new, empty list of rows, each row
 * typed as a sequence of name and argument-array pairs, regardless of the host passed in.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class EmptyPropertiesExporter : ValueSourceBase
{
    internal EmptyPropertiesExporter(CalcerContext b, CalcerKey e) : base(b, e, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(Dialogs.ICalcerHost b, out object e)
    {
        ValuePair pair = b as ValuePair;
        if (pair != null)
        {
            pair.First();
        }
        else
        {
            new EmptyDataSource(Array.Empty<Dialogs.ICalcerHost>());
        }
        bool flag = true;
        List<IEnumerable<(string, object[])>> list = new List<IEnumerable<(string, object[])>>();
        // The caller receives a fresh list on every call.
        e = list;
        return flag;
    }
}
