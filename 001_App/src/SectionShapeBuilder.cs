/*
 * Builds the plate segments of a section. It reads a section state, a plate kind and five numeric
 * values from a calculation host, lays out a row of webs and flanges centred on zero, then adds
 * stacks of extra plates above, below and on both sides. TryEvaluate does the reading and the
 * layout and hands each stack to AddPlateStack, which appends to the same list. The bar groups and
 * curves for those stacks come from the Parameters cache given at construction. All segments are
 * returned as one array, along with a flag saying whether every read succeeded.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed partial class SectionShapeBuilder : ShapeBuilderBase
{
    /// <summary>
    /// Supplies the bar groups and curve tables that TryEvaluate passes to AddPlateStack; it is
    /// assigned once, in the constructor.
    /// </summary>
    protected readonly BindingSiteCache Parameters;

    internal SectionShapeBuilder(ShapeOwner owner, CalcerKey key, BindingSiteCache parameters)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Parameters = parameters;
    }

    /// <summary>
    /// A failed read clears the returned flag but does not stop the build, so a result array is
    /// produced either way.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;
        ICalcerHost calcer = null;
        List<IBeamSpec> specs;

        // Only a ValuePair host yields a calcer for the element lookups in AddPlateStack; any
        // other host leaves it null.
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            calcer = pair.First();
            pair.Second();
        }
        specs = new List<IBeamSpec>();

        if (!host.TryGetValue2(BindingSiteCache.baseCalcerKey, out dynamic stateValue))
        {
            success = false;
        }
        SectionState state = stateValue;

        if (!host.TryGetValue2(NamedItem3.KindKey, out dynamic kindValue))
        {
            success = false;
        }
        OperatorKind plateKind = kindValue;

        // BindingSiteCache's keys, read as SegmentLayoutBuilder reads them: the profile size, the count (plain number), the centre
        // spacing (table flange width plus the gap), the gap and the one flag.
        if (!host.TryGetValue2(BindingSiteCache.depthKey, out dynamic widthValue))
        {
            success = false;
        }
        double width = widthValue;

        if (!host.TryGetValue2(BindingSiteCache.topWidthKey, out dynamic countValue))
        {
            success = false;
        }
        double count = countValue;

        if (!host.TryGetValue2(BindingSiteCache.flangeThicknessKey, out dynamic spacingValue))
        {
            success = false;
        }
        double spacing = spacingValue;

        if (!host.TryGetValue2(BindingSiteCache.stemThicknessKey, out dynamic stepValue))
        {
            success = false;
        }
        double step = stepValue;

        if (!host.TryGetValue2(BindingSiteCache.tensionModifierKey, out dynamic flagValue))
        {
            success = false;
        }
        bool hasGap = flagValue;
        // A closed section never gets the gap, whatever the flag says.
        if (state.Kind == SectionKind.Closed)
        {
            hasGap = false;
        }

        double halfWidth = widthValue / 2d;
        double gap = 0d;
        if (hasGap)
        {
            // A width of 400 with the gap gives a gap of 100, which moves the flanges from y =
            // ±200 out to ±300.
            gap = widthValue / 4d;
        }

        double flangeWidth = 0d;
        double webThickness = 0d;
        double flangeThickness = 0d;
        // Any kind other than these three leaves all three sizes at zero.
        if (state.Kind == SectionKind.Standard)
        {
            flangeWidth = StepTables.LookupValue(SectionKind.Standard, ComponentIndex.FlangeWidth, width);
            webThickness = StepTables.LookupValue(SectionKind.Standard, ComponentIndex.WebThickness, width);
            flangeThickness = StepTables.LookupValue(SectionKind.Standard, ComponentIndex.FlangeThickness, width);
        }
        else if (state.Kind == SectionKind.Battened)
        {
            flangeWidth = StepTables.LookupValue(SectionKind.Battened, ComponentIndex.FlangeWidth, width);
            webThickness = StepTables.LookupValue(SectionKind.Battened, ComponentIndex.WebThickness, width);
            flangeThickness = StepTables.LookupValue(SectionKind.Battened, ComponentIndex.FlangeThickness, width);
        }
        else if (state.Kind == SectionKind.Closed)
        {
            flangeWidth = StepTables.LookupValue(SectionKind.Closed, ComponentIndex.FlangeWidth, width);
            webThickness = StepTables.LookupValue(SectionKind.Closed, ComponentIndex.WebThickness, width);
            flangeThickness = StepTables.LookupValue(SectionKind.Closed, ComponentIndex.FlangeThickness, width);
        }

        for (int k = 0; k < count; k++)
        {
            // Positions are centred on zero: a count of 3 and a spacing of 100 give -100, 0 and
            // 100. The loop compares k with a double, so a fractional count rounds the number of
            // members up.
            double position = -(count - 1d) * spacing / 2d + k * spacingValue;
            if (hasGap)
            {
                // With the gap, the web is only the two short pieces between the half width and
                // the flange line, for example from 200 to 300 on each side when the width is 400.
                specs.Add(new SegmentDimension(new Point3D(position, -gap - width / 2d), new Point3D(position, -halfWidth), webThickness, plateKind, null, false));
                specs.Add(new SegmentDimension(new Point3D(position, halfWidth), new Point3D(position, gap + width / 2d), webThickness, plateKind, null, false));
            }
            else
            {
                specs.Add(new SegmentDimension(new Point3D(position, -width / 2d), new Point3D(position, width / 2d), webThickness, plateKind, null, false));
            }
            // The two flanges sit on the lines y = ±(gap + width/2) and span the looked-up flange
            // width, centred on the member's position.
            specs.Add(new SegmentDimension(new Point3D(position - flangeWidth / 2d, gap + width / 2d), new Point3D(position + flangeWidth / 2d, gap + width / 2d), flangeThickness, plateKind, null, false));
            specs.Add(new SegmentDimension(new Point3D(position - flangeWidth / 2d, -gap - width / 2d), new Point3D(position + flangeWidth / 2d, -gap - width / 2d), flangeThickness, plateKind, null, false));
        }

        double webDepth = StepTables.LookupValue(state.Kind, ComponentIndex.WebThickness, width);
        double flangeDepth = StepTables.LookupValue(state.Kind, ComponentIndex.FlangeWidth, width);
        // Each reach runs from zero to the outer edge of the last member: half the web thickness
        // or half the flange width beyond the last position. A count of 3, a spacing of 100 and a
        // web thickness of 10 give a startReach of 105.
        double startReach = webDepth / 2d + (count - 1d) * spacing / 2d;
        double endReach = flangeDepth / 2d + (count - 1d) * spacing / 2d;

        // The top and bottom stacks start at the flange line and grow up and down (angles ±π/2).
        // The haunch and compression stacks are each added twice so that they grow outward on both
        // sides (angles 0 and π).
        AddPlateStack(calcer, specs, Parameters.topBars, Parameters.elasticCurve, gap + widthValue / 2d, Math.PI / 2d, kindValue);
        AddPlateStack(calcer, specs, Parameters.bottomBars, Parameters.tensionCurve, gap + widthValue / 2d, -Math.PI / 2d, kindValue);
        AddPlateStack(calcer, specs, Parameters.haunchBars, Parameters.compressionCurve, startReach, 0d, kindValue);
        AddPlateStack(calcer, specs, Parameters.haunchBars, Parameters.compressionCurve, startReach, Math.PI, kindValue);
        AddPlateStack(calcer, specs, Parameters.compressionBars, Parameters.crackCurve, endReach, 0d, kindValue);
        AddPlateStack(calcer, specs, Parameters.compressionBars, Parameters.crackCurve, endReach, Math.PI, kindValue);

        result = specs.ToArray();
        return success;
    }

    /// <summary>
    /// Stacks plates outward from offset in the direction set by angle. The group's elements come
    /// first, then extraPlates, and each plate is placed against the one before it.
    /// </summary>
    private void AddPlateStack(ICalcerHost host, List<IBeamSpec> specs, ElementGroup group, ValueTuple<double, double>[] extraPlates, double offset, double angle, OperatorKind kind)
    {
        double position = 0d;
        List<ValueTuple<double, double>> plates = new List<ValueTuple<double, double>>();

        if (group != null)
        {
            foreach (ElementDescriptor element in group.Elements)
            {
                ValuePair pair = new ValuePair(host, element);
                pair.TryGet(ElementDescriptor.DepthKey, out dynamic firstValue);
                double height = firstValue;
                pair.TryGet(ElementDescriptor.Depth, out dynamic secondValue);
                double thickness = secondValue;
                plates.Add(new ValueTuple<double, double>(height, thickness));
            }
        }
        if (extraPlates != null)
        {
            foreach (ValueTuple<double, double> plate in extraPlates)
            {
                plates.Add(new ValueTuple<double, double>(plate.Item1, plate.Item2));
            }
        }

        foreach (ValueTuple<double, double> plate in plates)
        {
            double height = plate.Item1;
            double thickness = plate.Item2;
            // Each plate is built upright at x = 0, with its height centred on the axis; the third
            // point sets its thickness along x.
            SegmentDimension segment = new SegmentDimension(new Point3D(0d, -height / 2d), new Point3D(0d, height / 2d), new Point3D(thickness, -height / 2d), kind, null, false);
            // The shift is applied before the rotation, so offset and stacking are measured along
            // the rotated direction. An offset of 300 with thicknesses of 10 then 20 centres the
            // plates at 305 and 320.
            specs.Add(segment.CreateTransformed(new Translation(offset + position + thickness / 2d, 0d, 0d)).TransformBy(new Rotation(angle, Vector3D.AxisZ)));
            position += thickness;
        }
    }
}
