namespace CalcerContracts.D.A
{
    /// <summary>
    /// A value that a filter list shows as an entry: the resource key of its kind and its label.
    /// </summary>
    internal interface ItemId
    {
        ResourceKey GetOwnerKey();

        string GetLabel();
    }
}
