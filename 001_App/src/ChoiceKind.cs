/// <summary>
/// The four choices a ChoiceValue offers.
/// </summary>
public enum ChoiceKind
{
    First2,
    Second,
    Third,
    Fourth,
}
