/// <summary>The formulation of a shell section (membrane, plate, thin or thick shell).</summary>
internal enum ShellKind
{
    ShellThin,
    Membrane,
    PlateThin,
    ShellThick,
    Thick,
    Thin,
    APTL,
    aptm,
    atpm,
    byu,
    Section,
    aqrm,
    Area,
    Standard
}
