using System;
using System.Collections.Generic;
using CSiAPIv1;

internal sealed partial class ArgumentPairReader
{
    /// <summary>
    /// Reads a model through the program's API into a model-text data set (the API twin of LoadModel, which reads the
    /// same data set from a model text). Its callers read the parts they need themselves: the section reader
    /// (WinMain.ReadSectionsData2020) asks for nothing, the column optimizer's export asks only for the column design
    /// results and reads the frames and areas itself afterwards, with the same LoadFrameSegments and ReadAreaPolygonsCsi
    /// that the first two flags run here.
    /// </summary>
    /// <param name="readFrames">Read the frame segments (segmentLabels).</param>
    /// <param name="readAreas">Read the area outlines (polylinePoints).</param>
    /// <param name="readColumnResults">
    /// Read the concrete column design results into vectorData, one entry per result row: the frame, its PMM ratio and
    /// its major and minor shear reinforcement, the three values MatchSegmentBounds keeps per frame (NodeMerger's
    /// MaxPmmRatio, MaxMajorShear, MaxMinorShear). Read as WinMain's design reader reads the same summary (same group).
    /// </param>
    internal void ProcessModelResults(cSapModel model, out ExportDataSet data, bool readFrames, bool readAreas, bool readColumnResults, BuildPass pass)
    {
        data = new ExportDataSet();
        if (model == null)
        {
            return;
        }
        double lengthFactor = 1d;
        double forceFactor = 1d;
        if (readFrames || readAreas)
        {
            GetUnitConversionFactors(model, out lengthFactor, out forceFactor);
        }
        if (readFrames)
        {
            LoadFrameSegments(model, lengthFactor, forceFactor, out data.segmentLabels, pass);
        }
        if (readAreas)
        {
            ReadAreaPolygonsCsi(model, lengthFactor, forceFactor, out data.polylinePoints);
        }
        data.vectorData = new List<(string, double, double, double)>();
        if (readColumnResults && model.DesignConcrete.GetResultsAvailable())
        {
            int count = 0;
            string[] frames = null;
            int[] options = null;
            double[] locations = null;
            string[] pmmCombos = null;
            double[] pmmAreas = null;
            double[] pmmRatios = null;
            string[] majorCombos = null;
            double[] majorAreas = null;
            string[] minorCombos = null;
            double[] minorAreas = null;
            string[] errors = null;
            string[] warnings = null;
            if (model.DesignConcrete.GetSummaryResultsColumn(StringDecoder.GetString(994814032), ref count, ref frames, ref options, ref locations,
                ref pmmCombos, ref pmmAreas, ref pmmRatios, ref majorCombos, ref majorAreas, ref minorCombos, ref minorAreas,
                ref errors, ref warnings, eItemType.Group) == 0)
            {
                for (int i = 0; i < count; i++)
                {
                    data.vectorData.Add((frames[i], pmmRatios[i], majorAreas[i], minorAreas[i]));
                }
            }
        }
    }
}
