/// <summary>
/// An axis, a signed axis direction, a plane of two axes, or all.
/// </summary>
internal enum AxisKind2
{
    X,
    Y,
    Z,
    XPositive,
    XNegative,
    YPositive,
    YNegative,
    ZPositive,
    ZNegative,
    XY,
    XZ,
    YZ,
    All
}
