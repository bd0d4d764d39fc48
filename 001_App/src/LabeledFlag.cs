/// <summary>
/// Holds a mutable text label and a boolean flag, both set by the constructor and then read or
/// changed through plain getter and setter pairs.
/// </summary>
internal sealed class LabeledFlag
{
    private string title;

    private bool isActive;

    internal LabeledFlag(string s, bool b)
    {
        title = s;
        isActive = b;
    }

    internal string GetLabel()
    {
        return title;
    }

    internal void SetLabel(string s)
    {
        title = s;
    }

    internal bool GetFlag()
    {
        return isActive;
    }

    internal void SetFlag(bool b)
    {
        isActive = b;
    }
}
