/// <summary>
/// What gives an element its colour in the views: whether it can be selected and its colour
/// (edit flag and the alpha, red, green, blue bytes; null for none). The member names are the
/// ones its implementers and callers use.
/// </summary>
internal interface IColorSource
{
    bool IsColorShown();

    (bool InEditMode, byte A, byte R, byte G, byte B)? GetColor();
}
