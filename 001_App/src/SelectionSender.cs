/// <summary>
/// Why the selection of a view changed, and how the changed objects are shown.
/// </summary>
internal enum SelectionSender
{
    Normal,
    Select,
    Add,
    Remove,
    ByLinesLock,
    AddByLinesLock,
    RemoveByLinesLock,
    CallStackSelect,
    CallStackAdd,
    CallStackRemove,
    BrightenedTemp,
    BrightenedTemp_NoHover,
    PartialBrightened,
    PartialDisabled,
    PartialDisabled_NoHover
}
