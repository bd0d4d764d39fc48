/// <summary>
/// Checks of the program's arguments.
/// </summary>
internal static class ArgumentChecks
{
    /// <summary>
    /// True when there are arguments: the program has a file to write.
    /// </summary>
    internal static bool bv<T>(T[] args)
    {
        return args != null && args.Length > 0;
    }
}
