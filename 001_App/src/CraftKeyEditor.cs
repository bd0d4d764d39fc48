/*
 * Evaluates a calculation by pairing the host's first element with the stored series kind,
 * resolving that pair as a series list and wrapping the points in a point list result.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class CraftKeyEditor : ValueCalcer
{
    private SeriesKind _series;
    internal CraftKeyEditor(CalcerContext context, CalcerScope scope, SeriesKind series) : base(context, scope, false, StringDecoder.GetString(994725065))
    {
        _series = series;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ICalcerHost source;
        // Any host that is not a ValuePair, null included, falls back to an empty source, so
        // resolution is still attempted.
        ValuePair current = host as ValuePair;
        if (current != null)
        {
            source = current.First();
        }
        else
        {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }
        bool success = true;
        ValuePair pair = new ValuePair(source, _series);
        IList<double[]> points;
        dynamic value;
        if (!pair.TryResolve(SeriesKind.SeriesList, out value))
        {
            result = null;
            return false;
        }
        // The dynamic value is converted at runtime and throws if the resolved object is not an
        // IList<double[]>.
        points = value;
        result = new PointListResult(points);
        return success;
    }
}
