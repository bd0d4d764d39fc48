public enum RecordCategory
{
    Fourth,
    Fifth,
    Sixth,
    First,
    Second,
    Third,
    Seventh,
    Eighth,
    Ninth
}
