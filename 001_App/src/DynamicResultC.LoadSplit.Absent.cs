internal sealed partial class DynamicResultC
{
    /// <summary>
    /// Splits a finish's load over its two load parts, as FrameAnalysis.LoadDistribution calls it per item: bottom and top are the finish's
    /// depth and height, width its section width, load the item's average load per unit of its shift. RegionBuilder2 writes
    /// Step and Phase as two separate loads (each only when positive) with Pattern as their section report, and FrameAnalysis
    /// hands half of Step + Phase on to the supports, so the two parts add up to the load. The callers fit this reading: the
    /// part below the finish's mid-height goes to Step and the part above to Phase, in proportion to depth and height (all to
    /// Step when both are 0); with DisplayMode.None the finish carries no split load. Pattern is the rectangle width by
    /// (height - depth) with the load as its unit weight, in PatternInfo's section form.
    /// </summary>
    internal void Distribute(double bottom, double top, double width, double load, double shift, ref double step, ref double phase, ref PatternInfo pattern)
    {
        if (Value == DisplayMode.None || shift <= 0d)
        {
            step = 0d;
            phase = 0d;
            return;
        }
        double depth = System.Math.Abs(bottom);
        double height = System.Math.Abs(top);
        if (depth + height > 0d)
        {
            step = load * depth / (depth + height);
            phase = load * height / (depth + height);
        }
        else
        {
            step = load;
            phase = 0d;
        }
        double thickness = System.Math.Abs(top - bottom);
        double area = width * thickness;
        pattern = new PatternInfo(Value, area, width * thickness * thickness * thickness / 12d, area * 5d / 6d, 0d, (top + bottom) / 2d, load);
    }
}
