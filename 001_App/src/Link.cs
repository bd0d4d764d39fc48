/// <summary>
/// A frame member of the export model: the shell item (connector) it runs along, the story curve it
/// is attached to, its section report and its rotation angle in degrees.
/// </summary>
internal sealed partial class Link : ProfileBinding
{
    private SegmentEntry entry;
    private Curve curve;
    private SectionCalcReport report;
    private double angle;
    private ElementHolder holder;
    private bool flag;

    internal Link(SegmentEntry entry, Curve curve, SectionCalcReport report, double angle, NamedItem4 source, FinalState target, ElementHolder holder, StructuralMember style, bool flag)
        : base(entry, source, target, style)
    {
        this.entry = entry;
        this.curve = curve;
        this.report = report;
        this.angle = angle;
        this.holder = holder;
        this.flag = flag;
    }

    internal SegmentEntry GetEntry() => entry;

    internal SegmentEntry GetShellItem() => entry;

    internal Curve GetCurve() => curve;

    internal SectionCalcReport GetReport() => report;

    internal double GetAngle() => angle;
}
