namespace CalcerContracts
{
    /// <summary>
    /// What a swatch shows for an item: whether a colour is shown and the colour (shown flag and
    /// the alpha, red, green, blue bytes; null for none).
    /// </summary>
    internal interface ICalcerMetadata
    {
        bool IsColorShown();

        (bool, byte, byte, byte, byte)? GetColor();
    }
}
