/// <summary>The unit a brace's origin setting is given in (OriginSetting wraps it).</summary>
internal enum ScaleUnit
{
    Millimetre
}
