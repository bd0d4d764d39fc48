/// <summary>
/// What the plan view is doing with the mouse: nothing, drawing, selecting or offsetting.
/// </summary>
internal enum DrawMode
{
    None,
    NoCommand,
    Draw,
    Select,
    SelectMagic,
    Offset,
    RunningCommand,
    DoNotDraw
}
