/// <summary>
/// The property names the searchable list view binds and raises by (SearchableItemsView): the
/// search text binding reads the view's search text under _itemsView, and the list binds the
/// view's filtered items under _list.
/// </summary>
internal static class Constants
{
    internal const string _itemsView = nameof(SearchableItemsView.SearchText);

    internal const string _list = nameof(SearchableItemsView.ItemsView);
}
