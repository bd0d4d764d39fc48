public enum SortDirection
{
    Ascending
}
