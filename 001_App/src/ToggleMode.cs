public enum ToggleMode
{
    Off
}
