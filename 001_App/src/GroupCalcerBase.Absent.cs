internal abstract partial class GroupCalcerBase
{
    /// <summary>
    /// The position (x, y, z) a level's element model gives a point of the storey: the storey
    /// analysis (FrameAnalysis.SolveStressState) evaluates it on the model with the point's
    /// coordinates, the storey elevation and the storey as inputs.
    /// </summary>
    internal static readonly CalcerKey PositionKey = CalcerKey.Framework(typeof(GroupCalcerBase), "Position", typeof(System.ValueTuple<double, double, double>));
}
