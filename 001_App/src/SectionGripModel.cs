/// <summary>
/// Holds six choices for a section grip setup: two section references and four grip-point hosts.
/// Each property setter stores a new instance, asks the shared scenario command to refresh, then
/// raises a property-changed notification. IsComplete reports whether all six choices are set.
/// </summary>
internal sealed class SectionGripModel : ItemBase
{
    /// <summary>
    /// This is the command refreshed after each change made through a property setter. It is set
    /// once by the constructor.
    /// </summary>
    private ScenarioCommandBase scenarioCommand;

    /// <summary>
    /// The backing fields are internal, so code that writes them directly skips the refresh and the
    /// notification that the setters give.
    /// </summary>
    internal CalcerKeys3 sectionMulti;

    internal NamedItem3 sectionUsed;

    internal Dialogs.ICalcerHost gripPointOfSectionMulti1;

    internal Dialogs.ICalcerHost gripPointOfSectionMulti2;

    internal Dialogs.ICalcerHost gripPointOfSectionSub1;

    internal Dialogs.ICalcerHost gripPointOfSectionSub2;

    internal SectionGripModel(ScenarioCommandBase scenarioCommand) : base(true, true)
    {
        this.scenarioCommand = scenarioCommand;
    }

    public CalcerKeys3 SectionMulti
    {
        get
        {
            return sectionMulti;
        }
        set
        {
            // Casting both sides to object compares references, so any overloaded equality on the
            // type is not used. Assigning the same instance again causes no refresh and no
            // notification.
            if((object)sectionMulti != (object)value)
            {
                // The field is stored first, so the refresh and the notification both happen after
                // the new value is in place.
                sectionMulti = value;
                scenarioCommand.Refresh();
                OnPropertyChanged(StringDecoder.GetString(994777374));
            }
        }
    }

    public NamedItem3 SectionUsed
    {
        get
        {
            return sectionUsed;
        }
        set
        {
            if((object)sectionUsed != (object)value)
            {
                sectionUsed = value;
                scenarioCommand.Refresh();
                OnPropertyChanged(StringDecoder.GetString(994777387));
            }
        }
    }

    public Dialogs.ICalcerHost GripPointOfSectionMulti1
    {
        get
        {
            return gripPointOfSectionMulti1;
        }
        set
        {
            if((object)gripPointOfSectionMulti1 != (object)value)
            {
                gripPointOfSectionMulti1 = value;
                scenarioCommand.Refresh();
                OnPropertyChanged(StringDecoder.GetString(994777397));
            }
        }
    }

    public Dialogs.ICalcerHost GripPointOfSectionMulti2
    {
        get
        {
            return gripPointOfSectionMulti2;
        }
        set
        {
            if((object)gripPointOfSectionMulti2 != (object)value)
            {
                gripPointOfSectionMulti2 = value;
                scenarioCommand.Refresh();
                OnPropertyChanged(StringDecoder.GetString(994777562));
            }
        }
    }

    public Dialogs.ICalcerHost GripPointOfSectionSub1
    {
        get
        {
            return gripPointOfSectionSub1;
        }
        set
        {
            if((object)gripPointOfSectionSub1 != (object)value)
            {
                gripPointOfSectionSub1 = value;
                scenarioCommand.Refresh();
                OnPropertyChanged(StringDecoder.GetString(994777595));
            }
        }
    }

    public Dialogs.ICalcerHost GripPointOfSectionSub2
    {
        get
        {
            return gripPointOfSectionSub2;
        }
        set
        {
            if((object)gripPointOfSectionSub2 != (object)value)
            {
                gripPointOfSectionSub2 = value;
                scenarioCommand.Refresh();
                OnPropertyChanged(StringDecoder.GetString(994777502));
            }
        }
    }

    /// <summary>
    /// Returns true only when all six values are non-null. A single unset value, for example
    /// GripPointOfSectionSub2 still null, gives false.
    /// </summary>
    internal bool IsComplete()
    {
        return sectionMulti != null && sectionUsed != null && gripPointOfSectionMulti1 != null && gripPointOfSectionMulti2 != null && gripPointOfSectionSub1 != null && gripPointOfSectionSub2 != null;
    }
}
