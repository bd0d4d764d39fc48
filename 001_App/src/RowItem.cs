using System;

/// <summary>
/// A row of an argument set (ArgumentInfo.Rows), kept beside its entries, groups and tags; the first commit fills and reads no such list, so it carries no members.
/// </summary>
[Serializable]
internal sealed class RowItem
{
}
