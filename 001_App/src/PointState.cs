/*
 * Holds a mutable 3D point and an optional FrameAnalysis payload, read and written through
 * explicit getter and setter methods.
 */
using MathNet.Numerics.LinearAlgebra;

internal sealed class PointState
{
    private double x, y, z;
    /// <summary>
    /// Stays null until SetPayload is called.
    /// </summary>
    private FrameAnalysis payload;

    internal PointState(double x, double y, double z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    internal double GetX() => x;
    internal void SetX(double value) => x = value;

    internal double GetY() => y;
    internal void SetY(double value) => y = value;

    internal double GetZ() => z;
    internal void SetZ(double value) => z = value;

    internal FrameAnalysis GetPayload() => payload;
    internal void SetPayload(FrameAnalysis value) => payload = value;
}
