public enum SketchMode
{
    Default
}
