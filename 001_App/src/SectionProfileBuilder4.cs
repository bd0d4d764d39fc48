/*
 * Builds the two-dimensional outline of a wall section as a set of planar regions and returns them
 * wrapped in a single RegionCollection. TryEvaluate reads the section sizes from the host under
 * fixed keys, then draws a cross-shaped core, two end plates and two caps centred on the origin.
 * It then calls AddSegments four times to lay strips of rectangles outward from the core, one call
 * per direction. The strip sizes come from the element lists and bounds on the WallSectionCalcer
 * passed at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class SectionProfileBuilder4 : ProfileBuilderBase
{
  /// <summary>
  /// Key under which the host holds the OperatorKind that is handed to the resulting
  /// RegionCollection.
  /// </summary>
  protected readonly ValueKey kindKey;
  /// <summary>
  /// Supplies the upper and lower element lists and bound arrays that AddSegments turns into
  /// strips.
  /// </summary>
  protected readonly WallSectionCalcer parameters;

  internal SectionProfileBuilder4 (BuilderContext context,  ValueKey key, ValueKey kindKey, WallSectionCalcer parameters) : base (context, key, false, StringDecoder.GetString(994725065))
{
    this.kindKey = kindKey;
    this.parameters = parameters;
  }


  /// <summary>
  /// Returns false with an empty array when any size is missing. It returns true with an empty
  /// array when a non-zero unit is found, and otherwise returns one RegionCollection holding every
  /// region built here.
  /// </summary>
  internal  override bool TryEvaluate (ICalcerHost host, out  Object result)
  {
    double halfBarLength;
    double halfWebHeight;
    double capWidth;
    double endPlateHeight;
    double halfWebWidth;
    double halfBarDepth;
    bool success;
    System.Collections.Generic.List<Region> regions;
    double capThickness;
    double endPlateThickness;
    CompositeCurve curve;
    ICalcerHost parent;
    parent = null;
    ValuePair pair;
    // When the host is a ValuePair, its first member becomes the parent that AddSegments pairs
    // with each element descriptor; for any other host, parent stays null.
    pair = (host as ValuePair);
    if (pair != null)
    {
      parent = pair.First();
      pair.Second();
    }


    success = true;

    double verticalSize;
    double horizontalSize;

    LengthUnit unit;


    OperatorKind kind;
    double webWidth;
    RegionCollection collection;

    object kindValue;
    // A missing value clears success; the remaining values are still read, then an empty result
    // is returned, so the caller must check the returned flag.
    if (!host.TryGetValue2(this.kindKey, out kindValue))
    {
      success = false;
    }
    // A missing kind falls back to the enum default, but success is already false, so that value
    // is never used.
    kind = (dynamic)(kindValue ?? default(OperatorKind));
    unit = 0;

    object unitValue;
    if (host.TryGetValue2(ContextKey.UnitKey, out unitValue))
    {
      unit = ((ArcSegmentValue)(dynamic)unitValue).Unit;
    }

    // The unit stays 0 when no unit value is present, so only an explicit non-zero unit takes this
    // early empty return.
    if (unit != 0)
    {
      result = new BodySet[] { };
            return true;
    }
    object verticalValue;
    if (!host.TryGetValue2(WallSectionCalcer.SpanKey, out verticalValue))
    {
      success = false;
    }
    verticalSize = (dynamic)(verticalValue ?? 0.0);
    object horizontalValue;
    if (!host.TryGetValue2(WallSectionCalcer.DepthKey, out horizontalValue))
    {
      success = false;
    }
    horizontalSize = (dynamic)(horizontalValue ?? 0.0);
    object webWidthValue;
    if (!host.TryGetValue2(WallSectionCalcer.StressKey, out webWidthValue))
    {
      success = false;
    }
    webWidth = (dynamic)(webWidthValue ?? 0.0);
    object barDepthValue;
    if (!host.TryGetValue2(WallSectionCalcer.OffsetKey, out barDepthValue))
    {
      success = false;
    }
    double barDepth = (dynamic)(barDepthValue ?? 0.0);
    object capWidthValue;
    if (!host.TryGetValue2(WallSectionCalcer.ThicknessKey, out capWidthValue))
    {
      success = false;
    }
    capWidth = (dynamic)(capWidthValue ?? 0.0);
    object capThicknessValue;
    if (!host.TryGetValue2(WallSectionCalcer.LoadKey, out capThicknessValue))
    {
      success = false;
    }
    capThickness = (dynamic)(capThicknessValue ?? 0.0);
    object endPlateHeightValue;
    if (!host.TryGetValue2(WallSectionCalcer.RatioKey, out endPlateHeightValue))
    {
      success = false;
    }
    endPlateHeight = (dynamic)(endPlateHeightValue ?? 0.0);
    object endPlateThicknessValue;
    if (!host.TryGetValue2(WallSectionCalcer.FactorKey, out endPlateThicknessValue))
    {
      success = false;
    }
    endPlateThickness = (dynamic)(endPlateThicknessValue ?? 0.0);
    // A single check after all reads, so every missing key has been tried before the method gives
    // up.
    if (!success)
    {
      result = new BodySet[] { };
      return false;
    }

    // The bar stops short of the full horizontal size by one plate thickness so the end plates fit
    // outside it. For example, a horizontal size of 200 and a plate thickness of 10 give 90, and
    // the plates then span 90 to 100 on each side.
    halfBarLength = horizontalSize / 2 - endPlateThickness;
    halfWebWidth = webWidth / 2;
    halfWebHeight = verticalSize / 2 - capThickness;
    halfBarDepth = barDepth / 2;

    regions = new List<Region>();
    // Twelve-edge cross traced counter-clockwise: a horizontal bar of depth barDepth reaching
    // ±halfBarLength, and a vertical web of width webWidth reaching ±halfWebHeight.
    curve = new CompositeCurve(new List<ICurve> { new Line(Plane.XY, new Point2D(-halfBarLength, -halfBarDepth), new Point2D(-halfWebWidth, -halfBarDepth)), new Line(Plane.XY, new Point2D(-halfWebWidth, -halfBarDepth), new Point2D(-halfWebWidth, -halfWebHeight)), new Line(Plane.XY, new Point2D(-halfWebWidth, -halfWebHeight), new Point2D(halfWebWidth, -halfWebHeight)), new Line(Plane.XY, new Point2D(halfWebWidth, -halfWebHeight), new Point2D(halfWebWidth, -halfBarDepth)), new Line(Plane.XY, new Point2D(halfWebWidth, -halfBarDepth), new Point2D(halfBarLength, -halfBarDepth)), new Line(Plane.XY, new Point2D(halfBarLength, -halfBarDepth), new Point2D(halfBarLength, halfBarDepth)), new Line(Plane.XY, new Point2D(halfBarLength, halfBarDepth), new Point2D(halfWebWidth, halfBarDepth)), new Line(Plane.XY, new Point2D(halfWebWidth, halfBarDepth), new Point2D(halfWebWidth, halfWebHeight)), new Line(Plane.XY, new Point2D(halfWebWidth, halfWebHeight), new Point2D(-halfWebWidth, halfWebHeight)), new Line(Plane.XY, new Point2D(-halfWebWidth, halfWebHeight), new Point2D(-halfWebWidth, halfBarDepth)), new Line(Plane.XY, new Point2D(-halfWebWidth, halfBarDepth), new Point2D(-halfBarLength, halfBarDepth)), new Line(Plane.XY, new Point2D(-halfBarLength, halfBarDepth), new Point2D(-halfBarLength, -halfBarDepth)) });

    regions.Add(new Region(curve, Plane.XY));

    // Right end plate, running from the bar end outward by its thickness, so its outer edge lies
    // at horizontalSize / 2.
    curve = new CompositeCurve(new List<ICurve> { new Line(Plane.XY, new Point2D(halfBarLength, -endPlateHeight / 2), new Point2D(halfBarLength + endPlateThickness, -endPlateHeight / 2)), new Line(Plane.XY, new Point2D(halfBarLength + endPlateThickness, -endPlateHeight / 2), new Point2D(halfBarLength + endPlateThickness, endPlateHeight / 2)), new Line(Plane.XY, new Point2D(halfBarLength + endPlateThickness, endPlateHeight / 2), new Point2D(halfBarLength, endPlateHeight / 2)), new Line(Plane.XY, new Point2D(halfBarLength, endPlateHeight / 2), new Point2D(halfBarLength, -endPlateHeight / 2)) });

    regions.Add(new Region(curve, Plane.XY));

    // Left end plate, the mirror of the right one across the Y axis.
    curve = new CompositeCurve(new List<ICurve> { new Line(Plane.XY, new Point2D(-halfBarLength, -endPlateHeight / 2), new Point2D(-halfBarLength - endPlateThickness, -endPlateHeight / 2)), new Line(Plane.XY, new Point2D(-halfBarLength - endPlateThickness, -endPlateHeight / 2), new Point2D(-halfBarLength - endPlateThickness, endPlateHeight / 2)), new Line(Plane.XY, new Point2D(-halfBarLength - endPlateThickness, endPlateHeight / 2), new Point2D(-halfBarLength, endPlateHeight / 2)), new Line(Plane.XY, new Point2D(-halfBarLength, endPlateHeight / 2), new Point2D(-halfBarLength, -endPlateHeight / 2)) });

    regions.Add(new Region(curve, Plane.XY));

    // Top cap sitting on the web end; its top edge lands at halfWebHeight + capThickness, which
    // equals verticalSize / 2.
    curve = new CompositeCurve(new List<ICurve> { new Line(Plane.XY, new Point2D(-capWidth / 2, halfWebHeight), new Point2D(-capWidth / 2, halfWebHeight + capThickness)), new Line(Plane.XY, new Point2D(-capWidth / 2, halfWebHeight + capThickness), new Point2D(capWidth / 2, halfWebHeight + capThickness)), new Line(Plane.XY, new Point2D(capWidth / 2, halfWebHeight + capThickness), new Point2D(capWidth / 2, halfWebHeight)), new Line(Plane.XY, new Point2D(capWidth / 2, halfWebHeight), new Point2D(-capWidth / 2, halfWebHeight)) });

    regions.Add(new Region(curve, Plane.XY));

    // Bottom cap, the mirror of the top cap across the X axis.
    curve = new CompositeCurve(new List<ICurve> { new Line(Plane.XY, new Point2D(-capWidth / 2, -halfWebHeight), new Point2D(-capWidth / 2, -halfWebHeight - capThickness)), new Line(Plane.XY, new Point2D(-capWidth / 2, -halfWebHeight - capThickness), new Point2D(capWidth / 2, -halfWebHeight - capThickness)), new Line(Plane.XY, new Point2D(capWidth / 2, -halfWebHeight - capThickness), new Point2D(capWidth / 2, -halfWebHeight)), new Line(Plane.XY, new Point2D(capWidth / 2, -halfWebHeight), new Point2D(-capWidth / 2, -halfWebHeight)) });

    regions.Add(new Region(curve, Plane.XY));



    // The upper strips start at the top edge of the section and are turned a quarter turn so they
    // run along +Y.
    AddSegments(host: parent,
                regions: regions,
                elements: this.parameters.UpperLayer,
                bounds: this.parameters.UpperBounds,
                offset: verticalSize / 2,
                angle: 1.5707963267948966);


    // The same upper strips again, turned the other way so they run along -Y and mirror the first
    // set.
    AddSegments(host: parent,
                regions: regions,
                elements: this.parameters.UpperLayer,
                bounds: this.parameters.UpperBounds,
                offset: verticalSize / 2,
                angle: -1.5707963267948966);

    // The lower strips start at the right edge of the section and run along +X, since no rotation
    // is applied.
    AddSegments(host: parent,
                regions: regions,
                elements: this.parameters.LowerLayer,
                bounds: this.parameters.LowerBounds,
                offset: horizontalSize / 2,
                angle: 0.0);


    // The same lower strips turned half a turn so they run along -X from the left edge.
    AddSegments(host: parent,
                regions: regions,
                elements: this.parameters.LowerLayer,
                bounds: this.parameters.LowerBounds,
                offset: horizontalSize / 2,
                angle: 3.141592653589793);


    collection = new RegionCollection(kind, regions.ToArray());

    result = new BodySet[] { collection };

    return success;
  }
  /// <summary>
  /// Appends one rectangle per segment to the regions list, placing them end to end along +X
  /// starting at the offset, then rotating each by the angle. Element-list segments come first,
  /// followed by the fixed bounds. When both sources are null, nothing is added.
  /// </summary>
  private void AddSegments(ICalcerHost host, List<Region> regions, ElementListCalcer elements, (double, double)[] bounds, double offset, double angle) {
        double segmentLength;
        double segmentDepth;

        double position = 0;

        List<(double, double)> segments = new List<(double, double)>();
        CompositeCurve curve;

        if (elements != null)
        {
            foreach (ElementDescriptor element in elements.items)
            {
                // Each element is read through a pair of the parent host and that element, so its
                // values are looked up in that combined context.
                ValuePair elementHost = new ValuePair(host, element);
                double depth;
                double length;

                object depthValue;

                // The returned flag is not checked, so the value is cast exactly as received.
                elementHost.TryGetValue(ElementDescriptor.DepthKey, out depthValue);

                depth = (dynamic)depthValue;

                object lengthValue;

                elementHost.TryGetValue(ElementDescriptor.EndValue, out lengthValue);

                length = (dynamic)lengthValue;

                segments.Add((depth, length));
            }
        }

        if (bounds != null)
        {
            foreach ((double, double) bound in bounds)
            {

                // Each bound is read as depth then length, the same order used for the element
                // values.
                segments.Add((bound.Item1, bound.Item2));
            }
        }
        {


            foreach ((double, double) segment in segments)
            {
                (double depth, double length) = segment;

                    segmentDepth = depth;
                    segmentLength = length;

                // Rectangle of the segment's length along X and depth along Y, centred on the
                // origin before it is moved.
                curve = new CompositeCurve(new List<ICurve> { new Line(Plane.XY, new Point2D(-segmentLength / 2, -segmentDepth / 2), new Point2D(segmentLength / 2, -segmentDepth / 2)), new Line(Plane.XY, new Point2D(segmentLength / 2, -segmentDepth / 2), new Point2D(segmentLength / 2, segmentDepth / 2)), new Line(Plane.XY, new Point2D(segmentLength / 2, segmentDepth / 2), new Point2D(-segmentLength / 2, segmentDepth / 2)), new Line(Plane.XY, new Point2D(-segmentLength / 2, segmentDepth / 2), new Point2D(-segmentLength / 2, -segmentDepth / 2)) });


                // Shifting by half the length puts the rectangle's near edge at offset + position.
                // For example, with an offset of 100 and lengths 20 and 30, the two rectangles
                // span 100–120 and 120–150.
                curve.Translate(offset + position + segmentLength / 2, 0, 0);
                // Rotation about the Z axis happens after the shift, so the whole strip swings
                // around to the requested side of the section.
                curve.Rotate(angle, Vector3D.AxisZ);

                regions.Add(new Region(curve, Plane.XY));

                // Running total of the lengths, so the next rectangle starts where this one ends.
                position += segmentLength;
            }
        }
    }

}
