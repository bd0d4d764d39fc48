/// <summary>
/// An area assignment of the export model: the point series (slice path) it covers, the story
/// curve it is attached to and its command group. Regions and hatches are made with their grid
/// sheet and slice index, plates and profiles with their angle, keys and attribute.
/// </summary>
internal sealed class AssignmentRecord : ProfileBinding
{
    private NamedSeries series;
    private Curve curve;
    private CommandGroup group;
    private GridSheet sheet;
    private int sliceIndex;
    private double angle;
    private SceneAttribute attribute;

    internal AssignmentRecord(NamedSeries series, Curve curve, CommandGroup group, StructuralMember style, GridSheet sheet, int sliceIndex)
        : base(series, null, null, style)
    {
        this.series = series;
        this.curve = curve;
        this.group = group;
        this.sheet = sheet;
        this.sliceIndex = sliceIndex;
    }

    internal AssignmentRecord(NamedSeries series, Curve curve, CommandGroup group, double angle, NamedItem4 source, FinalState target, SceneAttribute attribute, StructuralMember style)
        : base(series, source, target, style)
    {
        this.series = series;
        this.curve = curve;
        this.group = group;
        this.angle = angle;
        this.attribute = attribute;
    }

    internal NamedSeries GetSeries() => series;

    internal NamedSeries GetPointItem() => series;

    internal Curve GetCurve() => curve;

    internal CommandGroup GetGroup() => group;

    internal double GetAngle() => angle;
}
