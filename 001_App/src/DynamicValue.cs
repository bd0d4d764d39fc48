/*
 * Declares only data, with no logic: the fields of a partial class derived from StructuralMember.
 * They hold geometry (segments, point lists, regions, vectors), scalar sizes, flags and lists of
 * tuples that pair other DynamicValue instances with numbers. Most fields are internal, so other
 * code in the assembly reads and writes them directly, while a few flags, cached values and lists
 * are private.
 */
using System.Collections.Generic;
using devDept.Geometry;
using Color = System.Windows.Media.Color;
using Region = devDept.Eyeshot.Entities.Region;
using Line = devDept.Eyeshot.Entities.Line;

internal sealed partial class DynamicValue : StructuralMember
{
    /// <summary>
    /// The tuple elements are unnamed, so code reads them as Item1 to Item3.
    /// </summary>
    internal List<(Point3D[], double, double)> Quads;
    internal bool IsClosed;
    internal double StartAngle, EndAngle;
    internal Segment3D LeftEdge, RightEdge;
    internal Segment3D TopEdge, BottomEdge, CenterLine;
    internal double OffsetX, OffsetY, Thickness, ExtraWeight, Depth;
    internal Segment3D BaseSegment;
    internal double BaseSegmentLength, Spacing, Gap, Width;
    /// <summary>
    /// No initializers are declared, so these flags start false.
    /// </summary>
    private bool hasPendingUpdate, isLocked, isDirty;
    internal double Scale, Height, Rotation;
    internal Point2D Anchor;
    internal PlacementInfo Placement;
    internal bool IsFlipped;
    internal double MinBound, MaxBound;
    internal bool IsEnabled3;
    internal bool IsSelected;
    internal double Tolerance, Elevation, Margin, Inset;
    internal double Clearance, Weight, Density, Sharpness;
    internal PressureLoad Profile;
    internal Region Cap;
    internal Vector3D Normal;
    internal Vector3D Direction;
    private List<Point3D> PlanarPoints;
    internal double Bulge, Sweep;
    private double cachedLength, cachedArea;
    internal ArcMode Material;
    internal double Curvature, Turn;
    internal List<Point3D> ControlPoints;
    internal double Offset;
    internal int Steps;
    private EntityRecord Attachment;
    internal ScaleFactors StartCap, EndCap;
    /// <summary>
    /// Because the type is nullable, the field starts as null rather than as a color.
    /// </summary>
    internal Color? ColorOverride;
    internal ArgSet Finish;
    internal double Shrink;
    internal AxisKind3 Texture;
    internal BandPlot Hatch;
    internal Region OuterRegion;
    internal Region[] Regions2, Holes;
    internal Region Patch;
    internal double Shift, Lift, Drop;
    internal bool IsReversed, IsMirrored;
    internal Line Guide;
    internal PatternInfo Pattern;
    internal double Step, Phase, Trim;
    /// <summary>
    /// Entries hold references to other DynamicValue objects, so instances can point at each other,
    /// each with a double attached.
    /// </summary>
    internal List<(DynamicValue, double)> Neighbors2;
    internal List<(DynamicValue, double)> Children;
    internal double Cost;
    internal double Distance, Angle;
    internal List<(Anchor, bool)> Links;
    internal bool IsConnected;
    internal BoundaryMarker Joint;
    internal List<Point3D> Samples;
    internal List<Point3D> Outline;
    internal List<Point3D> Corners;
    internal List<List<Point3D>> Loops;
    internal List<(double, double, double, double)> Intervals;
    /// <summary>
    /// Like every numeric field here, this starts at zero until other code assigns it.
    /// </summary>
    internal double Length;
}
