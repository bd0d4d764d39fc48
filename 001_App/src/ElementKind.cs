using System;

/// <summary>
/// Members have implicit values from 0 in declaration order; inserting or reordering changes what
/// stored values mean.
/// </summary>
[Serializable]
internal enum ElementKind
{
    Node,
    Beam,
    Column,
    Brace,
    Floor,
    WallStruct,
    WallArch,
    WallArchPartition,
    Ramp,
    Stair,
    DesignStripA,
    DesignStripB,
    Elevator,
    Soil,
    MatFoundation,
    StripFoundationA,
    StripFoundationB,
    Pile,
    BasePlate,
    ShearReinforcement,
    FrameArc,
    // A frame member of either kind, as the toolbar's new beams and columns are made (ToolbarSection).
    Frame,
    // No kind yet: the placeholder strip layer a strip scenario holds until its state is reset
    // (FoundStripScenario). Added last so the stored values of the other kinds keep their meaning.
    None,
    // The second kind of a strip sketch's origin and of a hatch's layer, beside the default one (CodeFilters gives each its
    // own name prefix). Added last for the same reason.
    Secondary
}
