/// <summary>The side of a sketch's centreline a segment is extruded on (SketchSource makes one segment per side).</summary>
internal enum iExtrusionPoint
{
    Base,
    Right
}
