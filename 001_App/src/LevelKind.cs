public enum LevelKind
{
    Low,
    Medium,
    High,
    Base
}
