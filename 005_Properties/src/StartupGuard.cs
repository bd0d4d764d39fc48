/// <summary>
/// The gate at the program's start: it lets the program run only when the program is activated on this machine
/// (the same activation check as the reading program's, built from its file).
/// </summary>
internal static class StartupGuard
{
    internal static bool di()
    {
        return LicenseGate.IsActivated();
    }
}
