public enum NodeFlags
{
    None
}
