public enum ShapeKind
{
    Custom,
    Rectangle,
    Circle,
    TShape,
    LShape,
    General,
    Rectangular,
    Circular,
    Tee,
    Angle,
    Channel,
    Frame,
    Polygon
}
