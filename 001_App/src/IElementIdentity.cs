/// <summary>What identifies an element type across models: its resource key and its name.</summary>
internal interface IElementIdentity
{
    ItemKey __n3d3ab32d95b25e51050cd3b5();

    string __n2f694adca7e9424c20f4d2bd();
}
