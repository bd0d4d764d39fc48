using System;
using System.Collections.Generic;
using Dialogs;
using CompositeCurve = devDept.Eyeshot.Entities.CompositeCurve;
using ICurve = devDept.Eyeshot.Entities.ICurve;
using Line = devDept.Eyeshot.Entities.Line;
using Region = devDept.Eyeshot.Entities.Region;
using Plane = devDept.Geometry.Plane;
using Point2D = devDept.Geometry.Point2D;

internal sealed partial class DynamicGeometryOperations
{
    /// <summary>
    /// BindingSiteCache's region list: the same webs, flanges and plate stacks that SectionShapeBuilder
    /// (made beside it on the same BindingSiteCache) gives as beam specs, here as regions, handed back as
    /// one RegionCollection of the kind read under ValueStore, as the other region-list builders
    /// (SectionProfileBuilder, ProfileBuilder) hand theirs.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;
        ICalcerHost calcer = null;
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            calcer = pair.First();
            pair.Second();
        }

        if (!host.TryGetValue2(ValueStore, out dynamic kindValue))
        {
            success = false;
        }
        OperatorKind kind = kindValue;

        // An arc-based context gives an empty set, as in the other region-list builders.
        LengthUnit unit = default(LengthUnit);
        if (host.TryGetValue2(ContextKey.ArcSegmentKey, out dynamic arcValue))
        {
            unit = ((ArcSegmentValue)arcValue).Unit;
        }
        if (unit != default(LengthUnit))
        {
            result = new BodySet[0];
            return true;
        }

        if (!host.TryGetValue2(BindingSiteCache.baseCalcerKey, out dynamic stateValue))
        {
            success = false;
        }
        SectionState state = stateValue;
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
        if (!host.TryGetValue2(BindingSiteCache.tensionModifierKey, out dynamic flagValue))
        {
            success = false;
        }
        bool hasGap = flagValue;
        if (state.Kind == SectionKind.Closed)
        {
            hasGap = false;
        }

        double halfWidth = width / 2d;
        double gap = hasGap ? width / 4d : 0d;
        double flangeWidth = 0d;
        double webThickness = 0d;
        double flangeThickness = 0d;
        if (state.Kind == SectionKind.Standard || state.Kind == SectionKind.Battened || state.Kind == SectionKind.Closed)
        {
            flangeWidth = StepTables.LookupValue(state.Kind, ComponentIndex.FlangeWidth, width);
            webThickness = StepTables.LookupValue(state.Kind, ComponentIndex.WebThickness, width);
            flangeThickness = StepTables.LookupValue(state.Kind, ComponentIndex.FlangeThickness, width);
        }

        List<Region> regions = new List<Region>();
        for (int k = 0; k < count; k++)
        {
            double position = -(count - 1d) * spacing / 2d + k * spacing;
            if (hasGap)
            {
                regions.Add(CreatePlate(position, -gap - width / 2d, position, -halfWidth, webThickness));
                regions.Add(CreatePlate(position, halfWidth, position, gap + width / 2d, webThickness));
            }
            else
            {
                regions.Add(CreatePlate(position, -width / 2d, position, width / 2d, webThickness));
            }
            regions.Add(CreatePlate(position - flangeWidth / 2d, gap + width / 2d, position + flangeWidth / 2d, gap + width / 2d, flangeThickness));
            regions.Add(CreatePlate(position - flangeWidth / 2d, -gap - width / 2d, position + flangeWidth / 2d, -gap - width / 2d, flangeThickness));
        }

        double webDepth = StepTables.LookupValue(state.Kind, ComponentIndex.WebThickness, width);
        double flangeDepth = StepTables.LookupValue(state.Kind, ComponentIndex.FlangeWidth, width);
        double startReach = webDepth / 2d + (count - 1d) * spacing / 2d;
        double endReach = flangeDepth / 2d + (count - 1d) * spacing / 2d;

        // The same six stacks, sides and reaches as SectionShapeBuilder's.
        BuildRegions(calcer, regions, Metadata.topBars, Metadata.elasticCurve, gap + width / 2d, Math.PI / 2d);
        BuildRegions(calcer, regions, Metadata.bottomBars, Metadata.tensionCurve, gap + width / 2d, -Math.PI / 2d);
        BuildRegions(calcer, regions, Metadata.haunchBars, Metadata.compressionCurve, startReach, 0d);
        BuildRegions(calcer, regions, Metadata.haunchBars, Metadata.compressionCurve, startReach, Math.PI);
        BuildRegions(calcer, regions, Metadata.compressionBars, Metadata.crackCurve, endReach, 0d);
        BuildRegions(calcer, regions, Metadata.compressionBars, Metadata.crackCurve, endReach, Math.PI);

        result = new BodySet[] { new RegionCollection(kind, regions.ToArray()) };
        return success;
    }

    /// <summary>
    /// The rectangle a plate of the given thickness covers around the axis from (x0, y0) to (x1, y1),
    /// the region of the SegmentDimension SectionShapeBuilder makes from the same axis and thickness.
    /// </summary>
    private static Region CreatePlate(double x0, double y0, double x1, double y1, double thickness)
    {
        double length = Math.Sqrt((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0));
        double nx = 0d, ny = 0d;
        if (length > 0d)
        {
            nx = -(y1 - y0) / length * thickness / 2d;
            ny = (x1 - x0) / length * thickness / 2d;
        }
        Point2D a = new Point2D(x0 - nx, y0 - ny);
        Point2D b = new Point2D(x1 - nx, y1 - ny);
        Point2D c = new Point2D(x1 + nx, y1 + ny);
        Point2D d = new Point2D(x0 + nx, y0 + ny);
        return new Region(new CompositeCurve(new List<ICurve>
        {
            new Line(Plane.XY, a, b),
            new Line(Plane.XY, b, c),
            new Line(Plane.XY, c, d),
            new Line(Plane.XY, d, a)
        }), Plane.XY);
    }
}
