public enum ToggleState2
{
    Disabled,
    Enabled,
    On
}
