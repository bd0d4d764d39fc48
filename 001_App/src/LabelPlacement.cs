/// <summary>
/// Stores a text string and an X/Y offset pair set by the constructor, then read or replaced one
/// field at a time through get/set method pairs. No value is checked, so null text and any double,
/// NaN included, are kept exactly as passed.
/// </summary>
internal sealed class LabelPlacement
{
    private string text;
    private double offsetX;
    private double offsetY;

    public LabelPlacement(string text, double offsetX, double offsetY)
    {
        this.text = text;
        this.offsetX = offsetX;
        this.offsetY = offsetY;
    }

    internal string GetText()
    {
        return this.text;
    }

    internal void SetText(string value)
    {
        this.text = value;
    }

    internal double GetOffsetX()
    {
        return this.offsetX;
    }

    internal void SetOffsetX(double value)
    {
        this.offsetX = value;
    }

    internal double GetOffsetY()
    {
        return this.offsetY;
    }

    internal void SetOffsetY(double value)
    {
        this.offsetY = value;
    }
}
