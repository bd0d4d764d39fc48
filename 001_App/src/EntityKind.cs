/// <summary>The kind of a drawn entity or bar arrangement (line, circle, point, pattern, bar row ...).</summary>
internal enum EntityKind
{
    None,
    BarGrid,
    BarLine,
    BarRow,
    Circle,
    Column,
    Default,
    Grid,
    Line,
    LinearDimension,
    Marker,
    Pattern,
    Point,
    Rectangle,
    Section,
    Series,
    Single,
    SingleBar
}
