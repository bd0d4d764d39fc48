public enum LayoutMode
{
    Standard
}
