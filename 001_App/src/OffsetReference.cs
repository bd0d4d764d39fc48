public enum OffsetReference
{
    FromCenter,
    Absolute,
    FromFace
}
