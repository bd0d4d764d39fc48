public enum LoadMode2
{
    Wind
}
