public enum ProfileState
{
    Default
}
