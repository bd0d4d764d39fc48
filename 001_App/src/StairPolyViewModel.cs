/*
 * Holds the selections of the stair-creation dialog and mirrors each change into the static
 * settings under BuildingDB.Commands.Scenarios.ComEleStairPoly. The constructor fills the backing
 * fields directly, so starting values neither reach those settings nor raise notifications. Each
 * property setter that sees a different value stores it, copies it into its matching setting (for
 * most, as its GetName() text), and then calls Commit, which raises the change notification under
 * the property's own name.
 */
using System.Windows;

/// <summary>Khuôn cấu hình dialog tạo cầu thang.</summary>
internal sealed class StairPolyViewModel : ItemBase
{
    /// <summary>
    /// These backing fields are internal, so code that writes them directly skips both the settings
    /// copy and the change notification that the properties perform.
    /// </summary>
    internal RequestHandlerBase LandingSectionValue;
    internal RequestHandlerBase RampSectionValue;
    internal AxisKind3 CoverValue;
    internal bool MoveOnFlag;
    internal ProfileSourceType ExportCaseValue;
    internal StairPolyOutline QuickCaseValue;
    internal NamedItem3 SectionBeamValue;
    internal NamedItem3 SectionColValue;
    internal BeamLoad SectionWallValue;
    internal StairPolyViewModel(RequestHandlerBase landing, RequestHandlerBase ramp, AxisKind3 cover,
                          BuildingLevel level, ProfileSourceType exportCase, StairPolyOutline quickCase,
                          NamedItem3 sectionBeam, NamedItem3 sectionCol, BeamLoad sectionWall)
        : base(true, true)
    {
        LandingSectionValue = landing;
        RampSectionValue = ramp;
        CoverValue = cover;
        // MoveOn always starts false, whatever the caller holds.
        MoveOnFlag = false;
        ExportCaseValue = exportCase;
        QuickCaseValue = quickCase;
        SectionBeamValue = sectionBeam;
        SectionColValue = sectionCol;
        SectionWallValue = sectionWall;
    }

    /// <summary>
    /// Commits a changed setting: the view is told that the calling property changed. The note
    /// names the change for the reader only.
    /// </summary>
    private void Commit(string note, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        // CallerMemberName fills propertyName with the calling property, so a call from the
        // SectionBeam setter raises the event for "SectionBeam"; note is not used here.
        OnPropertyChanged(propertyName);
    }

    public NamedItem3 SectionBeam
    {
        get { return SectionBeamValue; }
        set
        {
            // ReferenceEquals means only a different instance counts as a change; assigning the
            // same object again writes nothing and raises no event.
            if (!ReferenceEquals(SectionBeamValue, value))
            {
                // The field is set before the settings copy and Commit, so handlers that read
                // SectionBeam during the notification see the new value.
                SectionBeamValue = value;
                BuildingDB.Commands.Scenarios.ComEleStairPoly.StairPolyRiserText = value.GetName();
                Commit("d/ghép dầm thang");
            }
        }
    }

    public NamedItem3 SectionCol
    {
        get { return SectionColValue; }
        set
        {
            if (!ReferenceEquals(SectionColValue, value))
            {
                SectionColValue = value;
                BuildingDB.Commands.Scenarios.ComEleStairPoly.StairPolyWidthText = value.GetName();
                Commit("d/ghép cột thang");
            }
        }
    }

    public BeamLoad SectionWall
    {
        get { return SectionWallValue; }
        set
        {
            if (!ReferenceEquals(SectionWallValue, value))
            {
                SectionWallValue = value;
                BuildingDB.Commands.Scenarios.ComEleStairPoly.StairPolyTreadText = value.GetName();
                Commit("d/ghép tường thang");
            }
        }
    }

    public StairPolyOutline QuickCase
    {
        get { return QuickCaseValue; }
        set
        {
            // Compared with != rather than ReferenceEquals; here the value itself, not its
            // GetName() text, is copied into StairPolyShape.
            if (QuickCaseValue != value)
            {
                QuickCaseValue = value;
                BuildingDB.Commands.Scenarios.ComEleStairPoly.StairPolyShape = QuickCaseValue;
                Commit("d/ghép quick-case");
            }
        }
    }

    public ProfileSourceType ExportCase
    {
        get { return ExportCaseValue; }
        set
        {
            if (ExportCaseValue != value)
            {
                ExportCaseValue = value;
                BuildingDB.Commands.Scenarios.ComEleStairPoly.StairPolyProfileSource = ExportCaseValue;
                Commit("d/ghép export-case");
            }
        }
    }

    public AxisKind3 StairCover
    {
        get { return CoverValue; }
        set
        {
            // Same pattern as SectionBeam: the new cover's GetName() text lands in
            // StairPolyLevelText.
            if (!ReferenceEquals(CoverValue, value))
            {
                CoverValue = value;
                BuildingDB.Commands.Scenarios.ComEleStairPoly.StairPolyLevelText = value.GetName();
                Commit("d/ghép kho-bài-thang");
            }
        }
    }

    public RequestHandlerBase SecLanding
    {
        get { return LandingSectionValue; }
        set
        {
            if (!ReferenceEquals(LandingSectionValue, value))
            {
                LandingSectionValue = value;
                BuildingDB.Commands.Scenarios.ComEleStairPoly.StairPolyNameText = value.GetName();
                Commit("d/ghép bản-thang-đầu");
            }
        }
    }

    public RequestHandlerBase SecRamp
    {
        get { return RampSectionValue; }
        set
        {
            if (!ReferenceEquals(RampSectionValue, value))
            {
                RampSectionValue = value;
                BuildingDB.Commands.Scenarios.ComEleStairPoly.StairPolyTitleText = value.GetName();
                Commit("d/ghép bản-thang");
            }
        }
    }

    public bool MoveOn
    {
        get { return MoveOnFlag; }
        set
        {
            // MoveOn only raises the notification; unlike the other properties it writes nothing
            // into the ComEleStairPoly settings.
            if (MoveOnFlag != value)
            {
                MoveOnFlag = value;
                Commit("d/ghép xác-nhận");
            }
        }
    }
}
