public enum BrushMode
{
    Solid
}
