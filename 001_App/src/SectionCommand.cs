/// <summary>
/// Item holding a ModelSheet. Setting Section to a different reference stores it, copies its name
/// into the shared pile-name text and raises a property-change notification, while setting the same
/// reference does nothing.
/// </summary>
internal sealed class SectionCommand : ItemBase
{
    internal ModelSheet section;

    internal SectionCommand(ModelSheet sec, BuildingLevel level) : base(true, true)
    {
        this.section = sec;
    }

    public ModelSheet Section
    {
        get
        {
            return section;
        }
        set
        {
            if ((object)section != (object)value)
            {
                section = value;
                BuildingDB.Commands.Scenarios.ComElePile.PileNameText = value.ReadName();
                OnPropertyChanged(StringDecoder.GetString(994795934));
            }
        }
    }
}
