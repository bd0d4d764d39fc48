/// <summary>The seismic ductility class a frame design uses (ordinary, intermediate, special), and the primary or secondary role of a member.</summary>
internal enum ShearZone
{
    Ordinary,
    Intermediate,
    Primary,
    Secondary,
    Special
}
