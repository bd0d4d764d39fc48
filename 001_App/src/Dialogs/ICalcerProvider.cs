namespace Dialogs
{
    /// <summary>Marks what gives calculated values (the calculation hosts).</summary>
    internal interface ICalcerProvider
    {
    }
}
