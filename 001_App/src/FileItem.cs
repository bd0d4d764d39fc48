using System.ComponentModel;

/// <summary>
/// One text entry of an editable list (file names, tags, keywords): the grid edits Name, and the
/// dialogs read the text back under the names they use for it (Name, Path).
/// </summary>
internal sealed class FileItem : INotifyPropertyChanged
{
    private string name;

    public FileItem() : this(string.Empty) { }

    internal FileItem(string name)
    {
        this.name = name;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public string Name
    {
        get => name;
        set
        {
            if (name == value) return;
            name = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
        }
    }

    internal string Path => name;

    public override string ToString() => name;
}
