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
    FrameArc
}
