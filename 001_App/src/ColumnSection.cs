/*
 * Sizes and checks reinforced concrete column sections that are either circular or rectangular. A
 * section is loaded from the CSi model through GetRebarColumn_1, or built from explicit values.
 * UpdateKeys then derives CacheKey, Signature and Id from those fields. GetInteractionSurface
 * places the bars, builds scaled interaction curves through BuildInteractionCurves and caches them
 * per mode. ComputeMaxDemandRatio and EvaluateCandidates project member forces onto those curves.
 * EvaluateCandidates also enumerates bar layouts, keeps the ones that pass the rebar-ratio,
 * spacing and demand limits, and costs them by gross area, penalties and ComputeSteelQuantity.
 */
using CSiAPIv1;
using devDept.Geometry;
using devDept.Eyeshot.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;

[Serializable]
internal sealed partial class ColumnSection : FrameSectionData
{
    /// <summary>
    /// Selects the bar layout throughout: true gives one ring of circularBarCount bars and treats
    /// GetWidth as the diameter, false gives a rectangular perimeter of r3BarCount by r2BarCount
    /// bars.
    /// </summary>
    internal bool IsCircular;
    /// <summary>
    /// Material-derived factors. MajorRatioA feeds the axial factor in GetInteractionSurface, and
    /// MinorRatioA and MinorRatioB are stored on every bar. Explicit MaterialData arguments to
    /// either constructor override values found by name lookup.
    /// </summary>
    internal double MajorRatioA, MajorRatioB, MinorRatioA, MinorRatioB;
    private double cover;
    /// <summary>
    /// Rectangular counts include the corners: r3BarCount runs along the width and r2BarCount along
    /// the depth, so the perimeter holds 2 * (r3 + r2) - 4 bars.
    /// </summary>
    private int circularBarCount, r3BarCount, r2BarCount;
    private double tieSpacing;
    private int ties2Count, ties3Count;
    private bool toBeDesigned;
    private double rebarArea, cornerRebarArea;

    /// <summary>
    /// Added to cover when locating bar centres, and subtracted twice from each face in the
    /// rectangular clear-spacing check of EvaluateCandidates.
    /// </summary>
    internal double ClearSpacing;
    private double rebarDiameter, cornerRebarDiameter;
    private string longitudinalMaterial = string.Empty;
    private string confinementMaterial = string.Empty;
    /// <summary>
    /// confineType 2 is read as spiral confinement by GetInteractionSurface; the other shown code
    /// only copies pattern and confineType into the keys.
    /// </summary>
    private int pattern = 1, confineType = 1;
    private string rebarSize = string.Empty, tieSize = string.Empty, cornerRebarSize = string.Empty;
    /// <summary>
    /// Cached surfaces as (axialScale, majorScale, minorScale, quadrantOnly, curves). A null curves
    /// item means the mode has not been computed; an empty dictionary is a valid cached result for
    /// a section without bars.
    /// </summary>
    private (double, double, double, bool, Dictionary<double, List<(double axial, double majorMoment, double minorMoment)>>) designSurfaceCache, capacitySurfaceCache, alternateSurfaceCache;

    /// <summary>
    /// Loads reinforcement from the CSi model by section name. Every ref field goes in with its
    /// current value, so string fields start as empty strings rather than null.
    /// </summary>
    internal ColumnSection(EtabsData2 data, CSiAPIv1.cSapModel sapModel, string name, eFramePropType propType, double t3, double t2, double tf, double tw, double t2b, double tfb, string materialName, int color, string notes, string guid, string fileName, eFramePropType designType, bool isCircular, NamedItem3 item = null, MaterialData concreteMaterial = null, MaterialData longitudinalRebarMaterial = null, MaterialData confinementRebarMaterial = null) : base(data, name, propType, t3, t2, tf, tw, t2b, tfb, concreteMaterial != null ? concreteMaterial.GetName() : materialName, color, notes, guid, fileName, designType, item)
    {
        IsCircular = isCircular;
        // Fills every rebar field by reference in one call; a nonzero return code throws.
        int iRetVal = sapModel.PropFrame.GetRebarColumn_1(name,
                                                          ref longitudinalMaterial,
                                                          ref confinementMaterial,
                                                          ref pattern,
                                                          ref confineType,
                                                          ref cover,
                                                          ref circularBarCount,
                                                          ref r3BarCount,
                                                          ref r2BarCount,
                                                          ref rebarSize,
                                                          ref tieSize,
                                                          ref tieSpacing,
                                                          ref ties2Count,
                                                          ref ties3Count,
                                                          ref toBeDesigned,
                                                          ref cornerRebarSize,
                                                          ref rebarArea,
                                                          ref cornerRebarArea);
        if (rebarSize == null) { throw new Exception("You are trying to create a section made of rebar of material '" + rebarSize + "' which is not defined in the csi model."); }
        if (iRetVal != 0) { throw new Exception("You are trying to create a section made of rebars of material '" + rebarSize + "' but this material is not defined."); }
        // Name lookups in data.Properties. A missing key yields a null Value, which leaves the
        // ratio fields at zero unless an explicit MaterialData argument follows.
        MaterialData sectionMaterialData = data.Properties.FirstOrDefault(x => x.Key == materialName).Value;
        if (sectionMaterialData != null) { MajorRatioA = sectionMaterialData.Toughness; MajorRatioB = sectionMaterialData.Density; }
        MaterialData longitudinalRebarData = data.Properties.FirstOrDefault(x => x.Key == longitudinalMaterial).Value;
        if (longitudinalRebarData != null) { MinorRatioA = longitudinalRebarData.DampingRatio; MinorRatioB = longitudinalRebarData.Density; }
        // Equivalent round-bar diameter from area, d = sqrt(4A / pi), rounded to two places; for
        // example an area of 3.1416 gives sqrt(4.0) = 2.0. Zero area gives zero diameter.
        rebarDiameter = Math.Round(Math.Sqrt(4.0 * rebarArea / Math.PI), 2);
        cornerRebarDiameter = Math.Round(Math.Sqrt(4.0 * cornerRebarArea / Math.PI), 2);
        // With no tie size ClearSpacing defaults to 1. Otherwise it takes Item3 of the first
        // data.Stories entry whose Item1 equals the tie size, and First throws when none matches.
        if (tieSize == null || tieSize == string.Empty) { ClearSpacing = 1; }
        else { ClearSpacing = data.Stories.Where(x => x.Item1 == tieSize).First().Item3; }
        // Runs after the name lookups so that explicitly passed materials take precedence over the
        // looked-up ones.
        if (concreteMaterial != null) { MajorRatioA = concreteMaterial.Toughness; MajorRatioB = concreteMaterial.Density; }
        if (longitudinalRebarMaterial != null) { MinorRatioA = longitudinalRebarMaterial.DampingRatio; MinorRatioB = longitudinalRebarMaterial.Density; }
        if (longitudinalRebarMaterial != null) { longitudinalMaterial = longitudinalRebarMaterial.GetName(); }
        if (confinementRebarMaterial != null) { confinementMaterial = confinementRebarMaterial.GetName(); }
        // Must run last, since both keys and Id read nearly every field set above.
        UpdateKeys();
    }
    /// <summary>
    /// Builds a section from explicit values without querying the model. The property type is fixed
    /// to Rectangular even when isCircular is true. The name comes from item, or is empty without
    /// one. rebarSize, tieSize, the areas and the sizes keep their initial values.
    /// </summary>
    internal ColumnSection(string longitudinalMaterialName, string confinementMaterialName, double tieSpacingValue, int ties2CountValue, int ties3CountValue, int confineTypeValue, int patternValue, EtabsData2 data, double t3, double t2, string materialName, double rebarDiameterValue, double cornerRebarDiameterValue, double clearSpacing, int circularBarCountValue, int r2BarCountValue, int r3BarCountValue, double coverValue, bool isCircular, bool toBeDesignedValue, NamedItem3 item = null, MaterialData concreteMaterial = null, MaterialData longitudinalRebarMaterial = null, MaterialData confinementRebarMaterial = null) : base(data
                , item == null ? string.Empty : item.GetName(), eFramePropType.Rectangular, t3, t2
                , 0, 0, 0, 0, concreteMaterial != null ? concreteMaterial.GetName() : materialName, 1, string.Empty, string.Empty, string.Empty, eFramePropType.Rectangular, item)
    {
        longitudinalMaterial = longitudinalMaterialName; confinementMaterial = confinementMaterialName; IsCircular = isCircular;
        confineType = confineTypeValue; pattern = patternValue;
        tieSpacing = tieSpacingValue; ties2Count = ties2CountValue; ties3Count = ties3CountValue;
        ClearSpacing = clearSpacing;
        rebarDiameter = rebarDiameterValue; cornerRebarDiameter = cornerRebarDiameterValue; ClearSpacing = clearSpacing;
        // Only the counts matching the shape are stored; the others stay zero, and that zero
        // becomes part of CacheKey and Signature.
        if (isCircular) { circularBarCount = circularBarCountValue; }
        else { r2BarCount = r2BarCountValue; r3BarCount = r3BarCountValue; };
        cover = coverValue;
        toBeDesigned = toBeDesignedValue;

        if (concreteMaterial != null) { MajorRatioA = concreteMaterial.Toughness; MajorRatioB = concreteMaterial.Density; }
        if (longitudinalRebarMaterial != null) { MinorRatioA = longitudinalRebarMaterial.DampingRatio; MinorRatioB = longitudinalRebarMaterial.Density; }
        if (longitudinalRebarMaterial != null) { longitudinalMaterial = longitudinalRebarMaterial.GetName(); }
        if (confinementRebarMaterial != null) { confinementMaterial = confinementRebarMaterial.GetName(); }
        UpdateKeys();
    }
    /// <summary>
    /// Composes keys from geometry, bar data and material names joined by underscores. Because
    /// UpdateKeys runs only from the constructors, later Set calls leave CacheKey, Signature and Id
    /// describing the old values.
    /// </summary>
    private void UpdateKeys()
    {
        CacheKey = IsCircular.ToString() + "_" + GetWidth().ToString() + "_" + GetDepth().ToString() + "_" + rebarDiameter.ToString() + "_" + cornerRebarDiameter.ToString() + "_" + ClearSpacing.ToString() + "_" + circularBarCount.ToString()
            + "_" + r2BarCount.ToString() + "_" + r3BarCount.ToString()
            + "_" + cover.ToString() + "_" + toBeDesigned.ToString()
            + "_" + GetMaterialName().ToString()
            + "_" + longitudinalMaterial.ToString() + "_" + confinementMaterial.ToString()
            + pattern.ToString() + confineType.ToString();
        // Signature is CacheKey without cover, so sections that differ only in cover share a
        // Signature. EvaluateCandidates relies on this to fall back to an existing section when
        // matching by signature.
        Signature = IsCircular.ToString() + "_" + GetWidth().ToString() + "_" + GetDepth().ToString() + "_" + rebarDiameter.ToString() + "_" + cornerRebarDiameter.ToString() + "_" + ClearSpacing.ToString() + "_" + circularBarCount.ToString()
            + "_" + r2BarCount.ToString() + "_" + r3BarCount.ToString()
            + "_" + toBeDesigned.ToString() + "_" + GetMaterialName().ToString()
            + "_" + longitudinalMaterial.ToString() + "_" + confinementMaterial.ToString()
            + pattern.ToString() + confineType.ToString();
        // Id is derived from CacheKey only, so it changes with cover while Signature does not.
        Id = CacheKey.GetHashCode();
    }
    public string GetLongitudinalMaterial() { return longitudinalMaterial; }
    public void SetLongitudinalMaterial(string value) { longitudinalMaterial = value; }
    public string GetConfinementMaterial() { return confinementMaterial; }
    public void SetConfinementMaterial(string value) { confinementMaterial = value; }
    public int GetPattern() { return pattern; } public void SetPattern(int value) { pattern = value; }
    public int GetConfineType() { return confineType; } public void SetConfineType(int value) { confineType = value; }
    public double GetCover() { return cover; }
    public void SetCover(double value) { cover = value; }
    public int GetCircularBarCount() { return circularBarCount; }
    public void SetCircularBarCount(int value) { circularBarCount = value; }
    public int GetR3BarCount() { return r3BarCount; }
    public void SetR3BarCount(int value) { r3BarCount = value; }
    public int GetR2BarCount() { return r2BarCount; }
    public void SetR2BarCount(int value) { r2BarCount = value; }
    public string GetRebarSize() { return rebarSize; }
    public void SetRebarSize(string value) { rebarSize = value; }
    public string GetTieSize() { return tieSize; }
    public void SetTieSize(string value) { tieSize = value; }
    public double GetTieSpacing() { return tieSpacing; } public void SetTieSpacing(double value) { tieSpacing = value; }
    public int GetTies2Count() { return ties2Count; }
    public void SetTies2Count(int value) { ties2Count = value; }
    public int GetTies3Count() { return ties3Count; }
    public void SetTies3Count(int value) { ties3Count = value; }
    public bool GetToBeDesigned() { return toBeDesigned; }
    public void SetToBeDesigned(bool value) { toBeDesigned = value; }
    public string GetCornerRebarSize() { return cornerRebarSize; }
    public void SetCornerRebarSize(string value) { cornerRebarSize = value; }
    public double GetRebarArea() { return rebarArea; }
    public void SetRebarArea(double value) { rebarArea = value; }
    public double GetCornerRebarArea() { return cornerRebarArea; }
    public void SetCornerRebarArea(double value) { cornerRebarArea = value; }
    public double GetRebarDiameter() { return rebarDiameter; }
    public void SetRebarDiameter(double value) { rebarDiameter = value; }
    public double GetCornerRebarDiameter() { return cornerRebarDiameter; }
    public void SetCornerRebarDiameter(double value) { cornerRebarDiameter = value; }

    /// <summary>
    /// Returns (axialScale, majorScale, minorScale, quadrantOnly, curves) keyed by rotation angle.
    /// tertiary selects the alternate cache, otherwise secondary selects the capacity cache,
    /// otherwise the design cache. Once a cache is filled, quadrantOnly, normalize and biaxial of
    /// later calls no longer affect the result for that mode.
    /// </summary>
    internal (double, double, double, bool, Dictionary<double, List<(double, double, double)>>) GetInteractionSurface(bool quadrantOnly, bool normalize, bool biaxial, bool secondary, bool tertiary)
    {
        // Return cached
        if (tertiary) { if (alternateSurfaceCache.Item5 != null) { return alternateSurfaceCache; } }
        else if (secondary) { if (capacitySurfaceCache.Item5 != null) { return capacitySurfaceCache; } }
        else { if (designSurfaceCache.Item5 != null) { return designSurfaceCache; } }
        int layer, column;
        double countX, countY;
        List<(double x, double y, double area, double factorA, double factorB)> bars = new List<(double x, double y, double area, double factorA, double factorB)>();
        double axialScale = 1, majorScale = 1, minorScale = 1;
        double maxAxial, maxMajor, maxMinor;
        Dictionary<double, List<(double, double, double)>> curves = new Dictionary<double, List<(double, double, double)>>();
        // unitsFactor is gravity / 10000 = 0.0980665, and it scales the material ratios below.
        double gravity = 980.665, unitsFactor = gravity / 10000.0;
        double maxLayers = 34; // Maximum number of layers.
        double angleStep = 5; // Rotation step for interacion diagram.

        // Each bar carries the scaled minor factors as its fourth and fifth items, so
        // BuildInteractionCurves receives material data per bar.
        double axialFactor = unitsFactor * MajorRatioA, minorFactorA = unitsFactor * MinorRatioA, minorFactorB = unitsFactor * MinorRatioB;
        bool isSpiral = confineType == 2;
        List<Region> regions = new List<Region>
        {
            Region.CreateRectangle(GetWidth(), GetDepth(), true)
        };

        // Bars sit evenly on a circle whose radius is half the width minus cover, ClearSpacing and
        // half a bar. For example width 60, cover 4, ClearSpacing 1 and diameter 2 give edge 6 and
        // radius 24, and 8 bars give 45-degree steps. A count of zero adds no bars.
        if (IsCircular)
        {
            double barCount = circularBarCount;
            double edgeDistance = cover + ClearSpacing + rebarDiameter / 2.0;

            double angleIncrement = Math.PI * 2.0 / barCount;
            double radius = GetWidth() / 2 - edgeDistance;
            double diameter = rebarDiameter;
            for (layer = 0; layer < barCount; layer++)
            {
                double x = radius * Math.Cos(layer * angleIncrement);
                double y = radius * Math.Sin(layer * angleIncrement);
                bars.Add((x, y, Math.PI * diameter * diameter / 4.0, minorFactorA, minorFactorB));
            }
        }
        else
        {
            // Lays bars on the perimeter only: corners use cornerRebarDiameter and cornerEdge, and
            // side bars use rebarDiameter and barEdge. Interior grid positions are skipped, giving
            // 2 * (r3 + r2) - 4 bars.
            Point2D barPosition = new Point2D(0, 0); //Rebar in Corefr coordinates.
            countX = r3BarCount; countY = r2BarCount;
            double cornerEdge = cover + ClearSpacing + cornerRebarDiameter / 2; //distance from concrete edges to rebar centers.
            double barEdge = cover + ClearSpacing + rebarDiameter / 2; //distance from concrete edges to rebar centers.
            // Corner-to-corner pitch, which assumes at least two bars per direction. For example
            // width 50, cornerEdge 6 and countX 5 give (50 - 12) / 4 = 9.5.
            double spacingX = (GetWidth() - 2 * cornerEdge) / (countX - 1);
            double layerShiftY = 0.0;
            // layerShiftY and columnShiftX are zero, so the shift terms in the positions below add
            // nothing.
            double columnShiftX = 0.0;
            double spacingY = (GetDepth() - 2 * cornerEdge) / (countY - 1);
            for (layer = 0; layer < countX; layer++)
            {
                for (column = 0; column < countY; column++)
                {
                    double diameter = 0;
                    // Corner positions are handled first, and continue keeps them from also
                    // matching the edge branches below.
                    if (layer == 0 || layer == countX - 1) //first and last layer
                    {
                        if (column == 0 || column == countY - 1) // Rebar in cover corners.
                        {
                            barPosition = new Point2D(-GetWidth() / 2 + cornerEdge + layer * spacingX + column * columnShiftX,
                                                      -GetDepth() / 2 + cornerEdge + layer * layerShiftY + column * spacingY);
                            diameter = cornerRebarDiameter;
                            bars.Add((barPosition.X, barPosition.Y, Math.PI * diameter * diameter / 4, minorFactorA, minorFactorB));
                            continue;
                        }
                    }
                    // Side bars on the left and right faces are inset by barEdge in x but spaced
                    // along y with the corner pitch, so they stay aligned with the corner rows.
                    if (layer == 0) // Left edge rebar.
                    {
                        barPosition = new Point2D(-GetWidth() / 2 + barEdge, -GetDepth() / 2 + cornerEdge + column * spacingY);
                        diameter = rebarDiameter;
                        bars.Add((barPosition.X, barPosition.Y, Math.PI * diameter * diameter / 4, minorFactorA, minorFactorB));
                    }
                    else if (layer == countX - 1) // Right edge rebar.
                    {
                        barPosition = new Point2D(GetWidth() / 2 - barEdge, -GetDepth() / 2 + cornerEdge + column * spacingY);
                        diameter = rebarDiameter;
                        bars.Add((barPosition.X, barPosition.Y, Math.PI * diameter * diameter / 4, minorFactorA, minorFactorB));
                    }
                    else if (column == 0) // Down edge rebar.
                    {
                        // Bottom and top side bars come from interior layers only, because layers
                        // 0 and countX - 1 were taken by the branches above.
                        barPosition = new Point2D(-GetWidth() / 2 + cornerEdge + layer * spacingX,
                                                  -GetDepth() / 2 + barEdge + layer * layerShiftY);
                        diameter = rebarDiameter;
                        bars.Add((barPosition.X, barPosition.Y, Math.PI * diameter * diameter / 4, minorFactorA, minorFactorB));
                    }
                    else if (column == countY - 1) // Up edge rebar.
                    {
                        barPosition = new Point2D(-GetWidth() / 2 + cornerEdge + layer * spacingX,
                                                  GetDepth() / 2 - barEdge + layer * layerShiftY);
                        diameter = rebarDiameter;
                        bars.Add((barPosition.X, barPosition.Y, Math.PI * diameter * diameter / 4, minorFactorA, minorFactorB));
                    }
                }
            }
        }

        // With no bars, unit scales and empty curves are cached, so later calls return the same
        // empty result without rebuilding.
        if (bars.Count() == 0) // No rebar.
        {
            if (tertiary) { alternateSurfaceCache = (axialScale, majorScale, minorScale, quadrantOnly, curves); return alternateSurfaceCache; }
            if (secondary) { capacitySurfaceCache = (axialScale, majorScale, minorScale, quadrantOnly, curves); return capacitySurfaceCache; }
            designSurfaceCache = (axialScale, majorScale, minorScale, quadrantOnly, curves); return designSurfaceCache;
        }
        // 90.01 keeps the 90-degree curve in quadrant mode, giving 19 angles from 0 to 90. Full
        // mode gives 72 angles from 0 to 355.
        double maxAngle = quadrantOnly ? 90.01 : 360;
        List<double> angles = new List<double>();
        for (double angle = 0; angle < maxAngle; angle += angleStep) { angles.Add(angle); }

        // Curve generation receives the bars, the rectangle region, the axial factor, spiral flag
        // and layer count, plus all mode flags. Each entry maps an angle to points of (axial,
        // major moment, minor moment).
        ConcurrentDictionary<double, List<(double, double, double)>> surface = BuildInteractionCurves(IsCircular, angles, bars, regions, axialFactor, isSpiral, maxLayers, gravity, biaxial, secondary, GetWidth(), GetDepth(), tertiary);
        maxAxial = surface.SelectMany(x => x.Value).Max(x => Math.Abs(x.Item1));
        maxMajor = surface.SelectMany(x => x.Value).Max(x => Math.Abs(x.Item2));
        maxMinor = surface.SelectMany(x => x.Value).Max(x => Math.Abs(x.Item3));

        // Scaling makes the two moment axes peak at the same value and, when normalize is set,
        // makes the axial peak match too. For example maxMajor 200, maxMinor 100 and maxAxial 1000
        // give minorScale 2 and axialScale 0.2.
        axialScale = normalize ? Math.Max(maxMajor, maxMinor) / maxAxial : 1;
        if (maxMajor > maxMinor) { minorScale = maxMajor / maxMinor; }
        else { majorScale = maxMinor / maxMajor; }
        // The scaled copy goes into curves; force points in ComputeMaxDemandRatio and
        // EvaluateCandidates are multiplied by the same scales so that they land in this space.
        foreach (var entry in surface)
        {
            curves[entry.Key] = new List<(double, double, double)>(entry.Value.Select(args => (args.Item1 * axialScale,
                                                                                                args.Item2 * majorScale,
                                                                                                args.Item3 * minorScale)));
        }
        // Stores into the cache chosen by the same precedence as the lookup at the top, tertiary
        // before secondary.
        if (tertiary) { alternateSurfaceCache = (axialScale, majorScale, minorScale, quadrantOnly, curves); return alternateSurfaceCache; }
        if (secondary) { capacitySurfaceCache = (axialScale, majorScale, minorScale, quadrantOnly, curves); return capacitySurfaceCache; }
        designSurfaceCache = (axialScale, majorScale, minorScale, quadrantOnly, curves); return designSurfaceCache;
    }
    public override string ToString() { return GetDisplayName(); }
    /// <summary>
    /// Returns the largest demand ratio over the selected forces, checked against the
    /// quadrant-only, normalized design surface. Tuple items used are Item2 for matching, Item3 as
    /// offset, Item4 as axial, and Item8 and Item9 as major and minor moments. It returns 0 when
    /// the selected array is empty.
    /// </summary>
    internal double ComputeMaxDemandRatio((string, string, double, double, double, double, double, double, double)[] forces, (string, string, double, double, double, double, double, double, double)[] envelopeForces, EtabsData2 data, string storyName, bool useEnvelope)
    {
        double maxRatio = 0;
        // Extreme offsets of the envelope; for each force, the envelope rows at these two offsets
        // with the same Item2 are looked up.
        double maxOffset = envelopeForces.Max(f => f.Item3);
        double minOffset = envelopeForces.Min(f => f.Item3);
        var surface = GetInteractionSurface(true, true, true, false, false);
        Dictionary<double, List<(double, double, double)>> curves = surface.Item5;
        double axialScale = surface.Item1, majorScale = surface.Item2, minorScale = surface.Item3;
        // useEnvelope checks the envelope rows themselves instead of forces, but both paths still
        // look up envelopeForces.
        var selected = useEnvelope ? envelopeForces : forces;
        for (int index = 0; index < selected.Length; index++)
        {
            var force = selected[index];
            // First throws unless the envelope holds a row with the force's Item2 at both extreme
            // offsets.
            var atMaxOffset = envelopeForces.Where(f => f.Item2 == force.Item2 && f.Item3 == maxOffset).First();
            var atMinOffset = envelopeForces.Where(f => f.Item2 == force.Item2 && f.Item3 == minOffset).First();
            double largerMinor = Math.Abs(atMaxOffset.Item9) > Math.Abs(atMinOffset.Item9) ? atMaxOffset.Item9 : atMinOffset.Item9;
            double smallerMinor = Math.Abs(atMaxOffset.Item9) > Math.Abs(atMinOffset.Item9) ? atMinOffset.Item9 : atMaxOffset.Item9;
            double largerMajor = Math.Abs(atMaxOffset.Item8) > Math.Abs(atMinOffset.Item8) ? atMaxOffset.Item8 : atMinOffset.Item8;
            double smallerMajor = Math.Abs(atMaxOffset.Item8) > Math.Abs(atMinOffset.Item8) ? atMinOffset.Item8 : atMaxOffset.Item8;
            double minorFactor = 0.6 - 0.4 * smallerMinor / largerMinor;
            double majorFactor = 0.6 - 0.4 * smallerMajor / largerMajor;
            minorFactor = 1;
            majorFactor = 1;
            // Magnifier is max(factor / (1 + P / (0.75 * D)), 1). With a factor of 1 it exceeds 1
            // only when P / D lies between -0.75 and 0; for example P = -30 and D = 100 give 1 /
            // 0.6 = 1.667.
            double minorMagnifier = 1, majorMagnifier = 1;
            if (data.MinDisplacements != null)
            {
                if (data.MinDisplacements.TryGetValue(storyName, out double minDisplacement))
                {
                    minorMagnifier = Math.Max(minorFactor / (1 + force.Item4 / (0.75 * minDisplacement)), 1);
                }
                if (data.MaxDisplacements.TryGetValue(storyName, out double maxDisplacement))
                {
                    majorMagnifier = Math.Max(majorFactor / (1 + force.Item4 / (0.75 * maxDisplacement)), 1);
                }
            }
            // Axial force is sign-flipped and moments scaled by the surface's own scales, so the
            // point is compared in the same space as the scaled curves.
            double axial = -axialScale * force.Item4;
            double majorMoment = majorScale * force.Item8;
            double minorMoment = minorScale * force.Item9;
            // Minimum moments grow linearly with axial force and section size. Each one is applied
            // when its magnitude exceeds the scaled moment and keeps the sign of the actual
            // moment; Math.Sign of a zero moment is 0, so a zero moment stays zero.
            double minMajorMoment = (1.524 + 0.03 * GetWidth()) * force.Item4;
            double minMinorMoment = (1.524 + 0.03 * GetDepth()) * force.Item4;
            bool minimumApplied = false;
            if (Math.Abs(minMajorMoment) > Math.Abs(majorMoment))
            {
                minimumApplied = true;
                double ratio = FrameSectionData.ComputeDemandRatio(0, surface.Item4, axial, Math.Sign(majorMoment) * Math.Abs(majorMagnifier * minMajorMoment), minorMoment, curves);
                if (ratio > maxRatio) { maxRatio = ratio; }
            }
            if (Math.Abs(minMinorMoment) > Math.Abs(minorMoment))
            {
                minimumApplied = true;
                double ratio = FrameSectionData.ComputeDemandRatio(0, surface.Item4, axial, majorMoment, Math.Sign(minorMoment) * Math.Abs(minorMagnifier * minMinorMoment), curves);
                if (ratio > maxRatio) { maxRatio = ratio; }
            }
            // The unmodified point is checked only when neither minimum moment applied.
            if (!minimumApplied)
            {
                double ratio = FrameSectionData.ComputeDemandRatio(0, surface.Item4, axial, majorMagnifier * majorMoment, minorMagnifier * minorMoment, curves);
                if (ratio > maxRatio) { maxRatio = ratio; }
            }
        }
        return maxRatio;
    }
    /// <summary>
    /// Returns candidate sections mapped to cost. Only stories listed in storiesToDesign are
    /// redesigned; any other story returns the current section at cost 0. Candidates come from
    /// every admissible combination of side diameter, corner diameter and bar count. They are
    /// rejected for rebar ratio, bar spacing or any demand ratio above maxDemandRatio, and priced
    /// by penalties, gross area and steel quantity.
    /// </summary>
    internal Dictionary<ColumnSection, double> EvaluateCandidates(string[] storiesToDesign, ConcurrentBag<ColumnSection> sharedSections, bool allowDifferentCornerBars, (string, string, double, double, double, double, double, double, double)[] forces, double maxAggregateSize, double minClearSpacing, double maxClearSpacing, double minRebarRatio, double maxRebarRatio, double maxDemandRatio, double[] barDiameters, double[] cornerBarDiameters, int[] barCounts, (string, string, double, double, double, double, double, double, double)[] envelopeForces, EtabsData2 data, string storyName, double targetDemandRatio, double economicRebarRatio, double coverOverride, List<(double, double)> barWeightFactors, bool matchBySignature, bool squareLayoutOnly, CacheOptions options)
    {
        Dictionary<ColumnSection, double> costs = new Dictionary<ColumnSection, double>();
        // The current section is kept as is, or replaced by a copy with the positive coverOverride
        // when that differs from the present cover.
        if (!storiesToDesign.Contains(storyName))
        {
            ColumnSection current = this;
            if (coverOverride > 0 && cover != coverOverride)
            {
                current = IsCircular
                    ? new ColumnSection(this, GetDepth(), GetWidth(), GetMaterialName(), GetRebarDiameter(), GetCornerRebarDiameter(), ClearSpacing, circularBarCount, 0, 0, coverOverride == 0 ? cover : coverOverride, false)
                    : new ColumnSection(this, GetDepth(), GetWidth(), GetMaterialName(), GetRebarDiameter(), GetCornerRebarDiameter(), ClearSpacing, 0, r2BarCount, r3BarCount, coverOverride == 0 ? cover : coverOverride, false);
            }
            costs[current] = 0;
            return costs;
        }
        // Penalty slopes: 600 per unit of rebar ratio above economicRebarRatio and 100 per unit of
        // demand ratio above targetDemandRatio.
        double ratioPenalty = 600;
        double demandPenalty = 100;
        double maxOffset = envelopeForces.Max(f => f.Item3);
        double minOffset = envelopeForces.Min(f => f.Item3);
        foreach (double diameter in barDiameters)
        {
            // Corners may be no smaller than side bars. Without allowDifferentCornerBars they must
            // equal the side diameter, and circular sections always use one diameter.
            foreach (double cornerDiameter in allowDifferentCornerBars ? cornerBarDiameters : barDiameters)
            {
                if (cornerDiameter < diameter) { continue; }
                if (!allowDifferentCornerBars && cornerDiameter != diameter) { continue; }
                if (IsCircular && cornerDiameter != diameter) { continue; }
                foreach (int count in barCounts)
                {
                    double barCount = count;
                    // The name prefix and separators come from StringDecoder, followed by the
                    // width, and by the depth only for non-square rectangles.
                    string name = IsCircular ? StringDecoder.GetString2(994823869) : StringDecoder.GetString2(994833601);
                    double width = GetWidth();
                    double depth = GetDepth();
                    name += width.ToString();
                    if (!IsCircular && width != depth)
                    {
                        name += StringDecoder.GetString2(994823860);
                        name += depth.ToString();
                    }
                    // Pitch spreads barCount over the perimeter less 8 covers, then sets bars per
                    // face. For width = depth = 50, cover 4 and 12 bars: pitch = (200 - 32) / 12 =
                    // 14, width bars = round(42 / 14) + 1 = 4, depth bars = round(8 / 2) = 4,
                    // total 12.
                    double pitch = (depth * 2 + width * 2 - 8 * cover) / barCount;
                    double barsAlongWidth = Math.Round((width - 2 * cover) / pitch) + 1;
                    // Math.Round rounds halves to even by default, so a count that splits as 3.5
                    // becomes 4 and 2.5 becomes 2. The derived total can then differ from
                    // barCount.
                    double barsAlongDepth = Math.Round((barCount + 4 - 2 * barsAlongWidth) / 2);
                    // squareLayoutOnly drops square sections whose faces would carry unequal bar
                    // counts.
                    if (squareLayoutOnly && width == depth && barsAlongDepth != barsAlongWidth) { continue; }

                    double totalBars = IsCircular ? barCount : barsAlongWidth * 2 + barsAlongDepth * 2 - 4;
                    // Rectangular steel counts totalBars - 4 side bars plus 4 corners. Diameter 2
                    // with 12 bars gives pi * 48 / 4 = 37.7, a ratio of 0.0151 on 50 x 50.
                    double steelArea = IsCircular ? barCount * Math.PI * diameter * diameter / 4 : Math.PI * (diameter * diameter * (totalBars - 4) + cornerDiameter * cornerDiameter * 4) / 4;
                    double rebarRatio = IsCircular ? steelArea / (Math.PI * GetWidth() * GetWidth() / 4) : steelArea / (width * depth);
                    if (rebarRatio > maxRebarRatio || rebarRatio < minRebarRatio) { continue; }

                    double ratioFactor = 1;
                    // For example economic ratio 0.01 and actual 0.0151 give 1 + 600 * 0.0051 =
                    // 4.06.
                    if (rebarRatio > economicRebarRatio) { ratioFactor = Math.Max(ratioFactor, 1 + ratioPenalty * (rebarRatio - economicRebarRatio)); }
                    double minSpacing = 0, maxSpacing = 0;
                    if (IsCircular)
                    {
                        // Circular spacing is centre-to-centre along the circumference at the
                        // cover line, so minimum and maximum are the same value.
                        double perimeter = Math.PI * (width - cover * 2);
                        minSpacing = perimeter / totalBars;
                        maxSpacing = perimeter / totalBars;
                    }
                    else
                    {
                        // Clear gap between bars on each face. For example depth 50, cover 4,
                        // ClearSpacing 1 and 4 bars of diameter 2 give (50 - 8 - 2 - 8) / 3 =
                        // 10.67.
                        double spacingAlongDepth = (depth - 2 * cover - 2 * ClearSpacing - barsAlongDepth * diameter) / (barsAlongDepth - 1);
                        double spacingAlongWidth = (width - 2 * cover - 2 * ClearSpacing - barsAlongWidth * diameter) / (barsAlongWidth - 1);
                        minSpacing = Math.Min(spacingAlongDepth, spacingAlongWidth);
                        maxSpacing = Math.Max(spacingAlongDepth, spacingAlongWidth);
                    }
                    // The lower limit is the largest of minClearSpacing, 4, 1.5 bar diameters and
                    // 1.33 aggregate sizes. Both limits allow a 3% tolerance.
                    if (minSpacing < 0.97 * Math.Max(minClearSpacing, Math.Max(4, Math.Max(1.5 * diameter, 1.33 * maxAggregateSize))) || maxSpacing > 1.03 * maxClearSpacing) { continue; }

                    // Appends the bar count and ten times the diameter, with a StringDecoder
                    // substring stripped. Mixed layouts also append 4 corner bars with their own
                    // diameter.
                    name += StringDecoder.GetString2(994836406);
                    if (IsCircular || diameter == cornerDiameter)
                    {
                        name += totalBars.ToString();
                        name += StringDecoder.GetString2(994831620);
                        name += (diameter * 10).ToString().Replace(StringDecoder.GetString2(994834334), string.Empty);
                    }
                    else
                    {
                        name += (totalBars - 4).ToString();
                        name += StringDecoder.GetString2(994831620);
                        name += (diameter * 10).ToString().Replace(StringDecoder.GetString2(994834334), string.Empty);
                        name += StringDecoder.GetString2(994831836);
                        name += 4.ToString();
                        name += StringDecoder.GetString2(994831620);
                        name += (cornerDiameter * 10).ToString().Replace(StringDecoder.GetString2(994834334), string.Empty);
                    }
                    // Rectangular candidates pass barsAlongDepth as r2 and barsAlongWidth as r3,
                    // matching how GetInteractionSurface reads those counts. A non-positive
                    // coverOverride keeps the current cover.
                    ColumnSection candidate = IsCircular
                        ? new ColumnSection(this, GetDepth(), GetWidth(), GetMaterialName(), diameter, cornerDiameter, ClearSpacing, (int)barCount, 0, 0, coverOverride <= 0 ? cover : coverOverride, false)
                        : new ColumnSection(this, GetDepth(), GetWidth(), GetMaterialName(), diameter, cornerDiameter, ClearSpacing, 0, (int)barsAlongDepth, (int)barsAlongWidth, coverOverride <= 0 ? cover : coverOverride, false);
                    candidate.SetName(name);
                    // Reuses an equal shared section when there is one. Otherwise, with
                    // matchBySignature, the candidate is replaced by a shared section with the
                    // same Signature (same layout, any cover), or skipped entirely if none exists.
                    if (matchBySignature)
                    {
                        ColumnSection existing = sharedSections.FirstOrDefault(c => c.Equals(candidate));
                        if (existing != null) { candidate = existing; }
                        else
                        {
                            ColumnSection sameSignature = sharedSections.FirstOrDefault(c => c.Signature == candidate.Signature);
                            if (sameSignature == null) { continue; }
                            candidate = sameSignature;
                        }
                    }
                    else
                    {
                        // Without signature matching, new candidates join the shared bag so that
                        // later calls reuse the same object and its cached surfaces.
                        ColumnSection existing = sharedSections.FirstOrDefault(c => c.Equals(candidate));
                        if (existing != null) { candidate = existing; }
                        else { sharedSections.Add(candidate); }
                    }

                    // Same surface mode as ComputeMaxDemandRatio, so a candidate's cached design
                    // surface serves both.
                    var surface = candidate.GetInteractionSurface(true, true, true, false, false);
                    Dictionary<double, List<(double, double, double)>> curves = surface.Item5;
                    double axialScale = surface.Item1, majorScale = surface.Item2, minorScale = surface.Item3;
                    double demandFactor = 1;
                    bool exceeded = false;
                    // Mirrors ComputeMaxDemandRatio per force, but stops at the first ratio above
                    // maxDemandRatio and raises demandFactor for ratios above the target.
                    for (int index = 0; index < forces.Length; index++)
                    {
                        var force = forces[index];
                        var atMaxOffset = envelopeForces.Where(f => f.Item2 == force.Item2 && f.Item3 == maxOffset).First();
                        var atMinOffset = envelopeForces.Where(f => f.Item2 == force.Item2 && f.Item3 == minOffset).First();
                        double largerMinor = Math.Abs(atMaxOffset.Item9) > Math.Abs(atMinOffset.Item9) ? atMaxOffset.Item9 : atMinOffset.Item9;
                        double smallerMinor = Math.Abs(atMaxOffset.Item9) > Math.Abs(atMinOffset.Item9) ? atMinOffset.Item9 : atMaxOffset.Item9;
                        double largerMajor = Math.Abs(atMaxOffset.Item8) > Math.Abs(atMinOffset.Item8) ? atMaxOffset.Item8 : atMinOffset.Item8;
                        double smallerMajor = Math.Abs(atMaxOffset.Item8) > Math.Abs(atMinOffset.Item8) ? atMinOffset.Item8 : atMaxOffset.Item8;
                        double minorFactor = 0.6 - 0.4 * smallerMinor / largerMinor;
                        double majorFactor = 0.6 - 0.4 * smallerMajor / largerMajor;
                        minorFactor = 1;
                        majorFactor = 1;
                        double minorMagnifier = 1, majorMagnifier = 1;
                        // MinDisplacements is dereferenced here without the null guard used in
                        // ComputeMaxDemandRatio.
                        if (data.MinDisplacements.TryGetValue(storyName, out double minDisplacement))
                        {
                            minorMagnifier = Math.Max(minorFactor / (1 + force.Item4 / (0.75 * minDisplacement)), 1);
                        }
                        if (data.MaxDisplacements.TryGetValue(storyName, out double maxDisplacement))
                        {
                            majorMagnifier = Math.Max(majorFactor / (1 + force.Item4 / (0.75 * maxDisplacement)), 1);
                        }
                        double axial = -axialScale * force.Item4;
                        double majorMoment = majorScale * force.Item8;
                        double minorMoment = minorScale * force.Item9;
                        double minMajorMoment = (1.524 + 0.03 * candidate.GetWidth()) * force.Item4;
                        double minMinorMoment = (1.524 + 0.03 * candidate.GetDepth()) * force.Item4;
                        bool minimumApplied = false;
                        if (Math.Abs(minMajorMoment) > Math.Abs(majorMoment))
                        {
                            minimumApplied = true;
                            double ratio = FrameSectionData.ComputeDemandRatio(0, surface.Item4, axial, Math.Sign(majorMoment) * Math.Abs(majorMagnifier * minMajorMoment), minorMoment, curves);
                            if (ratio > maxDemandRatio) { exceeded = true; break; }
                            // For example target 0.9 and ratio 0.95 give 1 + 100 * 0.05 = 6; the
                            // largest such factor over all forces is kept.
                            if (ratio > targetDemandRatio) { demandFactor = Math.Max(demandFactor, 1 + demandPenalty * (ratio - targetDemandRatio)); }
                        }
                        if (Math.Abs(minMinorMoment) > Math.Abs(minorMoment))
                        {
                            minimumApplied = true;
                            double ratio = FrameSectionData.ComputeDemandRatio(0, surface.Item4, axial, majorMoment, Math.Sign(minorMoment) * Math.Abs(minorMagnifier * minMinorMoment), curves);
                            if (ratio > maxDemandRatio) { exceeded = true; break; }
                            if (ratio > targetDemandRatio) { demandFactor = Math.Max(demandFactor, 1 + demandPenalty * (ratio - targetDemandRatio)); }
                        }
                        if (!minimumApplied)
                        {
                            double ratio = FrameSectionData.ComputeDemandRatio(0, surface.Item4, axial, majorMagnifier * majorMoment, minorMagnifier * minorMoment, curves);
                            if (ratio > maxDemandRatio) { exceeded = true; break; }
                            if (ratio > targetDemandRatio) { demandFactor = Math.Max(demandFactor, 1 + demandPenalty * (ratio - targetDemandRatio)); }
                        }
                    }
                    if (exceeded) { continue; }

                    // For example factors 4.06 and 1 on a 2500 gross area give 5.06 * 25 = 126.5,
                    // plus the steel quantity.
                    double cost = (ratioFactor + demandFactor) * candidate.GetGrossArea() * 0.01 + candidate.ComputeSteelQuantity(barWeightFactors, options.TieLayout);
                    // A shared candidate reached through several diameter combinations keeps its
                    // highest cost.
                    if (costs.TryGetValue(candidate, out double previousCost)) { costs[candidate] = Math.Max(previousCost, cost); }
                    else { costs[candidate] = cost; }
                }
            }
        }
        return costs;
    }
    /// <summary>
    /// Circular sections use the width as the diameter.
    /// </summary>
    internal double GetGrossArea()
    {
        if (IsCircular) { return Math.PI * GetWidth() * GetWidth() / 4; }
        return GetWidth() * GetDepth();
    }
    /// <summary>
    /// Circular sections count only longitudinal bars. Rectangular sections add a tie term, then
    /// side and corner bars, each weighted by GetWeightFactor.
    /// </summary>
    internal double ComputeSteelQuantity(List<(double, double)> barWeightFactors, LayoutKind layout)
    {
        double quantity = 0;
        if (IsCircular)
        {
            quantity += circularBarCount * Math.PI * rebarDiameter * rebarDiameter / 4 * GetWeightFactor(rebarDiameter, barWeightFactors);
        }
        else
        {
            double tieLength = 0;
            // Alternating counts roughly every other bar per face plus one; for r2 = r3 = 4 on a
            // 50 x 50 section that is 3 * 50 + 3 * 50 = 300. EveryBar uses all bars, and any other
            // layout gives no tie length.
            if (layout == LayoutKind.Alternating)
            {
                tieLength = (Math.Ceiling(r2BarCount / 2.0) + 1) * GetWidth() + (Math.Ceiling(r3BarCount / 2.0) + 1) * GetDepth();
            }
            else if (layout == LayoutKind.EveryBar)
            {
                tieLength = r2BarCount * GetWidth() + r3BarCount * GetDepth();
            }
            // Tie spacings are capped by bar size, a fixed limit and the section size, then
            // averaged. For diameter 2 on 50 x 50: min(32, 48, 50) = 32, min(12, 10, 12.5) = 10,
            // average 21.
            double spacing = Math.Min(Math.Min(16 * rebarDiameter, 48), Math.Min(GetWidth(), GetDepth()));
            double confinedSpacing = Math.Min(Math.Min(6 * rebarDiameter, 10), 0.25 * Math.Min(GetWidth(), GetDepth()));
            double averageSpacing = (spacing + confinedSpacing) / 2;
            // Tie length times pi / 4 over the average spacing; 300 * 0.785 / 21 gives about 11.2.
            quantity += tieLength * (Math.PI / 4) / averageSpacing;
            // r2 and r3 count the corner bars, as GetInteractionSurface lays the bars: 2 * (r2 + r3) - 8 side bars.
            quantity += (r2BarCount * 2 + r3BarCount * 2 - 8) * Math.PI * rebarDiameter * rebarDiameter / 4 * GetWeightFactor(rebarDiameter, barWeightFactors);
            quantity += 4 * Math.PI * cornerRebarDiameter * cornerRebarDiameter / 4 * GetWeightFactor(cornerRebarDiameter, barWeightFactors);
        }
        return quantity;
    }
    /// <summary>
    /// Looks up an exact diameter match. A missing entry yields a default tuple whose zero Item2
    /// falls back to 1, so a factor of exactly 0 can never be applied.
    /// </summary>
    private double GetWeightFactor(double diameter, List<(double, double)> barWeightFactors)
    {
        if (barWeightFactors == null) { return 1; }
        (double, double) match = barWeightFactors.FirstOrDefault(f => f.Item1 == diameter);
        if (match.Item2 != 0) { return match.Item2; }
        return 1;
    }
    /// <summary>
    /// Unweighted bars with LayoutKind.None, so no tie term is added.
    /// </summary>
    internal override double GetSteelQuantity()
    {
        return ComputeSteelQuantity(null, LayoutKind.None);
    }
    /// <summary>
    /// Interpolates the resultant moment capacity at an axial force and angle from the
    /// unnormalized, quadrant-only capacity surface. It returns 0 when the force lies outside the
    /// axial range of either bracketing curve.
    /// </summary>
    internal double GetMomentCapacity(double axialForce, double angle, bool foldAngle)
    {
        var surface = GetInteractionSurface(true, false, true, true, false);
        // Folds the angle into 0 to 90 degrees: 300 becomes 60, 200 becomes 20 and 120 becomes 60.
        if (foldAngle)
        {
            angle = Math.Abs(angle);
            while (angle > 360) { angle -= 360; }
            if (angle > 270) { angle = 360 - angle; }
            else if (angle > 180) { angle -= 180; }
            else if (angle > 90) { angle = 180 - angle; }
        }
        double[] angles = surface.Item5.Keys.OrderBy(x => x).Distinct().ToArray();
        // Converts the force to the surface's axial space; with normalize false the axial scale is
        // 1, so only the sign flips.
        axialForce = -axialForce / surface.Item1;
        int lowerIndex = 0;
        // Finds the first stored angle at or above the target and brackets it with the previous
        // one. For example 37 lies between 35 and 40. Out-of-range angles clamp to the first or
        // last pair.
        for (int index = 0; index < angles.Length; index++)
        {
            if (angle <= angles[index])
            {
                lowerIndex = index - 1;
                break;
            }
        }
        if (lowerIndex < 0) { lowerIndex = 0; }
        if (lowerIndex > angles.Length - 2) { lowerIndex = angles.Length - 2; }
        double fromAngle = angles[lowerIndex];
        double toAngle = angles[lowerIndex + 1];
        List<(double, double, double)> fromCurve = surface.Item5[fromAngle];
        List<(double, double, double)> toCurve = surface.Item5[toAngle];
        double fromMoment, toMoment;

        // Curves are expected in descending axial order, so the first point bounds the range from
        // above and the last from below.
        if (axialForce > fromCurve.First().Item1 || axialForce < fromCurve.Last().Item1) { return 0; }
        int fromIndex = 0;
        for (int point = 0; point < fromCurve.Count; point++)
        {
            if (axialForce > fromCurve[point].Item1) { fromIndex = point - 1; break; }
        }
        if (fromIndex < 0) { fromIndex = 0; }
        double fromUpper = GetNormalizedMoment(fromCurve[fromIndex], surface.Item2, surface.Item3);
        double fromLower = GetNormalizedMoment(fromCurve[fromIndex + 1], surface.Item2, surface.Item3);
        // Linear interpolation in axial force between the point above and the first point below
        // it, rounded to four places.
        fromMoment = Math.Round((fromUpper - fromLower) / (fromCurve[fromIndex].Item1 - fromCurve[fromIndex + 1].Item1) * (axialForce - fromCurve[fromIndex + 1].Item1) + fromLower, 4);

        if (axialForce > toCurve.First().Item1 || axialForce < toCurve.Last().Item1) { return 0; }
        int toIndex = 0;
        for (int point = 0; point < toCurve.Count; point++)
        {
            if (axialForce > toCurve[point].Item1) { toIndex = point - 1; break; }
        }
        if (toIndex < 0) { toIndex = 0; }
        double toUpper = GetNormalizedMoment(toCurve[toIndex], surface.Item2, surface.Item3);
        double toLower = GetNormalizedMoment(toCurve[toIndex + 1], surface.Item2, surface.Item3);
        toMoment = Math.Round((toUpper - toLower) / (toCurve[toIndex].Item1 - toCurve[toIndex + 1].Item1) * (axialForce - toCurve[toIndex + 1].Item1) + toLower, 4);

        // Linear interpolation between the two bracketing angles; for example 37 gives 0.4 of the
        // way from the 35 curve to the 40 curve.
        return (angle - fromAngle) / (toAngle - fromAngle) * (toMoment - fromMoment) + fromMoment;
    }
    /// <summary>
    /// Undoes the per-axis scaling and returns the resultant. A point (P, 60, 80) with unit scales
    /// gives 100.
    /// </summary>
    private double GetNormalizedMoment((double, double, double) point, double majorScale, double minorScale) { return Math.Sqrt(point.Item2 * point.Item2 / (majorScale * majorScale) + point.Item3 * point.Item3 / (minorScale * minorScale)); }
}
