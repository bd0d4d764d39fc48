/*
 * Value source that hands its owner and transport key to the base class and keeps a second, inner
 * key for itself.
 */
using System;

[Serializable]
internal sealed partial class dje_zY7W2T6Y8MVWY9JPUY9KCLE4BRK2LE4DCVSZ9L6WQ_ejd : ValueSourceBase
{
    /// <summary>
    /// Set only in the constructor and readonly after that.
    /// </summary>
    protected readonly CalcerKey InnerTransport;

    internal dje_zY7W2T6Y8MVWY9JPUY9KCLE4BRK2LE4DCVSZ9L6WQ_ejd(CalcerNode owner, CalcerKey transport, CalcerKey innerTransport) : base(owner, transport, false, StringDecoder.GetString(994725065))
    {
        this.InnerTransport = innerTransport;
    }
}
