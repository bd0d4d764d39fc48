/*
 * Computes a bounding outline region and an optional frame region for a set of items. The
 * constructor stores the sizes, builds an ElementTotals layout and picks fallback rectangle
 * dimensions from the inputs. Callers then set Items, Source, Outline, Margins and Frame before
 * calling Build. Build fills SharedState, OutlineRegion and BoundsRegion. GetExtent measures how
 * far the outline reaches in a given direction, and Build uses it to size the margin rectangle.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class RegionBuilder
{
	internal Region OutlineRegion;

	internal Region BoundsRegion;

	internal double Width;

	internal double Height;

	internal NamedItem4 SharedState;

	internal ElementTotals Layout;

	internal FramePlanItem Outline;

	internal PlacedPoint Margins;

	internal RegionHatch Frame;

	internal List<DynamicValue> Items = new List<DynamicValue>();

	internal FramePlanItem Source;

	private double defaultWidth;

	private double defaultHeight;

	private double defaultAngle;

	public RegionBuilder(double width, double height, IEnumerable<ValuationInputs> inputs, IEnumerable<CacheItem> cacheItems, IEnumerable<ItemRecord> records)
	{
		Width = width;
		Height = height;
		Layout = new ElementTotals(width, height, inputs, cacheItems, records);
		// The fallback width and angle come from the first input whose bounds have a positive
		// width; with no such input they stay 0.
		ValuationInputs valuationInputs = inputs.Where((ValuationInputs x) => x.Bounds.Width > 0.0).FirstOrDefault();
		ValuationInputs valuationInputs2 = inputs.Where((ValuationInputs x) => x.Bounds.Width > 0.0).FirstOrDefault();
		if (valuationInputs != null)
		{
			defaultWidth = valuationInputs.Bounds.Width;
			defaultAngle = valuationInputs.Bounds.Angle;
		}
		if (valuationInputs2 != null)
		{
			defaultHeight = valuationInputs2.Bounds.Height;
			defaultAngle = valuationInputs2.Bounds.Angle;
		}
		// A zero size is replaced by 0.1 so the fallback rectangle in Build never collapses to a
		// line.
		if (defaultWidth == 0.0)
		{
			defaultWidth = 0.1;
		}
		if (defaultHeight == 0.0)
		{
			defaultHeight = 0.1;
		}
	}

	internal void Build()
	{
		List<NamedItem4> list = new List<NamedItem4>(Items.Where((DynamicValue x) => x.InitialState != null).Select((DynamicValue x) => x.InitialState));
		if (Source != null)
		{
			list.Add(Source.InitialState);
		}
		// SharedState is set only when every collected initial state is the same object or value.
		// Mixed states, or an empty list, leave it null.
		SharedState = ((list.Distinct().Count() == 1) ? list.First() : null);
		Point3D[] array = null;
		// With an Outline, the regions owned by a Dimension or LinearDimension are rebuilt,
		// unioned with tolerance 0.01 and reduced to their bounding-box points. Without one, a
		// defaultWidth by defaultHeight rectangle is used, turned by defaultAngle, which is
		// converted from degrees to radians.
		array = ((Outline != null) ? AnnotationToolCommand.UnionRegions(Outline.GetRegionSources().Where((CalcerInterop.BodySet x) => x.GetOwner() is Dimension || x.GetOwner() is LinearDimension).SelectMany((CalcerInterop.BodySet x) => x.GetRegions()).Select((Region x) => GeometryHelper.BuildRegion(x, 12.0, 12.0, true)), 0.01, false).SelectMany((Region x) => x.GetPointsForBb()).ToArray() : devDept.Eyeshot.Entities.Region.CreateRectangle(0.0, 0.0, defaultWidth, defaultHeight, defaultAngle * Math.PI / 180.0, true)
			.GetPointsForBb());
		Region region = AnnotationToolCommand.CreateRegion(array, 0.1, true, true, false);
		if (Outline != null)
		{
			// The region is turned by the outline's rotation less 90 degrees, so a rotation of 90
			// leaves it unturned.
			region.Rotate((Outline.GetRotationDegrees() - 90.0) * Math.PI / 180.0, Vector3D.AxisZ);
		}
		Point3D[] pointsForBb = region.GetPointsForBb();
		if (Margins != null)
		{
			// Four extents are measured along the margin angle: ahead, behind (+π), left (+π/2)
			// and right (−π/2).
			double num = GetExtent(pointsForBb, Margins.angle * Math.PI / 180.0, Margins.thickness, Margins.depth);
			double num2 = GetExtent(pointsForBb, Margins.angle * Math.PI / 180.0 + Math.PI, Margins.thickness, Margins.depth);
			double num3 = GetExtent(pointsForBb, Margins.angle * Math.PI / 180.0 + Math.PI / 2.0, Margins.thickness, Margins.depth);
			double num4 = GetExtent(pointsForBb, Margins.angle * Math.PI / 180.0 - Math.PI / 2.0, Margins.thickness, Margins.depth);
			// Each side is widened to at least half the margin length or width, adjusted by
			// thickness or depth. For example, a measured extent of 1 with length 4 and thickness
			// 1 gives max(1, 3) = 3.
			double num5 = Math.Max(num, Margins.length / 2.0 + Margins.thickness);
			double num6 = Math.Max(num2, Margins.length / 2.0 - Margins.thickness);
			double num7 = Math.Max(num3, Margins.width / 2.0 + Margins.depth);
			double num8 = Math.Max(num4, Margins.width / 2.0 - Margins.depth);
			// Each final side is the mean of the measured extent and the widened one, so the
			// example above gives (3 + 1) / 2 = 2.
			double num9 = (num5 + num) / 2.0;
			double num10 = (num6 + num2) / 2.0;
			double num11 = (num7 + num3) / 2.0;
			double num12 = (num8 + num4) / 2.0;
			OutlineRegion = devDept.Eyeshot.Entities.Region.CreateRectangle(num9 + num10, num11 + num12, true);
			// The rectangle is shifted by half the difference of opposite sides; for example,
			// sides of 2 ahead and 3 behind shift it by −0.5 before it is turned to the margin
			// angle.
			OutlineRegion.Translate((num9 - num10) / 2.0, (num11 - num12) / 2.0, 0.0);
			OutlineRegion.Rotate(Margins.angle * Math.PI / 180.0, Vector3D.AxisZ);
		}
		else
		{
			OutlineRegion = region;
		}
		if (Frame != null)
		{
			Region region2 = AnnotationToolCommand.CreateRegion(Frame.Boundary.GetPointsForBb(), 0.1, true, true, false);
			BoundsRegion = region2;
		}
		else
		{
			// Without a Frame, BoundsRegion is reset to null, so a value from an earlier Build
			// does not carry over.
			BoundsRegion = null;
		}
	}

	private double GetExtent(Point3D[] points, double direction, double offsetX, double offsetY)
	{
		// The 100-unit segment from the origin gives a projection parameter, and multiplying by
		// the length turns it into a distance. The farthest point sets the extent, which is
		// floored at 0 when every point lies behind the origin.
		Segment3D segment = new Segment3D(0.0, 0.0, 0.0, 100.0 * Math.Cos(direction), 100.0 * Math.Sin(direction), 0.0);
		double num = points.Max((Point3D x) => segment.Project(x));
		return Math.Max(0.0, num * segment.Length);
	}
}
