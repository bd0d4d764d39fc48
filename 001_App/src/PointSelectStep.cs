/*
 * Two evaluation steps built on UserIntegrator. CollectResultsStep always succeeds and outputs an
 * empty list of (string, object[]) sequences. PointSelectStep reads a count value from its input
 * and uses it as an index into the points of the PointSeriesNode it was given at construction.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;          // Point2D
using Dialogs;

[Serializable]
internal sealed class CollectResultsStep : UserIntegrator
{
    internal CollectResultsStep(ApplicationData data, CalcerProperty hostProgram) : base(data, hostProgram, false, StringDecoder.GetString(994725065)) { }

    internal override bool TryEvaluate(ICalcerHost dataIn, out object dataOut)
    {
        var frLine = (object)dataIn as ValuePair;
        if (frLine != null)
        {
            frLine.First();
        }
        else
        {
            new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        // The output is always this empty list, whatever dataIn holds, and the method always
        // reports success.
        var iDes = new List<IEnumerable<(string, object[])>>();
        dataOut = iDes;

        return true;
    }
}

[Serializable]
internal sealed class PointSelectStep : UserIntegrator
{
    private PointSeriesNode StartLevel_;
    internal PointSelectStep(ApplicationData data, CalcerProperty hostProgram, PointSeriesNode StartLevel_) : base(data, hostProgram, false, StringDecoder.GetString(994725065))
    {
        this.StartLevel_ = StartLevel_;
    }

    internal override bool TryEvaluate(ICalcerHost dataIn, out object dataOut)
    {
        bool found = true;
        object count;
        // A missing count value is the only path that returns false, and it leaves the output
        // null.
        if (!dataIn.TryGetValue2(PointSeriesNode.CountDescriptor, out count))
        {
            found = false;
            dataOut = null;
            return found;
        }

        Point2D[] points = StartLevel_.GetPoints2();
        // The dynamic cast binds the index at run time, so a count outside the array's range, or
        // one that cannot serve as an integer index, throws rather than returning false.
        dataOut = points[(dynamic)count];

        return found;
    }
}
