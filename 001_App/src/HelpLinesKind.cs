/// <summary>
/// Which helper lines the plan view draws while a command runs.
/// </summary>
internal enum HelpLinesKind
{
    None,
    Line,
    Arc,
    Window
}
