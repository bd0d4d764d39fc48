/// <summary>
/// Boolean item that calls PermitChange only when the value really changes.
/// </summary>
internal sealed class ObservableFlag : ItemBase
{
    private bool Boo;

    internal ObservableFlag(bool T) : base(true, true) { Boo = T; }

    public bool Val
    {
        get => Boo;
        set
        {
            // Setting the current value again calls nothing.
            if (Boo != value)
            {
                Boo = value;
                OnPropertyChanged("YbgFAA");
            }
        }
    }
}
