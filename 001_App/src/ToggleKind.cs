public enum ToggleKind
{
    Off,
    On
}
