using System;
using System.ComponentModel;

/// <summary>
/// One entry of a filter panel's list: a value of the model with the state the user gives it
/// (checked, shown, colour, text). Changing the state tells the panel through the callbacks it
/// passed in; Refresh makes the bindings read the entry again.
/// </summary>
internal sealed class ChangeArgs : INotifyPropertyChanged
{
    private readonly Action refresh;
    private readonly Action<bool, ChangeArgs> changed;
    private readonly ItemGroup group;
    private bool isChecked;
    private bool isShow = true;
    private System.Drawing.Color color = System.Drawing.Color.Black;
    private string text;

    internal ChangeArgs(object data, Action refresh, Action<bool, ChangeArgs> changed, ItemGroup group)
    {
        Data = data;
        this.refresh = refresh;
        this.changed = changed;
        this.group = group;
        text = data?.ToString() ?? string.Empty;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public object Data { get; }

    public bool IsChecked
    {
        get => isChecked;
        set
        {
            if (isChecked == value) return;
            isChecked = value;
            OnPropertyChanged(nameof(IsChecked));
        }
    }

    /// <summary>
    /// Whether the model draws the elements of this value; a change redraws at once.
    /// </summary>
    public bool IsShow
    {
        get => isShow;
        set
        {
            if (isShow == value) return;
            isShow = value;
            OnPropertyChanged(nameof(IsShow));
            changed?.Invoke(value, this);
            refresh?.Invoke();
        }
    }

    public System.Drawing.Color Color
    {
        get => color;
        set
        {
            if (color == value) return;
            color = value;
            OnPropertyChanged(nameof(Color));
            refresh?.Invoke();
        }
    }

    public string Text
    {
        get => text;
        set
        {
            if (text == value) return;
            text = value;
            OnPropertyChanged(nameof(Text));
            refresh?.Invoke();
        }
    }

    /// <summary>
    /// Makes the bindings read every state again.
    /// </summary>
    internal void Refresh() => OnPropertyChanged(string.Empty);

    /// <summary>
    /// Tells the panel that the checked state was set from code.
    /// </summary>
    internal void NotifyChanged()
    {
        OnPropertyChanged(nameof(IsChecked));
        changed?.Invoke(isChecked, this);
    }

    private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
