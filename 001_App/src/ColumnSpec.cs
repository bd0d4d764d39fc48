public enum ColumnSpec
{
    Kind2,
    Kind3,
    Kind1,
    Kind5,
    Kind6,
    Kind4
}
