public enum SideFlag
{
    Windward
}
