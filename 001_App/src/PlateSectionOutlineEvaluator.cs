/*
 * Builds an I-shaped section outline as line segments: a vertical web on x = 0 and two horizontal
 * flanges, each tagged with a thickness. TryEvaluate reads the section state, depth, operator and
 * a gap flag from the host, and takes width and thicknesses from StepTables by section kind and
 * depth. It then writes the segments to outputGeometry. Most missing host values fall back to
 * defaults, so geometry is still produced while the method returns false.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;

[System.Serializable]
internal sealed class PlateSectionOutlineEvaluator : CalcerFunction {
    #region Methods
    /// <summary>
    /// A failed host read clears ok but evaluation goes on, so the caller gets geometry and uses
    /// the return value to tell whether every input was present.
    /// </summary>
    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object outputGeometry) {
        bool ok = true;
        List<SegmentDimension> list = new List<SegmentDimension>();
        if (!host.TryGetValue2(PlateSection.CentroidPoint, out dynamic stateValue))
            ok = false;
        SectionState state = stateValue ?? SectionState.CreateDefault();
        if (!host.TryGetValue2(PlateSection.Depth, out dynamic depthValue))
            ok = false;
        double depth = depthValue ?? 0.0;
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out dynamic operatorValue))
            ok = false;
        OperatorKind operatorKind = operatorValue;
        if (!host.TryGetValue2(PlateSection.IsVisible, out dynamic gapValue))
            ok = false;
        bool hasGap = gapValue ?? false;
        // Welded sections never get a gap, whatever the visibility value holds.
        if (state.Kind == SectionKind.Welded)
            hasGap = false;
        double halfDepth = depth / 2.0;
        double gap = 0.0;
        // The gap is a quarter of the depth, so depth 200 gives halfDepth 100 and gap 50.
        if (hasGap)
            gap = depth / 4.0;
        double width = 0.0;
        double webThickness = 0.0;
        double flangeThickness = 0.0;
        // A kind other than these three leaves width and both thicknesses at zero.
        if (state.Kind == SectionKind.Rolled) {
            width = StepTables.LookupValue(SectionKind.Rolled, ComponentIndex.Width, depth);
            webThickness = StepTables.LookupValue(SectionKind.Rolled, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.Rolled, ComponentIndex.FlangeThickness, depth);
        }
        else if (state.Kind == SectionKind.Composite) {
            width = StepTables.LookupValue(SectionKind.Composite, ComponentIndex.Width, depth);
            webThickness = StepTables.LookupValue(SectionKind.Composite, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.Composite, ComponentIndex.FlangeThickness, depth);
        }
        else if (state.Kind == SectionKind.Welded) {
            width = StepTables.LookupValue(SectionKind.Welded, ComponentIndex.Width, depth);
            webThickness = StepTables.LookupValue(SectionKind.Welded, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.Welded, ComponentIndex.FlangeThickness, depth);
        }
        double x0 = 0.0;
        // With a gap the web is split in two. For depth 200 and gap 50 the pieces run from y =
        // -150 to -100 and from 100 to 150, leaving the middle open. Without a gap, one web runs
        // from -100 to 100.
        if (hasGap) {
            list.Add(new SegmentDimension(new Point3D(x0, 0.0 - (gap + depth / 2.0)), new Point3D(x0, 0.0 - halfDepth), webThickness, operatorKind, null, false));
            list.Add(new SegmentDimension(new Point3D(x0, halfDepth), new Point3D(x0, gap + depth / 2.0), webThickness, operatorKind, null, false));
        }
        else
            list.Add(new SegmentDimension(new Point3D(x0, 0.0 - depth / 2.0), new Point3D(x0, depth / 2.0), webThickness, operatorKind, null, false));
        // Both flanges sit at y = ±(gap + depth/2) and are centred on x0, so their midpoints meet
        // the outer web ends with or without a gap.
        list.Add(new SegmentDimension(new Point3D(x0 - width / 2.0, gap + depth / 2.0), new Point3D(x0 + width / 2.0, gap + depth / 2.0), flangeThickness, operatorKind, null, false));
        list.Add(new SegmentDimension(new Point3D(x0 - width / 2.0, 0.0 - (gap + depth / 2.0)), new Point3D(x0 + width / 2.0, 0.0 - (gap + depth / 2.0)), flangeThickness, operatorKind, null, false));
        // The segments come out in this order: web pieces, then the top flange, then the bottom
        // flange.
        outputGeometry = list.ToArray();
        return ok;
    }
    #endregion

    #region Fields
    protected readonly PlateSection parameters;
    #endregion

    #region Constructors and Destructors
    internal PlateSectionOutlineEvaluator(CalcerNode owner, CalcKey key, PlateSection parameters) : base(owner, key, false, StringDecoder.GetString(994725065)) {
        this.parameters = parameters;
    }
    #endregion
}
