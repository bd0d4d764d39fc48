/// <summary>
/// Exposes a section and a BoolOption, which starts as BoolKind.None, as bindable properties. Each
/// setter acts only when the new value differs, then raises a property-changed notification. The
/// Section setter also copies the new section's name into the shared static
/// ComEleFoundMat.FoundMatNameText.
/// </summary>
internal sealed class SectionViewModel : ItemBase
{
    internal ElementGroupCalcer SectionData;
    internal BoolOption BoolTypeData;

    internal SectionViewModel(Contour contour, BuildingLevel level) : base(true, true)
    {
        SectionData = contour;
        BoolTypeData = new BoolOption(BoolKind.None);
    }
    public ElementGroupCalcer Section
    {
        get
        {
            return SectionData;
        }
        set
        {
            if (SectionData != value)
            {
                SectionData = value;
                BuildingDB.Commands.Scenarios.ComEleFoundMat.FoundMatNameText = value.GetName();
                OnPropertyChanged(StringDecoder.GetString(994795934));
            }
        }
    }
    public BoolOption BoolType
    {
        get
        {
            return BoolTypeData;
        }
        set
        {
            if (BoolTypeData != value)
            {
                BoolTypeData = value;
                OnPropertyChanged(StringDecoder.GetString(994776936));
            }
        }
    }
}
