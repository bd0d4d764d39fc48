/// <summary>The shape of a section outline (rectangle, tee, channel, I-beam, plate ...).</summary>
internal enum SectionShape
{
    None,
    Channel,
    Flanged,
    IBeam,
    Plate,
    Rectangle,
    Rectangular,
    Tee,
    TypeA,
    TypeB,
    TypeC,
    TypeD
}
