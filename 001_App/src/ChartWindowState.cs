/// <summary>
/// The chart settings the style picker changes (AnnotationToolCommand.GetCDB): the chosen window and whether the user's
/// interpolation of P is on. The picker's caller takes both before it opens and puts the window back afterwards (the
/// interpolation only when the picker is cancelled).
/// </summary>
[System.Serializable]
internal sealed class ChartWindowState
{
    private int windowIndex;
    private bool userPInterp;

    internal int GetWindowIndex()
    {
        return windowIndex;
    }

    internal void ChosenWindow(int index)
    {
        windowIndex = index;
    }

    internal bool GetUserPInterp()
    {
        return userPInterp;
    }

    internal void SetUserPInterp(bool value)
    {
        userPInterp = value;
    }
}
