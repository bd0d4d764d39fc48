/// <summary>
/// The design case a section or zone is checked for; OptionA (zero) is the default.
/// </summary>
internal enum DesignOption
{
    OptionA,
    OptionB,
    OptionC,
    OptionD
}
