public enum LoadMode
{
    Curved,
    Straight,
    Automatic
}
