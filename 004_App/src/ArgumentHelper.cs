/// <summary>
/// Checks of the program's arguments.
/// </summary>
internal static class ArgumentHelper
{
    /// <summary>
    /// True when there are arguments: the program has something to read.
    /// </summary>
    internal static bool br<T>(T[] args)
    {
        return args != null && args.Length > 0;
    }
}
