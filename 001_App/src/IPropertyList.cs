/// <summary>
/// A value that is itself a list of property rows: the property panel shows it in a nested
/// properties view (UC_Properties), with the value as its data context.
/// </summary>
internal interface IPropertyList
{
}
