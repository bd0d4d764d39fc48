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
internal sealed class dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd
{
    /// <summary>The section is circular.</summary>
    internal readonly bool dje_zR39B2NX62VRBVW2_ejd;

    /// <summary>The bars.</summary>
    internal readonly List<(double, double, double, double, double)> dje_z3XZYNFK8NL5DX8Z_ejd;

    /// <summary>The concrete regions.</summary>
    internal readonly List<Region> dje_z3UKXNDZZJLNNZJ2_ejd;

    /// <summary>The concrete strength.</summary>
    internal readonly double dje_zD5NNWJ6A_ejd;

    /// <summary>The ties are a spiral.</summary>
    internal readonly bool dje_zGQS9X79QTMFMEENSSR274_ejd;

    /// <summary>The gravity the forces are converted back with (10000 / gravity).</summary>
    internal readonly double dje_zDHPNVHXE_ejd;

    /// <summary>The surface is the nominal one (no reduction factor, no cap).</summary>
    internal readonly bool dje_zCTP8GS8FFVURJQQ_ejd;

    internal readonly double Width;

    internal readonly double Depth;

    internal dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd(bool isCircular, List<(double, double, double, double, double)> bars, List<Region> regions, double concreteStrength, bool isSpiral, double gravity, bool nominal, double width, double depth)
    {
        dje_zR39B2NX62VRBVW2_ejd = isCircular;
        dje_z3XZYNFK8NL5DX8Z_ejd = bars ?? new List<(double, double, double, double, double)>();
        dje_z3UKXNDZZJLNNZJ2_ejd = regions ?? new List<Region>();
        dje_zD5NNWJ6A_ejd = concreteStrength;
        dje_zGQS9X79QTMFMEENSSR274_ejd = isSpiral;
        dje_zDHPNVHXE_ejd = gravity;
        dje_zCTP8GS8FFVURJQQ_ejd = nominal;
        Width = width;
        Depth = depth;
    }
}
