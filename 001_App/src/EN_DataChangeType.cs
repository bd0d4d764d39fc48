/// <summary>
/// Change codes handed to the entity builders' base; the builders that add an entity pass 1.
/// </summary>
internal static class EN_DataChangeType
{
    internal const int Add = 1;
}
