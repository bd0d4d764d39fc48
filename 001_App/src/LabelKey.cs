sealed class LabelKey {
    #region Fields


    private string act;
    #endregion

    #region Constructors

    internal LabelKey(string message) {
        this.act = message;
    }

    public override bool Equals(object obj) {
        return obj is LabelKey message && act == message.act;
    }

    public override string ToString() {
        return act;
    }
    #endregion
}
