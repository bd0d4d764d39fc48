public enum LevelRole
{
    Main,
    Secondary
}
