public enum AlignmentMode
{
    Center,
    Bottom,
    Top
}
