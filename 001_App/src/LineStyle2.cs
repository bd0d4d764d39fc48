/*
 * Holds a line thickness and color, defaulting to 5 and OrangeRed, and the setters store any value
 * without checks.
 */
using System;

[Serializable]
internal sealed class LineStyle2
{
    private float thickness = 5f;
    private System.Drawing.Color color = System.Drawing.Color.OrangeRed;

    public LineStyle2()
    {
    }

    public float GetThickness()
    {
        return thickness;
    }

    public void SetThickness(float value)
    {
        thickness = value;
    }

    public System.Drawing.Color GetColor()
    {
        return color;
    }

    public void SetColor(System.Drawing.Color value)
    {
        color = value;
    }
}
