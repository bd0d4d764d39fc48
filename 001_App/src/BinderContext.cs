using System;
using System.Collections.Generic;

/// <summary>
/// A placed outline of the imported model: its position, width and height, its turn in degrees and the
/// names it goes by (ArgumentInfo.Columns, ValuationInputs.Bounds, SnapshotState.Surface; AnalysisDrawing
/// draws an input's bounds as a region of that size at X, Y).
/// </summary>
[Serializable]
internal sealed class BinderContext
{
    internal double X;
    internal double Y;
    internal double Z;
    internal double Width;
    internal double Height;
    internal double Angle;
    internal List<string> Names = new List<string>();
}
