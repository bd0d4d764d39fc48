/// <summary>
/// A ribbon button or tab whose text the user can rename: it is stored under its item key with
/// a descriptor (CalcerDescriptor) of title, tooltip and colour.
/// </summary>
internal interface IItemButton : ElementRef
{
}
