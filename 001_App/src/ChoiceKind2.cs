public enum ChoiceKind2
{
    None,
    Left,
    Center,
    Right
}
