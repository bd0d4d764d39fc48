/// <summary>Members of the steel material that the document's defaults call and its file does not hold.</summary>
internal sealed partial class Dimension
{
    /// <summary>Switches the material on or off (the enabled literal every calcer keeps).</summary>
    internal void SetEnabled(bool enabled)
    {
        SetCalcerLiteral(EnabledKey, false, enabled);
    }
}
