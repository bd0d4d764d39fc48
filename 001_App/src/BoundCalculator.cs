using System;
using Dialogs;

/// <summary>
/// Whether the I section of a ShapeParameters set is symmetric (NamedItem3.IsEnabled), as a built-up
/// brace tells it (ResultEqualityCheck on the same key: no minimum set and base equal to top): no
/// trailing length (ClearanceRight 0) and the top flange equal to the bottom one in width and
/// thickness. A failed lookup clears the return value; the result is still given.
/// </summary>
[Serializable]
internal sealed class BoundCalculator : CalcerStep
{
    protected readonly ShapeParameters Parameters;

    internal BoundCalculator(CalcerNode owner, CalcerKey key, ShapeParameters parameters) : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Parameters = parameters;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;
        if (!host.TryGetValue2(ShapeParameters.MinClearance, out object topWidthValue)) success = false;
        double topWidth = (dynamic)topWidthValue;
        if (!host.TryGetValue2(ShapeParameters.ClearanceLeft, out object bottomWidthValue)) success = false;
        double bottomWidth = (dynamic)bottomWidthValue;
        if (!host.TryGetValue2(ShapeParameters.ReductionFactor, out object topThicknessValue)) success = false;
        double topThickness = (dynamic)topThicknessValue;
        if (!host.TryGetValue2(ShapeParameters.SafetyFactor, out object bottomThicknessValue)) success = false;
        double bottomThickness = (dynamic)bottomThicknessValue;
        if (!host.TryGetValue2(ShapeParameters.ClearanceRight, out object trailValue)) success = false;
        double trailLength = (dynamic)trailValue;
        result = trailLength == 0d && topWidth == bottomWidth && topThickness == bottomThickness;
        return success;
    }
}
