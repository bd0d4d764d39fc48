/*
 * Spreads loads along the edges of the first point set's hatch onto the capped, active
 * DynamicValue members that lie beside each edge. FillHatchRegions zeroes those members' four load
 * fields, then walks each edge in pieces of at most 50 units. For each piece it uses
 * TestSegmentHit to pick members parallel and near the edge, FindNearestZ to find how far below
 * the edge they reach, and CollectPlaneRegions to project them onto the edge's vertical plane.
 * Strip loads from ComputeStripLoads are clipped to that depth and added to each member in
 * proportion to the overlapping area. ConvertItemLists separately rekeys the hatch and lower entry
 * lists by point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;


internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
	internal void FillHatchRegions()
	{
		// The seismic acceleration of the engine's settings (the four choices 0.2 to 0.35), which the
		// load builder reads by this key from the same settings (RegionBuilder2.LoadEntries's dx).
		double axisValue = this.ApplyConversions(this.GetSource().GetCalcEngine(), new CalcKey[] { AxisKind.OpacityStepsProperty });
		double factorValue = this.ApplyConversions(this.GetSource().GetLayout(), new CalcKey[] { ArgumentFlags.Factor });
		// Only the first PointSetEntity found is used; without one, nothing is reset or filled.
		PointSetEntity pointSet = this.GetAllItemsWithChildren().Where((StructuralMember b) => b is PointSetEntity).FirstOrDefault<StructuralMember>() as PointSetEntity;
		if (pointSet == null)
		{
			return;
		}
		HatchEntity hatch = pointSet.GetPrimaryKey() as HatchEntity;
		DesignSheet defaultSheet = this.ApplyConversions(hatch, new CalcKey[] { HatchEntity.ReferenceLiteral });
		double elevation = this.ApplyConversions(hatch, new CalcKey[] { HatchEntity.OffsetLiteral });
		double baseLevel = this.BaseOffset + elevation;
		if (pointSet != null)
		{
			FrameAnalysis analysis = pointSet.GetOwnerModel();
			// Members must be capped and have an active finish; every later member lookup chooses
			// from this array.
			DynamicValue[] targets = (from b in this.GetAllItemsWithChildren()
			where b is DynamicValue && (b as DynamicValue).IsCapped() && (b as DynamicValue).GetFinish().IsActive()
			select b).Cast<DynamicValue>().ToArray<DynamicValue>();
			// The four load fields are accumulators for every edge and sample below, so they are
			// zeroed once here, before anything is added to them.
			foreach (DynamicValue target in targets)
			{
				target.Inset = 0.0;
				target.Clearance = 0.0;
				target.Weight = 0.0;
				target.Density = 0.0;
			}
			foreach (SectionEdge edge in hatch.GetSegments())
			{
				DesignSheet edgeSheet = this.ApplyConversions(edge, new CalcKey[] { SectionEdge.SheetKey });
				// An edge's own sheet overrides the hatch's default sheet.
				DesignSheet sheet = defaultSheet;
				if (edgeSheet != null)
				{
					sheet = edgeSheet;
				}
				double valueA = this.ApplyConversions(sheet, new CalcKey[] { DesignSheet.ValueAKey });
				double valueB = this.ApplyConversions(sheet, new CalcKey[] { DesignSheet.ValueBKey });
				double valueC = this.ApplyConversions(sheet, new CalcKey[] { DesignSheet.ValueCKey });
				DirectionInfo direction = this.ApplyConversions(sheet, new CalcKey[] { DesignSheet.DirectionKey });
				double edgeValue = this.ApplyConversions(edge, new CalcKey[] { SectionEdge.ValueKey });
				List<ValueTuple<double, double, double>> list = null;
				// For a BindingSheet, the node triples are gathered and sorted by their first
				// value before being passed to ComputeStripLoads; for other sheets the list stays
				// null.
				BindingSheet layeredSheet = sheet as BindingSheet;
				if (layeredSheet != null)
				{
					list = new List<ValueTuple<double, double, double>>();
					foreach (BaseNode node in layeredSheet.callBinding.Nodes)
					{
						double first = this.ApplyConversions(node, new CalcKey[] { LiteralCalcModel.PrimaryLiteral });
						double second = this.ApplyConversions(node, new CalcKey[] { LiteralCalcModel.SecondaryLiteral });
						double third = this.ApplyConversions(node, new CalcKey[] { LiteralCalcModel.TertiaryLiteral });
						list.Add(new ValueTuple<double, double, double>(first, second, third));
					}
					list = (from b in list
					orderby b.Item1
					select b).ToList<ValueTuple<double, double, double>>();
				}
				double startX = edge.GetStart().GetX(analysis, this.UseAltAxis);
				double startY = edge.GetStart().GetY(analysis, this.UseAltAxis);
				double endX = edge.GetEnd().GetX(analysis, this.UseAltAxis);
				double endY = edge.GetEnd().GetY(analysis, this.UseAltAxis);
				Segment2D segment = new Segment2D(startX, startY, endX, endY);
				// Both heights must resolve, since .Value on an empty nullable throws.
				double? startZ = analysis.EvaluateSolvedValue(edge.GetStart().GetLevel(), edge.GetStart().GetIndex(), startX, startY);
				double? endZ = analysis.EvaluateSolvedValue(edge.GetEnd().GetLevel(), edge.GetEnd().GetIndex(), endX, endY);
				Segment3D edgeLine = new Segment3D(startX, startY, startZ.Value, endX, endY, endZ.Value);
				Vector3D edgeDirection = new Vector3D(endX - startX, endY - startY, 0.0);
				// The plane stands vertically through the edge start, with its first axis along
				// the edge and its second pointing down, so projected Y grows with depth below the
				// edge.
				Plane plane = new Plane(new Point3D(startX, startY, startZ.Value), edgeDirection, -1.0 * Vector3D.AxisZ);
				double width = 50.0;
				double num2 = segment.Length;
				// The edge is cut into ceil(length / 50) equal pieces and sampled at each piece's
				// midpoint: a length of 120 gives 3 pieces of 40, sampled at 20, 60 and 100.
				double endValue = Math.Ceiling(num2 / width);
				double num3 = num2 / endValue;
				double num4 = num3 / 2.0;
				while (num4 < num2)
				{
					Point2D samplePoint = segment.PointAt(num4 / num2);
					double num5 = startZ.Value + num4 / num2 * (endZ.Value - startZ.Value);
					// TestSegmentHit also writes Sharpness on each member it accepts.
					DynamicValue[] array2 = targets.Where((DynamicValue b) => this.TestSegmentHit(b, samplePoint, segment, width)).ToArray<DynamicValue>();
					// The upper height is the sample's own height. The lower one is the deepest
					// member face crossed by the vertical through the sample, or that same height
					// if none is crossed, so depth is never negative.
					ValueTuple<double, double> nearest = this.FindNearestZ(num5, samplePoint, array2);
					double lowerZ = nearest.Item1;
					double upperZ = nearest.Item2;
					List<ValueTuple<DynamicValue, Region, double>> planeRegions = this.CollectPlaneRegions(array2, plane);
					double depth = upperZ - lowerZ;
					List<Point2D> outline = new List<Point2D>();
					// The outline is the vertical panel under this piece of the edge, reaching
					// twice the depth down and closed by repeating its first point.
					Point3D point3D = edgeLine.PointAt((num4 - num3 / 2.0) / num2);
					Point3D point3D2 = edgeLine.PointAt((num4 + num3 / 2.0) / num2);
					outline.Add(plane.Project(point3D));
					outline.Add(plane.Project(point3D2));
					outline.Add(plane.Project(new Point3D(point3D2.X, point3D2.Y, point3D2.Z - 2.0 * depth)));
					outline.Add(plane.Project(new Point3D(point3D.X, point3D.Y, point3D.Z - 2.0 * depth)));
					outline.Add(outline[0]);
					// This is the midpoint of the panel's top side; its Y is where the strips
					// start.
					Point2D point2D = new Point2D((outline[0].X + outline[1].X) / 2.0, (outline[0].Y + outline[1].Y) / 2.0);
					Region region = new Region(new LinearPath(outline.Select((Point2D b) => new Point3D(b.X, b.Y, 0.0)).ToArray<Point3D>()));
					// The depth is split into ceil(depth / 50) strips of equal height, so a depth
					// of 120 gives 3 strips of 40. A zero depth gives no strips, so the sample
					// adds nothing.
					double item2 = Math.Ceiling(depth / width);
					double num6 = depth / item2;
					List<ValueTuple<Region, ValueTuple<double, double, double, double, PressureLoad>>> list2 = new List<ValueTuple<Region, ValueTuple<double, double, double, double, PressureLoad>>>();
					// These are the loads at the lower height; only their PressureLoad is used, to
					// set Profile below.
					ValueTuple<double, double, double, double, PressureLoad> item3 = this.ComputeStripLoads(lowerZ, upperZ, baseLevel, depth, valueA, valueB, valueC, edgeValue, direction, axisValue, factorValue, list);
					int k = 0;
					while (k < item2)
					{
						double num7 = num6 / 2.0 + num6 * k;
						// Each strip's loads are evaluated at the strip's mid-depth below the
						// sampled height.
						ValueTuple<double, double, double, double, PressureLoad> item4 = this.ComputeStripLoads(num5 - num7, upperZ, baseLevel, depth, valueA, valueB, valueC, edgeValue, direction, axisValue, factorValue, list);
						double num8 = point2D.Y + num6 * k;
						double num9 = point2D.Y + num6 * (k + 1.0);
						// The first strip is stretched up by depth and the last one down by depth.
						// This way the clip also covers the panel corners above the midpoint line
						// when the edge slopes, and the panel part below the last strip.
						if (k == 0)
						{
							num8 -= depth;
						}
						if (k == item2 - 1.0)
						{
							num9 += depth;
						}
						List<Point2D> point2Ds_ = new List<Point2D>();
						// The band is 10 units wider than the panel on each side, so only its top
						// and bottom cut the panel.
						double val = Math.Min(outline[0].X, outline[1].X) - 10.0;
						double val2 = Math.Max(outline[0].X, outline[1].X) + 10.0;
						point2Ds_.Add(new Point2D(val, num9));
						point2Ds_.Add(new Point2D(val2, num9));
						point2Ds_.Add(new Point2D(val2, num8));
						point2Ds_.Add(new Point2D(val, num8));
						point2Ds_.Add(point2Ds_[0]);
						Region region2 = new Region(new LinearPath((from b in point2Ds_
						select new Point3D(b.X, b.Y, 0.0)).ToArray<Point3D>()));
						// Only the first piece of the clipped band is kept.
						Region[] array3 = Region.Intersection<Region>(region, region2);
						if (CollectionHelpers.HasItems<Region>(array3))
						{
							list2.Add(new ValueTuple<Region, ValueTuple<double, double, double, double, PressureLoad>>(array3[0], item4));
						}
						k++;
					}
					foreach (ValueTuple<DynamicValue, Region, double> valueTuple in planeRegions)
					{
						foreach (ValueTuple<Region, ValueTuple<double, double, double, double, PressureLoad>> valueTuple2 in list2)
						{
							Region[] array4 = Region.Intersection<Region>(valueTuple.Item2, valueTuple2.Item1);
							if (CollectionHelpers.HasItems<Region>(array4))
							{
								double num10 = AnnotationToolCommand.ComputeAreaCentroid(1E-07, array4).Item1;
								// Each member gets an area-weighted mean: overlap area times strip
								// load, divided by the member's projected area. For a member of
								// area 2 that overlaps 0.5 of a strip with load 4, Inset grows by
								// 1.
								valueTuple.Item1.Inset += num10 * valueTuple2.Item2.Item1 / valueTuple.Item3;
								valueTuple.Item1.Clearance += num10 * valueTuple2.Item2.Item2 / valueTuple.Item3;
								valueTuple.Item1.Weight += num10 * valueTuple2.Item2.Item3 / valueTuple.Item3;
								valueTuple.Item1.Density += num10 * valueTuple2.Item2.Item4 / valueTuple.Item3;
								try
								{
									// Profile keeps the PressureLoad with the largest amount seen
									// so far; an exception in the comparison leaves it as it was.
									if (valueTuple.Item1.Profile == null || valueTuple.Item1.Profile.GetAmount() < item3.Item5.GetAmount())
									{
										valueTuple.Item1.Profile = item3.Item5;
									}
								}
								catch
								{
								}
							}
						}
					}
					num4 += num3;
				}
			}
		}
	}

	/// <summary>
	/// Projects each member's points onto the edge plane as a closed polygon and keeps only those
	/// whose projected area exceeds 1E-05. This drops members seen edge-on and keeps the area safe
	/// to divide by in FillHatchRegions.
	/// </summary>
	private List<ValueTuple<DynamicValue, Region, double>> CollectPlaneRegions(DynamicValue[] b, Plane e)
	{
		List<ValueTuple<DynamicValue, Region, double>> list = new List<ValueTuple<DynamicValue, Region, double>>();
		foreach (DynamicValue item in b)
		{
			List<Point2D> list2 = new List<Point2D>();
			foreach (Point3D point in item.GetPointList())
			{
				list2.Add(e.Project(point));
			}
			list2.Add(list2[0]);
			Region region = new Region(new LinearPath((from p in list2
			select new Point3D(p.X, p.Y, 0.0)).ToArray<Point3D>()));
			double num = AnnotationToolCommand.ComputeAreaCentroid(1E-07, new Region[] { region }).Item1;
			if (num > 1E-05)
			{
				list.Add(new ValueTuple<DynamicValue, Region, double>(item, region, num));
			}
		}
		return list;
	}

	/// <summary>
	/// Returns (lowest height, b), where b is lowered to the Z at which a vertical line through e
	/// (from -10000 to 10000) crosses either of two planes built for each member. Each member needs
	/// at least four points. Both planes contain the horizontal direction across the member's first
	/// side: one runs along side 0–1 through point 3, the other along side 3–2 through point 0.
	/// </summary>
	private ValueTuple<double, double> FindNearestZ(double b, Point2D e, IEnumerable<DynamicValue> i)
	{
		double num = b;
		double item = b;
		foreach (DynamicValue value in i)
		{
			Segment3D segment3D = new Segment3D(e.X, e.Y, -10000.0, e.X, e.Y, 10000.0);
			Vector3D vector3D = new Vector3D(value.GetPointList()[1].X - value.GetPointList()[0].X, value.GetPointList()[1].Y - value.GetPointList()[0].Y, value.GetPointList()[1].Z - value.GetPointList()[0].Z);
			Vector3D vector3D2 = new Vector3D(value.GetPointList()[2].X - value.GetPointList()[3].X, value.GetPointList()[2].Y - value.GetPointList()[3].Y, value.GetPointList()[2].Z - value.GetPointList()[3].Z);
			Vector3D vector3D3 = Vector3D.Cross(Vector3D.AxisZ, vector3D);
			PlaneEquation planeEquation = new PlaneEquation(new Point3D(value.GetPointList()[3].X, value.GetPointList()[3].Y, value.GetPointList()[3].Z), Vector3D.Cross(vector3D, vector3D3));
			PlaneEquation planeEquation2 = new PlaneEquation(new Point3D(value.GetPointList()[0].X, value.GetPointList()[0].Y, value.GetPointList()[0].Z), Vector3D.Cross(vector3D2, vector3D3));
			Point3D point3D;
			if (segment3D.IntersectWith(planeEquation, out point3D))
			{
				num = Math.Min(num, point3D.Z);
			}
			Point3D point3D2;
			if (segment3D.IntersectWith(planeEquation2, out point3D2))
			{
				num = Math.Min(num, point3D2.Z);
			}
		}
		return new ValueTuple<double, double>(num, item);
	}

	/// <summary>
	/// Rebuilds both lists from scratch on each call, dropping the FrameAnalysis and keying each
	/// entry by a PointKey of its bucket's point; the other tuple values are copied in order.
	/// </summary>
	internal void ConvertItemLists()
	{
		this.UpperItems = new List<ValueTuple<PointKey, SectionsDirection, double, double, double>>();
		this.LowerItems = new List<ValueTuple<PointKey, SectionsDirection, double, double, double>>();
		foreach (ValueTuple<FrameAnalysis, Bucket, SectionsDirection, double, double, double> valueTuple in this.HatchEntries)
		{
			PointKey key = new PointKey(valueTuple.Item2.Point);
			this.UpperItems.Add(new ValueTuple<PointKey, SectionsDirection, double, double, double>(key, valueTuple.Item3, valueTuple.Item4, valueTuple.Item5, valueTuple.Item6));
		}
		foreach (ValueTuple<FrameAnalysis, Bucket, SectionsDirection, double, double, double> valueTuple2 in this.SourceLowerItems)
		{
			PointKey key2 = new PointKey(valueTuple2.Item2.Point);
			this.LowerItems.Add(new ValueTuple<PointKey, SectionsDirection, double, double, double>(key2, valueTuple2.Item3, valueTuple2.Item4, valueTuple2.Item5, valueTuple2.Item6));
		}
	}

	/// <summary>
	/// Accepts a member when its first side (points 0 to 1) runs the same way as segment i, or
	/// opposite to it, within CompareAngles' tolerance m, and e lies closer than m to that side.
	/// The same m serves as both the angle tolerance and the distance; FillHatchRegions passes 50.
	/// </summary>
	private bool TestSegmentHit(DynamicValue b, Point2D e, Segment2D i, double m)
	{
		double angle = i.Tan().Angle;
		Segment2D segment2D = new Segment2D(b.GetPointList()[0].X, b.GetPointList()[0].Y, b.GetPointList()[1].X, b.GetPointList()[1].Y);
		double angle2 = segment2D.Tan().Angle;
		AngleRelation relation = AnnotationToolCommand.CompareAngles(angle, angle2, m);
		if ((relation == AngleRelation.Same || relation == AngleRelation.Reversed) && e.DistanceTo(segment2D) < m)
		{
			// As a side effect, the member's Sharpness is set to the normalized angle of segment
			// i.
			b.Sharpness = AnnotationToolCommand.NormalizeAngle(angle);
			return true;
		}
		return false;
	}
}
