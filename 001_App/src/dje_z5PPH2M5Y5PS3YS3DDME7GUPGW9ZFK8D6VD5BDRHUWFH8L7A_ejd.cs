using System;

/// <summary>
/// The holder of one linked record of an element (an arc's end link, a placement's layout), as
/// ArcEntity and PlacementCalcer name it: a CalcerHolder whose value is read with GetValue() and let go
/// with ClearValue().
/// </summary>
[Serializable]
internal sealed class dje_z5PPH2M5Y5PS3YS3DDME7GUPGW9ZFK8D6VD5BDRHUWFH8L7A_ejd<T> : CalcerHolder<T>
{
    internal dje_z5PPH2M5Y5PS3YS3DDME7GUPGW9ZFK8D6VD5BDRHUWFH8L7A_ejd(CalcerNode owner, CalcerContext context, bool transient, bool tracksValue) : base(owner, context, transient, tracksValue)
    {
    }

    /// <summary>Lets the record go: the holder keeps no value.</summary>
    internal void ClearValue()
    {
        SetValue(default(T));
    }
}
