/// <summary>Which part of a value a text is made for (the unit shown with a value, a table's summary row ...).</summary>
internal enum Scope2
{
    Default,
    Primary,
    Secondary,
    Summary,
    Null
}
