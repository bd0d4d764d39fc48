public enum GroupKind
{
    Default
}
