public enum ColumnShape
{
    Rectangular,
    Circular,
    LShaped,
    TShaped
}
