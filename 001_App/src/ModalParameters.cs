/// <summary>
/// Holds four settable strings for one mode: its mode value, period, and X and Y masses.
/// </summary>
internal sealed class ModalParameters
{
    public ModalParameters(string mode, string period, string massX, string massY)
    {
        Mode = mode;
        Period = period;
        MassX = massX;
        MassY = massY;
    }

    public string Mode { get; set; }

    public string Period { get; set; }

    public string MassX { get; set; }

    public string MassY { get; set; }
}
