/// <summary>The soil a stack load rests on (PressureLoad): clay is split into soft or stiff by its shear strength.</summary>
internal enum CategoryKind
{
    Sand,
    Clay,
    SoftClay,
    StiffClay
}
