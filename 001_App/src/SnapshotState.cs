/*
 * Bundles a shape, a surface and six double values into one serializable object, filled in
 * together by its constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using devDept.Eyeshot.Entities;

[Serializable]
internal sealed class SnapshotState
{
    // --------------------------
    // Some helper data fields to
    // hold things as we create
    // them.

    internal ArgumentInfo Layout;
    internal Quote        Shape;
    internal BinderContext Surface;

    internal double Alpha;
    internal double Beta;
    internal double Gamma;

    internal double Delta;
    internal double Epsilon;
    internal double Zeta;

    /// <summary>
    /// Copies each argument into its matching field; Layout is not assigned here, so it keeps its
    /// default value until other code sets it.
    /// </summary>
    public SnapshotState(
        Quote shape,
        BinderContext surface,

        double alpha,
        double beta,
        double gamma,

        double delta,
        double epsilon,
        double zeta)
    {
        Shape = shape;
        Surface = surface;

        Alpha = alpha;
        Beta = beta;
        Gamma = gamma;

        Delta = delta;
        Epsilon = epsilon;
        Zeta = zeta;
    }
}
