/// <summary>
/// What gives an element its colour in the views: whether it can be selected and its colour
/// (edit flag and the alpha, red, green, blue bytes; null for none). The member names are the
/// ones its implementers and callers use.
/// </summary>
internal interface IColorSource
{
    bool __nc392bddb0c124fa0b71be1eb();

    (bool InEditMode, byte A, byte R, byte G, byte B)? __nef2844731c61fa69ba7b9224();
}
