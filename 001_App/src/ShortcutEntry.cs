using System.ComponentModel;

/// <summary>
/// One row of the shortcut list: the command's id, its title and description, and the keys
/// that run it (which the user can change).
/// </summary>
internal sealed class ShortcutEntry : INotifyPropertyChanged
{
    private string shortKey;

    internal ShortcutEntry(string id, string title, string description, string shortKey)
    {
        ID = id;
        Title = title;
        Description = description;
        this.shortKey = shortKey;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public string ID { get; }

    public string Title { get; }

    public string Description { get; }

    public string ShortKey
    {
        get => shortKey;
        set
        {
            if (shortKey == value) return;
            shortKey = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShortKey)));
        }
    }
}
