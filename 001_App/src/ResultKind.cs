public enum ResultKind
{
    Primary,
    Secondary
}
