using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// Nothing makes this builder; its one surviving method, BuildProfile, is
/// SectionProfileBuilder3.aolg line for line (the side pieces of BeamSpanCommand's box section), so the
/// constructor and TryEvaluate are written in SectionProfileBuilder3's form: the four walls, then the
/// side pieces of the two element groups.
/// </summary>
[Serializable]
internal sealed partial class dje_zEF4ZC3MEQUT7F2L3SCGGTVP2ZT43JFCRYKF4BNG3KFEFS4T5NHS4X_ejd
{
    private readonly BeamSpanCommand dimensions;

    internal dje_zEF4ZC3MEQUT7F2L3SCGGTVP2ZT43JFCRYKF4BNG3KFEFS4T5NHS4X_ejd(CalcerNode parent, CalcerKey key, BeamSpanCommand command)
        : base(parent, key, false, StringDecoder.GetString(994725065))
    {
        dimensions = command;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;
        ICalcerHost source = null;
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            source = pair.First();
            pair.Second();
        }
        List<IBeamSpec> specs = new List<IBeamSpec>();
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out dynamic kindValue))
            success = false;
        OperatorKind kind = kindValue;
        if (!host.TryGetValue2(BeamSpanCommand.YCoordinate, out dynamic heightValue))
            success = false;
        double height = heightValue;
        if (!host.TryGetValue2(BeamSpanCommand.XCoordinate, out dynamic widthValue))
            success = false;
        double width = widthValue;
        if (!host.TryGetValue2(BeamSpanCommand.PRatio, out dynamic webValue))
            success = false;
        double webThickness = webValue;
        if (!host.TryGetValue2(BeamSpanCommand.MRatio, out dynamic flangeValue))
            success = false;
        double flangeThickness = flangeValue;

        specs.Add(new SegmentDimension(new Point3D(-width / 2d + webThickness / 2d, -height / 2d + flangeThickness / 2d), new Point3D(-width / 2d + webThickness / 2d, height / 2d - flangeThickness / 2d), webThickness, kind, null, false));
        specs.Add(new SegmentDimension(new Point3D(width / 2d - webThickness / 2d, -height / 2d + flangeThickness / 2d), new Point3D(width / 2d - webThickness / 2d, height / 2d - flangeThickness / 2d), webThickness, kind, null, false));
        specs.Add(new SegmentDimension(new Point3D(-width / 2d + webThickness / 2d, -height / 2d + flangeThickness / 2d), new Point3D(width / 2d - webThickness / 2d, -height / 2d + flangeThickness / 2d), flangeThickness, kind, null, false));
        specs.Add(new SegmentDimension(new Point3D(-width / 2d + webThickness / 2d, height / 2d - flangeThickness / 2d), new Point3D(width / 2d - webThickness / 2d, height / 2d - flangeThickness / 2d), flangeThickness, kind, null, false));

        BuildProfile(source, specs, dimensions.PrimaryChild, dimensions.FirstVertices, height / 2d, Math.PI / 2d, kind);
        BuildProfile(source, specs, dimensions.PrimaryChild, dimensions.FirstVertices, height / 2d, -Math.PI / 2d, kind);
        BuildProfile(source, specs, dimensions.SecondaryChild, dimensions.SecondVertices, width / 2d, 0d, kind);
        BuildProfile(source, specs, dimensions.SecondaryChild, dimensions.SecondVertices, width / 2d, Math.PI, kind);

        result = specs.ToArray();
        return success;
    }
}
