using System.Collections.Generic;

internal sealed partial class CadItem
{
    /// <summary>
    /// The catalogue the entries are handed out from (GetAll). The code holds none of its
    /// rows and makes no CadItem anywhere, so it holds none: the province list it fills stays empty
    /// until entries are added.
    /// </summary>
    private static readonly List<CadItem> Items = new List<CadItem>();

    /// <summary>
    /// The place the entry stands for, as the location list of a province shows and sorts it: the
    /// entry's name.
    /// </summary>
    internal string Location => name;
}
