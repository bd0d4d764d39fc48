using Dialogs;

/// <summary>
/// A row that stands for a group of hosts: the named item, its host, its order, whether it is
/// exclusive, and whether a host belongs to it.
/// </summary>
internal partial interface IGroupItem
{
    NamedItem3 GetNamedItem();

    ICalcerHost GetHost();

    int GetOrder();

    bool IsExclusive();

    bool Accepts(ICalcerHost candidate);
}
