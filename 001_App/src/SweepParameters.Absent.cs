/// <summary>The section's own weight per length, read by the builder's seismic pass.</summary>
sealed partial class SweepParameters
{
    // FramePlanItem fills wallThickness with the first of the section's parameters (its area)
    // and tolerance with the material's unit weight (ConvertedValue.WeightProperty); the seismic
    // pass loads the member with this weight times the seismic factor, as its other dead loads.
    internal double ful => wallThickness * tolerance;
}
