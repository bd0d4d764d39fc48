/// <summary>
/// What the plan view is doing with the mouse: nothing, drawing, selecting or offsetting. The idle state (no
/// tool running: the start, and NoCommand once a tool ends) is one value under the three names the code gives it.
/// </summary>
internal enum DrawMode
{
    None,
    NoCommand = None,
    Draw,
    Select,
    SelectMagic,
    Offset,
    RunningCommand,
    DoNotDraw = None
}
