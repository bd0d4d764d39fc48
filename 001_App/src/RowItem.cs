using System;

/// <summary>
/// A row of an argument set (ArgumentInfo.Rows), kept beside its entries, groups and tags; nothing fills or reads such a list, so it carries no members.
/// </summary>
[Serializable]
internal sealed class RowItem
{
}
