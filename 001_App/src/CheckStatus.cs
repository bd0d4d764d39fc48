public enum CheckStatus
{
    Excluded,
    Checked,
    Unchecked
}
