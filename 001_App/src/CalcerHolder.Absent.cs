/// <summary>Members of the value holder that its callers name and its file does not hold.</summary>
internal partial class CalcerHolder<T>
{
    /// <summary>The held value as a host of values (PowerLawLoad reads a report's measure set through its cell).</summary>
    internal Dialogs.ICalcerHost GetHost() => GetValue() as Dialogs.ICalcerHost;
}
