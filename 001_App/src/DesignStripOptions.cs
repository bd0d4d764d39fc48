/// <summary>
/// Holds three flags, each behind a property whose setter writes the field and raises a change
/// notification only when the new value differs from the current one. Listeners are therefore not
/// told about redundant assignments.
/// </summary>
internal sealed class DesignStripOptions : ItemBase
{
    internal bool DesignStripEnabled;
    internal bool DesignStrip2Enabled;
    internal bool OriginDeleted = true;

    internal DesignStripOptions() : base(true, true)
    {
        this.DesignStripEnabled = true;
        this.DesignStrip2Enabled = true;
        // The constructor body runs after the field initializer, so a new instance starts with
        // this flag false, not true.
        this.OriginDeleted = false;
    }

    public bool AddDesignStrip
    {
        get => this.DesignStripEnabled;
        set
        {
            // Without this equality guard, every assignment would raise a notification even when
            // nothing changed.
            if (this.DesignStripEnabled != value)
            {
                this.DesignStripEnabled = value;
                this.OnPropertyChanged(StringDecoder.GetString(994776773));
            }
        }
    }

    public bool AddDesignStrip2
    {
        get => this.DesignStrip2Enabled;
        set
        {
            if (this.DesignStrip2Enabled != value)
            {
                this.DesignStrip2Enabled = value;
                this.OnPropertyChanged(StringDecoder.GetString(994776784));
            }
        }
    }

    public bool DeleteOrigin
    {
        get => this.OriginDeleted;
        set
        {
            if (this.OriginDeleted != value)
            {
                this.OriginDeleted = value;
                this.OnPropertyChanged(StringDecoder.GetString(994776830));
            }
        }
    }
}
