using System;

[Serializable]
internal sealed partial class dje_zY7W2T6Y8MVWY9JPUY9KCLE4BRK2LE4DCVSZ9L6WQ_ejd : dje_z9WQ357XG2DBKSEDY57CRMZ6DFZ28BSWZ6MK4LUZENHNFB6A_ejd
{
    /// <summary>
    /// Set once at construction and never reassigned; it is whatever was passed, with no null check
    /// here.
    /// </summary>
    protected readonly dje_z3ZLL8GK4MLEY46HXYU8XPFPJ4EZUS8Z8XHBYFA5B_ejd InnerTransport;

    /// <summary>
    /// Passes false and a fixed decoded text to the base.
    /// </summary>
    internal dje_zY7W2T6Y8MVWY9JPUY9KCLE4BRK2LE4DCVSZ9L6WQ_ejd(dje_zNNQJ2RN52T922H73CVB7PX882ZTD43SCAQ_ejd owner, dje_z3ZLL8GK4MLEY46HXYU8XPFPJ4EZUS8Z8XHBYFA5B_ejd transport, dje_z3ZLL8GK4MLEY46HXYU8XPFPJ4EZUS8Z8XHBYFA5B_ejd innerTransport) : base(owner, transport, false, StringDecoder.GetString(994725065))
    {
        this.InnerTransport = innerTransport;
    }
}
