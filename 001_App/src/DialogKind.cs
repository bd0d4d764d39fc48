public enum DialogKind
{
    Information,
    Joint,
    Confirm,
    ReportBar
}
