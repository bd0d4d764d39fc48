/// <summary>
/// The gate at the program's start: it lets the program run only when the program is activated on this machine.
/// </summary>
internal static class StartupGate
{
    internal static bool cv()
    {
        return LicenseGate.IsActivated();
    }
}
