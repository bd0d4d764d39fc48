using System;
using System.Collections.Generic;
using devDept.Eyeshot.Entities;

/// <summary>
/// What a section's interaction surface is built from (NamedItem3.CreateStressInput): the shape
/// flag, the bars (x, y, area, yield strength, second strength), the concrete regions, the
/// concrete strength, the spiral flag, the gravity the forces are converted back with and the
/// nominal-strength flag; ComputeScaledGrid hands its values to FrameSectionData.BuildProfile.
/// </summary>
[Serializable]
internal sealed class InteractionSurfaceInput
{
    /// <summary>The section is circular.</summary>
    internal readonly bool IsCircular;

    /// <summary>The bars.</summary>
    internal readonly List<(double, double, double, double, double)> Bars;

    /// <summary>The concrete regions.</summary>
    internal readonly List<Region> Regions;

    /// <summary>The concrete strength.</summary>
    internal readonly double ConcreteStrength;

    /// <summary>The ties are a spiral.</summary>
    internal readonly bool IsSpiral;

    /// <summary>The gravity the forces are converted back with (10000 / gravity).</summary>
    internal readonly double Gravity;

    /// <summary>The surface is the nominal one (no reduction factor, no cap).</summary>
    internal readonly bool IsNominal;

    internal readonly double Width;

    internal readonly double Depth;

    internal InteractionSurfaceInput(bool isCircular, List<(double, double, double, double, double)> bars, List<Region> regions, double concreteStrength, bool isSpiral, double gravity, bool nominal, double width, double depth)
    {
        IsCircular = isCircular;
        Bars = bars ?? new List<(double, double, double, double, double)>();
        Regions = regions ?? new List<Region>();
        ConcreteStrength = concreteStrength;
        IsSpiral = isSpiral;
        Gravity = gravity;
        IsNominal = nominal;
        Width = width;
        Depth = depth;
    }
}
