public enum FlowDirection2
{
    Horizontal,
    Vertical
}
