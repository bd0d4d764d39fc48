/// <summary>A record of a span that a calculation hands to the sheets it fills.</summary>
internal interface ISpanRecord
{
}
