/*
 * Builds plan geometry and per-storey statistics for a frame model. Symmetric frame items are cut
 * against each plain-chain face, and each hit is recorded on both the item and the face. Each wall
 * item gets two plan polygons: its section band, and a band widened by the extensions read through
 * conversions. Small capture classes hold the values that LINQ filters test: level ranges, label
 * names, tolerances, probe points and owners. A storey's load samples are reduced to a total
 * weight, a weighted plan centroid and plan extents. AngleSection holds a section's shape values
 * and walks chains of joints, so that each face learns its neighbour faces and the normals facing
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
	/// <summary>
	/// Only symmetric items are cut. The item's start-to-end segment is tested against each face's
	/// top edge (points 3 to 2) and bottom edge (points 0 to 1), so each face needs at least four
	/// points. Top hits go to the completed lists and bottom hits to the pending lists. Each hit is
	/// stored on both sides, with each entry naming the other object, so the item and the face stay
	/// in step.
	/// </summary>
	private void IntersectWithFaces(FramePlanItem b)
	{
		if (!b.IsSymmetric)
		{
			return;
		}
		Point3D start = b.GetStartPoint();
		Point3D end = b.GetEndPoint();
		foreach (DynamicValue face in this.GetAllItemsFiltered().Where(new Func<StructuralMember, bool>(DelegateCache.Instance.IsPlainChain)))
		{
			// Both tests get the same pair of rises: the height of the side from point 0 up to
			// point 3 and of the side from point 1 up to point 2.
			double firstRise = face.GetPointList()[3].Z - face.GetPointList()[0].Z;
			double secondRise = face.GetPointList()[2].Z - face.GetPointList()[1].Z;
			Point3D topFirst = face.GetPointList()[3];
			Point3D topSecond = face.GetPointList()[2];
			(bool, double, double, double, double, double, double, bool) topHit = IntersectSegments(start, end, topFirst, topSecond, firstRise, secondRise);
			// Item1 flags a hit; Items 2 to 8 are copied unchanged into both entries.
			if (topHit.Item1)
			{
				b.CompletedSamples.Add((topHit.Item2, topHit.Item3, topHit.Item4, topHit.Item5, topHit.Item6, topHit.Item7, face, topHit.Item8));
				face.ResultItems.Add((topHit.Item2, topHit.Item3, topHit.Item4, topHit.Item5, topHit.Item6, topHit.Item7, b, topHit.Item8));
			}
			Point3D bottomFirst = face.GetPointList()[0];
			Point3D bottomSecond = face.GetPointList()[1];
			(bool, double, double, double, double, double, double, bool) bottomHit = IntersectSegments(start, end, bottomFirst, bottomSecond, firstRise, secondRise);
			if (bottomHit.Item1)
			{
				b.PendingSamples.Add((bottomHit.Item2, bottomHit.Item3, bottomHit.Item4, bottomHit.Item5, bottomHit.Item6, bottomHit.Item7, face, bottomHit.Item8));
				face.PendingResults.Add((bottomHit.Item2, bottomHit.Item3, bottomHit.Item4, bottomHit.Item5, bottomHit.Item6, bottomHit.Item7, b, bottomHit.Item8));
			}
		}
	}

	/// <summary>
	/// The elevation test is an exact double comparison, so a start Z that differs from the first
	/// layer's elevation by any rounding counts as off that level. First() throws if Layers is
	/// empty.
	/// </summary>
	private bool IsOnFirstLevel(StructuralMember b)
	{
		FramePlanItem framePlanItem = b as FramePlanItem;
		if (framePlanItem == null)
		{
			return false;
		}
		return framePlanItem.IsBeam() && framePlanItem.GetStartPoint().Z == this.Layers.First().GetElevation();
	}

	/// <summary>
	/// Builds StartRegion, the band from Thickness − SectionHeight/2 to Thickness + SectionHeight/2
	/// off the plan segment, with corners replaced by cap edges where capped. Builds EndRegion, the
	/// same band widened by extensions. Any exception ends the build quietly, keeping whichever of
	/// Centerline, StartRegion and EndRegion were already assigned. Example: Thickness 0 and
	/// SectionHeight 0.3 give a band from −0.15 to +0.15.
	/// </summary>
	private void BuildWallPolygons(FramePlanItem b)
	{
		try
		{
			b.Centerline = new Line(b.PlanSegment);
			Segment2D innerEdge = b.PlanSegment.Offset(b.Thickness - b.SectionHeight / 2.0);
			Segment2D outerEdge = b.PlanSegment.Offset(b.Thickness + b.SectionHeight / 2.0);
			// The angle is a quarter turn from the inner edge's direction. Projections onto this
			// 100-unit normal therefore measure how far across the wall a point lies.
			double angle = innerEdge.Tan().Angle + Math.PI / 2.0;
			Segment2D normal = new Segment2D(innerEdge.P0, new Point2D(innerEdge.P0.X + 100.0 * Math.Cos(angle), innerEdge.P0.Y + 100.0 * Math.Sin(angle)));
			double innerProjection = normal.Project(innerEdge.P0);
			double outerProjection = normal.Project(outerEdge.P0);
			// Each corner comes from the matching cap edge when that side is capped, otherwise
			// from the plain offset edge.
			Point2D frontStart = (b.IsFrontCapped ? b.FrontEdges.First().P0 : innerEdge.P0);
			Point2D frontEnd = (b.IsLeftCapped ? b.FrontEdges.Last().P1 : innerEdge.P1);
			Point2D backEnd = (b.IsRightCapped ? b.BackEdges.Last().P1 : outerEdge.P1);
			Point2D backStart = (b.IsBackCapped ? b.BackEdges.First().P0 : outerEdge.P0);
			List<Point2D> wallPoints = new List<Point2D>();
			// The plan segment's own end is added as a vertex only when it differs (within 1e-7)
			// from both corners at that end and NearlyEquals accepts its cross-wall projection
			// against the band's two projections. The vertex order runs along the front, then back
			// along the back side, which closes the ring.
			if (!AnnotationToolCommand.AreEqual2D(b.PlanSegment.P0, frontStart, 1E-07) && !AnnotationToolCommand.AreEqual2D(b.PlanSegment.P0, backStart, 1E-07) && this.NearlyEquals(normal.Project(b.PlanSegment.P0), innerProjection, outerProjection))
			{
				wallPoints.Add(b.PlanSegment.P0);
			}
			wallPoints.Add(frontStart);
			wallPoints.Add(frontEnd);
			if (!AnnotationToolCommand.AreEqual2D(b.PlanSegment.P1, frontEnd, 1E-07) && !AnnotationToolCommand.AreEqual2D(b.PlanSegment.P1, backEnd, 1E-07) && this.NearlyEquals(normal.Project(b.PlanSegment.P1), innerProjection, outerProjection))
			{
				wallPoints.Add(b.PlanSegment.P1);
			}
			wallPoints.Add(backEnd);
			wallPoints.Add(backStart);
			b.StartRegion = Region.CreatePolygon(wallPoints.ToArray<Point2D>());
			// The extent band starts as the section band and can only widen, because each case
			// below takes a Min or a Max.
			double minOffset = b.Thickness - b.SectionHeight / 2.0;
			double maxOffset = b.Thickness + b.SectionHeight / 2.0;
			NodeMerger nodeMerger = b.GetPrimaryKey() as NodeMerger;
			if (nodeMerger != null)
			{
				OffsetSpec offsetSpec = this.ApplyConversions(nodeMerger, new ConversionKey[]
				{
					NodeMerger.Direction
				}) as OffsetSpec;
				// If the Direction conversion does not yield an OffsetSpec, extensions are
				// measured from the band centre.
				if (offsetSpec == null)
				{
					offsetSpec = new OffsetSpec(OffsetReference.FromCenter);
				}
				object value = this.ApplyConversions(nodeMerger, new ConversionKey[]
				{
					NodeMerger.LeftExtensionKey
				});
				// Any extension value that is not a double counts as 0.
				double leftResult;
				if (value is double)
				{
					double leftValue = (double)value;
					leftResult = leftValue;
				}
				else
				{
					leftResult = 0.0;
				}
				double leftExtension = leftResult;
				value = this.ApplyConversions(nodeMerger, new ConversionKey[]
				{
					NodeMerger.RightExtensionKey
				});
				double rightResult;
				if (value is double)
				{
					double rightValue = (double)value;
					rightResult = rightValue;
				}
				else
				{
					rightResult = 0.0;
				}
				double rightExtension = rightResult;
				// Absolute measures extensions from the plan segment itself, FromCenter from the
				// band centre (Thickness), and FromFace from the band faces. Example, FromFace
				// with Thickness 0.1, SectionHeight 0.2 and left extension 0.05: min = min(0,
				// −0.05) = −0.05, max stays 0.2.
				switch (offsetSpec.Reference)
				{
				case OffsetReference.Absolute:
					minOffset = Math.Min(minOffset, -leftExtension);
					maxOffset = Math.Max(maxOffset, rightExtension);
					break;
				case OffsetReference.FromCenter:
					minOffset = Math.Min(minOffset, b.Thickness - leftExtension);
					maxOffset = Math.Max(maxOffset, b.Thickness + rightExtension);
					break;
				case OffsetReference.FromFace:
					minOffset = Math.Min(minOffset, b.Thickness - b.SectionHeight / 2.0 - leftExtension);
					maxOffset = Math.Max(maxOffset, b.Thickness + b.SectionHeight / 2.0 + rightExtension);
					break;
				}
			}
			Segment2D minEdge = b.PlanSegment.Offset(minOffset);
			Segment2D maxEdge = b.PlanSegment.Offset(maxOffset);
			List<Point2D> extentPoints = new List<Point2D>();
			// Same end-vertex rule as the section band, but without the projection test.
			if (!AnnotationToolCommand.AreEqual2D(b.PlanSegment.P0, minEdge.P0, 1E-07) && !AnnotationToolCommand.AreEqual2D(b.PlanSegment.P0, maxEdge.P0, 1E-07))
			{
				extentPoints.Add(b.PlanSegment.P0);
			}
			extentPoints.Add(minEdge.P0);
			extentPoints.Add(minEdge.P1);
			if (!AnnotationToolCommand.AreEqual2D(b.PlanSegment.P1, minEdge.P1, 1E-07) && !AnnotationToolCommand.AreEqual2D(b.PlanSegment.P1, maxEdge.P1, 1E-07))
			{
				extentPoints.Add(b.PlanSegment.P1);
			}
			extentPoints.Add(maxEdge.P1);
			extentPoints.Add(maxEdge.P0);
			b.EndRegion = Region.CreatePolygon(extentPoints.ToArray<Point2D>());
		}
		catch
		{
		}
	}

	private IEnumerable<Point3D> GetEntityVertices(ContourPath b)
	{
		// The path key is the spec of the first item from GetItems; First() throws when there are
		// none.
		return ((Entity)b.GetPaths()[this.GetItems().First<FrameAnalysis>().GetSpec()]).Vertices;
	}

	/// <summary>
	/// True only for a FramePlanItem keyed by a NodeMerger for which some ElementRefs entry has
	/// this member as its solverSettings.
	/// </summary>
	private bool IsLinkedToElementRef(StructuralMember b)
	{
		RegionBuilder2.OwnerMatcher ownerMatcher = new RegionBuilder2.OwnerMatcher();
		ownerMatcher.Owner = b;
		return ownerMatcher.Owner is FramePlanItem && ownerMatcher.Owner.GetPrimaryKey() is NodeMerger && this.ElementRefs.Any(new Func<SolverBase, bool>(ownerMatcher.IsOwnedBy));
	}

	/// <summary>
	/// Captured state for level and label filters; the Func fields are there to keep built
	/// delegates for reuse.
	/// </summary>
	private sealed class FilterContext
	{
		public int MinLevel;

		public int TopLevel;

		public int TopMargin;

		public string[] PrimaryNames;

		public string[] SecondaryNames;

		public Func<FrameAnalysis, bool> LevelPredicate;

		public Func<PowerLawLoad, bool> PrimaryLayerPredicate;

		public Func<PowerLawLoad, bool> PrimaryFlagPredicate;

		public Func<PowerLawLoad, bool> SecondaryLayerPredicate;

		public Func<PowerLawLoad, bool> SecondaryFlagPredicate;

		/// <summary>
		/// The range is half-open: above MinLevel, up to TopLevel − TopMargin. Example: MinLevel 0,
		/// TopLevel 10 and TopMargin 2 accept ordinals 1 to 8.
		/// </summary>
		internal bool IsInLevelRange(FrameAnalysis b)
		{
			if (b.Ordinal > this.MinLevel)
			{
				return b.Ordinal <= this.TopLevel - this.TopMargin;
			}
			return false;
		}

		/// <summary>
		/// An exact label match counts only if the load has at least one position flag (left, mid
		/// or right).
		/// </summary>
		internal bool MatchesPrimaryNamesStyleOne(PowerLawLoad b)
		{
			LayerNameContext layerNameContext = new LayerNameContext();
			layerNameContext.document = b;
			return this.PrimaryNames.Any<string>(new Func<string, bool>(layerNameContext.MatchesName)) && (layerNameContext.document.HasLeftPos || layerNameContext.document.HasMidPos || layerNameContext.document.HasRightPos);
		}

		/// <summary>
		/// Case-insensitive ordinal label match, and at least one rotation flag must be set.
		/// </summary>
		internal bool MatchesPrimaryNamesStyleTwo(PowerLawLoad b)
		{
			LayerFlagContext layerFlagContext = new LayerFlagContext();
			layerFlagContext.document = b;
			return this.PrimaryNames.Any<string>(new Func<string, bool>(layerFlagContext.NameEqualsIgnoreCase)) && (layerFlagContext.document.HasLeftRot || layerFlagContext.document.HasMidRot || layerFlagContext.document.HasRightRot);
		}

		/// <summary>
		/// Same test as MatchesPrimaryNamesStyleOne, against SecondaryNames.
		/// </summary>
		internal bool MatchesSecondaryNamesStyleOne(PowerLawLoad b)
		{
			NameCheck nameCheck = new NameCheck();
			nameCheck.document = b;
			return this.SecondaryNames.Any<string>(new Func<string, bool>(nameCheck.NameMatches)) && (nameCheck.document.HasLeftPos || nameCheck.document.HasMidPos || nameCheck.document.HasRightPos);
		}

		/// <summary>
		/// Exact label match against SecondaryNames, with at least one rotation flag set.
		/// </summary>
		internal bool MatchesSecondaryNamesStyleTwo(PowerLawLoad b)
		{
			NameMatcher nameMatcher = new NameMatcher();
			nameMatcher.document = b;
			return this.SecondaryNames.Any<string>(new Func<string, bool>(nameMatcher.NameEquals)) && (nameMatcher.document.HasLeftRot || nameMatcher.document.HasMidRot || nameMatcher.document.HasRightRot);
		}
	}

	// The captures of the four name tests above: the load whose label the names are matched against.
	private sealed class LayerNameContext
	{
		public PowerLawLoad document;

		internal bool MatchesName(string b)
		{
			return b == this.document.Label;
		}
	}

	private sealed class LayerFlagContext
	{
		public PowerLawLoad document;

		internal bool NameEqualsIgnoreCase(string b)
		{
			return string.Equals(b, this.document.Label, StringComparison.OrdinalIgnoreCase);
		}
	}

	private sealed class NameCheck
	{
		public PowerLawLoad document;

		internal bool NameMatches(string b)
		{
			return b == this.document.Label;
		}
	}

	private sealed class NameMatcher
	{
		public PowerLawLoad document;

		internal bool NameEquals(string b)
		{
			return b == this.document.Label;
		}
	}

	private sealed class MatchContext
	{
		public HatchFill ReferenceBody;

		public ConnectionContext Connection;

		public Func<HatchFill, bool> BodyPredicate;

		internal bool IsDifferentBodySameGroup(HatchFill b)
		{
			// Accepts any body other than ReferenceBody (by !=) whose CharacteristicLength is
			// exactly equal, so bodies group only on identical values.
			return b != this.ReferenceBody && this.ReferenceBody.CharacteristicLength == b.CharacteristicLength;
		}
	}

	private sealed class SectionStatsUpdater
	{
		public int RecalcMode;

		public CacheStore Samples;

		/// <summary>
		/// Reduces the samples between the storey's residual and the next storey's elevation (or
		/// its own elevation when there is no Child). Depth gets the total weight; Width and Height
		/// get the weighted centroid, and keep their old values when the weight is 1e-5 or less.
		/// Spacing and Weight get the X and Y extents of the storey's own samples. A nonzero
		/// RecalcMode solves deflection first. Any exception shows a message box.
		/// </summary>
		internal void UpdateSectionStats(FrameAnalysis b)
		{
			SectionTarget sectionTarget = new SectionTarget();
			sectionTarget.Frame = b;
			try
			{
				if (this.RecalcMode != 0)
				{
					sectionTarget.Frame.SolveDeflection();
				}
				RangeFilter rangeFilter = new RangeFilter();
				double totalWeight = 0.0;
				double weightedX = 0.0;
				double weightedY = 0.0;
				double elevation = sectionTarget.Frame.GetElevation();
				rangeFilter.LowerBound = sectionTarget.Frame.GetResidual();
				rangeFilter.UpperBound = sectionTarget.Frame.GetElevation();
				if (sectionTarget.Frame.Child != null)
				{
					rangeFilter.UpperBound = sectionTarget.Frame.Child.GetElevation();
				}
				double spanAbove = rangeFilter.UpperBound - elevation;
				double spanBelow = elevation - rangeFilter.LowerBound;
				// The range delegate is built on first use and then kept in RangePredicate.
				foreach (KeyValuePair<PointKey, double> sample in this.Samples.plainCache.Where(rangeFilter.RangePredicate ?? (rangeFilter.RangePredicate = new Func<KeyValuePair<PointKey, double>, bool>(rangeFilter.IsWithinRange))))
				{
					if (sample.Key.GetZ() <= elevation)
					{
						// The weight falls off linearly with distance below the elevation.
						// Example: elevation 3, lower bound 0, sample at Z 1.5 with value 10 gives
						// 10 × (1 − 1.5/3) = 5. A span of 0.1 or less uses the full value.
						double belowWeight = ((spanBelow > 0.1) ? (sample.Value * (1.0 - (elevation - sample.Key.GetZ()) / spanBelow)) : sample.Value);
						totalWeight += belowWeight;
						weightedX += belowWeight * sample.Key.GetX();
						weightedY += belowWeight * sample.Key.GetY();
					}
					else
					{
						// Same taper above the elevation, reaching zero at the upper bound; a span
						// of 0.1 or less uses the full value.
						double aboveWeight = ((spanAbove > 0.1) ? (sample.Value * (1.0 - (sample.Key.GetZ() - elevation) / spanAbove)) : sample.Value);
						totalWeight += aboveWeight;
						weightedX += aboveWeight * sample.Key.GetX();
						weightedY += aboveWeight * sample.Key.GetY();
					}
				}
				sectionTarget.Frame.Depth = totalWeight;
				if (totalWeight > 1E-05)
				{
					sectionTarget.Frame.Width = weightedX / totalWeight;
					sectionTarget.Frame.Height = weightedY / totalWeight;
				}
				(double, double)[] points = this.Samples.plainCache.Where(new Func<KeyValuePair<PointKey, double>, bool>(sectionTarget.IsRelevantSample)).Select(delegate(KeyValuePair<PointKey, double> entry)
				{
					return new ValueTuple<double, double>(entry.Key.GetX(), entry.Key.GetY());
				}).ToArray<ValueTuple<double, double>>();
				if (CollectionHelpers.HasAny<(double, double)>(points))
				{
					// Spacing takes its maximum through DelegateCache's ReadFirstDouble and its
					// minimum from Item1 (X); Weight is the Y range. With no samples both become
					// 0.
					sectionTarget.Frame.Spacing = points.Select(new Func<(double, double), double>(DelegateCache.Instance.ReadFirstDouble)).Max() - points.Select(new Func<(double, double), double>(delegate((double, double) point)
					{
						return point.Item1;
					})).Min();
					sectionTarget.Frame.Weight = points.Select(new Func<(double, double), double>(delegate((double, double) point)
					{
						return point.Item2;
					})).Max() - points.Select(new Func<(double, double), double>(delegate((double, double) point)
					{
						return point.Item2;
					})).Min();
				}
				else
				{
					sectionTarget.Frame.Spacing = 0.0;
					sectionTarget.Frame.Weight = 0.0;
				}
			}
			catch
			{
				System.Windows.MessageBox.Show(StringDecoder.GetString(995001597));
			}
		}
	}

	// The outer scope of the body matching of the build: MatchContext keeps a link to it, its
	// own test reads nothing from it.
	private sealed class ConnectionContext
	{
		public RegionBuilder2 Owner;
	}

	// The outer scope of the storey statistics of the build: the masses gathered at points of
	// the model (FrameAnalysis.ApplyLoadCase fills them).
	private sealed class CacheStore
	{
		public Dictionary<PointKey, double> plainCache = new Dictionary<PointKey, double>();
	}

	// The capture of one storey of UpdateSectionStats: the samples that lie in the storey's own
	// height (above its residual, up to its elevation) give its plan extents.
	private sealed class SectionTarget
	{
		public FrameAnalysis Frame;

		internal bool IsRelevantSample(KeyValuePair<PointKey, double> b)
		{
			return b.Key.GetZ() > this.Frame.GetResidual() && b.Key.GetZ() <= this.Frame.GetElevation();
		}
	}

	// The outer capture of the face end tests: the builder (its PlanarDistance) and the distance
	// under which a beam end counts as at a face corner.
	private sealed class DistanceContext
	{
		public RegionBuilder2 owner;

		public double epsilon;
	}

	private sealed class GroupItemState
	{
		public PlanarRegion TargetSection;

		public GroupScope Context;

		internal bool MatchesSection(FramePlanItem b)
		{
			// Uses the Centerline that BuildWallPolygons assigns, so it needs that build to have
			// run for the item.
			return this.Context.Holder.Owner.IsLineInsideOutline(this.TargetSection, b.Centerline);
		}
	}

	private sealed class EndpointFilter
	{
		public DynamicValue Face;

		public DistanceContext Distance;

		/// <summary>
		/// Uses a strict plan-distance test against epsilon. Both tests measure from the item's
		/// start point; they differ only in the face corner used, point 0 or point 1.
		/// </summary>
		internal bool IsNearStartPoint(FramePlanItem b)
		{
			return this.Distance.owner.PlanarDistance(this.Face.GetPointList()[0], b.GetStartPoint()) < this.Distance.epsilon;
		}

		internal bool IsNearEndPoint(FramePlanItem b)
		{
			return this.Distance.owner.PlanarDistance(this.Face.GetPointList()[1], b.GetStartPoint()) < this.Distance.epsilon;
		}
	}

	private sealed class RegionFilter
	{
		public RegionHatch Probe;

		public Func<Region, bool> RegionPredicate;

		public Func<RegionEntry, bool> BoundaryPredicate;

		/// <summary>
		/// Only profiles with a positive stepDepth are searched; the point test is built once and
		/// kept in RegionPredicate.
		/// </summary>
		internal bool HasRegionContaining(RegionProfile b)
		{
			if (b.stepDepth > 0.0)
			{
				return b.sourceRegions.Any<Region>(this.RegionPredicate ?? (this.RegionPredicate = new Func<Region, bool>(this.IsPointInsideRegion)));
			}
			return false;
		}

		internal bool IsPointInsideRegion(Region b)
		{
			return b.IsPointInside(this.Probe.BasePoint);
		}

		internal bool HasBoundaryContaining(HatchFill b)
		{
			// Only fills with a positive Density are searched; the boundary test is kept in
			// BoundaryPredicate once built.
			if (b.Density > 0.0)
			{
				return b.Regions.Any<RegionEntry>(this.BoundaryPredicate ?? (this.BoundaryPredicate = new Func<RegionEntry, bool>(this.IsPointInsideBoundary)));
			}
			return false;
		}

		internal bool IsPointInsideBoundary(RegionEntry b)
		{
			return b.GetRegion().IsPointInside(this.Probe.BasePoint);
		}
	}

	private sealed class RangeFilter
	{
		public double LowerBound;

		public double UpperBound;

		public Func<KeyValuePair<PointKey, double>, bool> RangePredicate;

		/// <summary>
		/// Half-open interval: a sample exactly at LowerBound is excluded, one exactly at
		/// UpperBound is included.
		/// </summary>
		internal bool IsWithinRange(KeyValuePair<PointKey, double> b)
		{
			return b.Key.GetZ() > this.LowerBound && b.Key.GetZ() <= this.UpperBound;
		}
	}

	private sealed class RegionExpansion
	{
		public RegionProfile Source;

		internal (Region, double, double, double) CreateRegionTuple(Region b)
		{
			// Pairs the region with the source profile's stepWidth, leadOut and stepDepth, in that
			// order.
			return new ValueTuple<Region, double, double, double>(b, this.Source.stepWidth, this.Source.leadOut, this.Source.stepDepth);
		}
	}

	private sealed class TargetFilter
	{
		public (double, Point2D, double, Point2D, bool, bool)? Target;

		internal bool IsNearTarget(double b)
		{
			// Reading Target.Value throws if Target has no value; the match tolerance is 0.01.
			return AnnotationToolCommand.AreClose(b, this.Target.Value.Item1, 0.01);
		}
	}

	private sealed class PointMatcher
	{
		public PlacedPoint Source;

		internal bool MatchesSourcePoint((Point3D, RegionBuilder) b)
		{
			// Compares plan X and Y only, within 1e-7; Z is ignored.
			return AnnotationToolCommand.AreEqual2D(b.Item1.X, b.Item1.Y, this.Source.GetAnchor().X, this.Source.GetAnchor().Y, 1E-07);
		}
	}

	private sealed class AnchorLocator
	{
		public (Point3D, AnchorInfo) Anchor;

		internal bool IsNearAnchorPoint(Point3D b)
		{
			// A full 3D match within 0.01.
			return AnnotationToolCommand.AreEqual3D(this.Anchor.Item1, b, 0.01);
		}

		internal bool IsOnAnchorLine(FramePlanItem b)
		{
			// The anchor point is checked against the item's Axis, with −0.01 and 0.01 passed as
			// the tolerance pair.
			return AnnotationToolCommand.IsPointOnSegment(this.Anchor.Item1, b.Axis, -0.01, 0.01);
		}
	}

	private sealed class LevelMatcher
	{
		public double FirstLevel;

		public double SecondLevel;

		internal bool HasFirstLevel(Node2 b)
		{
			// Exact level equality; nodes whose level differs by rounding do not match.
			return b.Location.GetLevel() == this.FirstLevel;
		}

		internal bool HasSecondLevel(Node2 b)
		{
			return b.Location.GetLevel() == this.SecondLevel;
		}
	}

	private sealed class AngleBucket
	{
		public double TargetAngle;

		internal bool HasMatchingAngle(RegionBuilder2.AngleSection b)
		{
			// Exact equality, so sections are bucketed only when their base angles are
			// bit-identical.
			return b.GetBaseAngle() == this.TargetAngle;
		}
	}

	private sealed class OwnerMatcher
	{
		public StructuralMember Owner;

		internal bool IsOwnedBy(SolverBase b)
		{
			// Compares with ==, so the match is by reference unless the types define their own
			// equality.
			return b.solverSettings == this.Owner;
		}
	}

	internal sealed partial class AngleSection
	{
		private double startOffset;

		private double baseAngle;

		private List<(PipeSegment, double, GraphNode, GraphNode)> segments;

		private devDept.Geometry.Plane plane;

		private bool closedLoop;

		private double leftExtent;

		private double rightExtent;

		private double topExtent;

		private double height;

		private double width;

		private double bottomExtent;

		private double miterLimit;

		private double cornerRadius;

		private double taper;

		private double sweepAngle;

		private List<Point2D> outline;

		/// <summary>
		/// Folds any angle into [0, π/2]. Example: −2.5 becomes 2.5, then π − 2.5 ≈ 0.64.
		/// </summary>
		private double NormalizeAngle(double b)
		{
			b = Math.Abs(b);
			if (b > 1.5707963267948966)
			{
				b = 3.141592653589793 - b;
			}
			return b;
		}

		/// <summary>
		/// Returns the slope in degrees, from 0 to 90, using absolute X and Y differences. Anything
		/// above 89° is returned as 0, so near-vertical segments count as level. Example: dx 1 and
		/// dy 1 give 45.
		/// </summary>
		private double ComputeSegmentAngle((PipeSegment, double, GraphNode, GraphNode) b)
		{
			double degrees = Math.Abs(Math.Atan2(Math.Abs(b.Item4.GetY() - b.Item3.GetY()), Math.Abs(b.Item4.GetX() - b.Item3.GetX()))) * 180.0 / 3.141592653589793;
			if (degrees > 89.0)
			{
				degrees = 0.0;
			}
			return degrees;
		}

		/// <summary>
		/// Takes every start node in Segments that lies more than 1 unit from both e and i. For
		/// each, it finds the entry in b ending at that node and the entry starting there, matched
		/// by reference. Every such joint gets an entry in m, even an empty one. The chain is
		/// walked only when both entries exist, since a missing one is a default tuple with a null
		/// Item3.
		/// </summary>
		private void LayoutJoints(List<(PipeSegment, double, GraphNode, GraphNode)> b, Point2D e, Point2D i, List<(Point2D, List<Point2D>)> m)
		{
			AngleSection.SegmentFilter segmentFilter = new AngleSection.SegmentFilter();
			segmentFilter.StartPoint = e;
			segmentFilter.EndPoint = i;
			foreach (GraphNode joint in (from segment in this.Segments
				select segment.Item3 into node
				where segmentFilter.IsNotJointPoint(node)
				select node).ToArray<GraphNode>())
			{
				AngleSection.VertexMatcher vertexMatcher = new AngleSection.VertexMatcher();
				vertexMatcher.JointRef = joint;
				(PipeSegment, double, GraphNode, GraphNode) incoming = (from entry in b
					where vertexMatcher.MatchesAsEnd(entry)
					select entry).FirstOrDefault<(PipeSegment, double, GraphNode, GraphNode)>();
				(PipeSegment, double, GraphNode, GraphNode) outgoing = (from entry in b
					where vertexMatcher.MatchesAsStart(entry)
					select entry).FirstOrDefault<(PipeSegment, double, GraphNode, GraphNode)>();
				List<Point2D> offsets = new List<Point2D>();
				m.Add(new ValueTuple<Point2D, List<Point2D>>(vertexMatcher.JointRef.Position(), offsets));
				if (incoming.Item3 != null && outgoing.Item3 != null)
				{
					this.ExtendJointChain(vertexMatcher.JointRef, incoming, outgoing, offsets, null);
				}
			}
		}

		/// <summary>
		/// Walks outward from a joint one segment at a time, recursively. The edges are the joint's
		/// edges plus its pending edges, minus the starting pair and the segments already visited
		/// in p. The walk goes on only while exactly one candidate remains, so a branch or a dead
		/// end stops it. p keeps it from stepping back onto a segment.
		/// </summary>
		private void ExtendJointChain(GraphNode b, (PipeSegment, double, GraphNode, GraphNode) e, (PipeSegment, double, GraphNode, GraphNode) i, List<Point2D> m, List<PipeSegment> p)
		{
			AngleSection.NeighborContext neighborContext = new AngleSection.NeighborContext();
			neighborContext.Joint = b;
			if (p == null)
			{
				p = new List<PipeSegment>();
			}
			IEnumerable<PipeSegment> edges = neighborContext.Joint.GetEdges().Concat(neighborContext.Joint.GetPendingEdges()).Except(new PipeSegment[]
			{
				e.Item1,
				i.Item1
			}).Except(p);
			neighborContext.PreviousJoint = e.Item3;
			neighborContext.NextJoint = i.Item4;
			IEnumerable<PipeSegment> candidates = edges.Where(new Func<PipeSegment, bool>(neighborContext.IsCandidate));
			if (candidates.Count<PipeSegment>() == 1)
			{
				// The next node is the candidate's far end: the end node if its start is within 1
				// unit of the current joint, otherwise the start node.
				GraphNode nextNode = (candidates.First<PipeSegment>().GetStartNode().Position().DistanceTo(b.Position()) <= 1.0 ? candidates.First<PipeSegment>().GetEndNode() : candidates.First<PipeSegment>().GetStartNode());
				this.AddJointOffsets(b, nextNode, candidates.First<PipeSegment>(), e.Item1, i.Item1, m);
				p.Add(candidates.First<PipeSegment>());
				this.ExtendJointChain(nextNode, e, i, m, p);
			}
		}

		/// <summary>
		/// Adds the next node's position to r. It then builds a direction by turning the base-angle
		/// line about a horizontal axis by the walk's heading plus a quarter turn. The owning
		/// face's normal is flipped when it lies more than 90° from that direction. Neighbour
		/// entries are added only when i's owner is a DynamicValue.
		/// </summary>
		private void AddJointOffsets(GraphNode b, GraphNode e, PipeSegment i, PipeSegment m, PipeSegment p, List<Point2D> r)
		{
			GraphNode fromNode = b;
			GraphNode toNode = e;
			r.Add(e.Position());
			double angle = Math.Atan2(toNode.GetY() - fromNode.GetY(), toNode.GetX() - fromNode.GetX()) + 1.5707963267948966;
			Line baseLine = new Line(0.0, 0.0, 0.0, Math.Cos(this.GetBaseAngle()), Math.Sin(this.GetBaseAngle()), 0.0);
			Line rotatedLine = baseLine.Clone() as Line;
			Vector3D axis = Vector3D.Cross(baseLine.Direction, Vector3D.AxisZ);
			rotatedLine.Rotate(angle, axis);
			Vector3D direction = rotatedLine.Direction;
			DynamicValue owner = i.GetOwner() as DynamicValue;
			if (owner != null)
			{
				Vector3D normal = owner.Normal;
				if (Math.Cos(Vector3D.AngleBetween(owner.Normal, direction)) < 0.0)
				{
					normal = -1.0 * normal;
				}
				DynamicValue previousOwner = m.GetOwner() as DynamicValue;
				if (previousOwner != null)
				{
					// The incoming segment's owner is stored with the normal, and the outgoing
					// segment's owner with the negated normal, so the two sides face opposite
					// ways.
					owner.NeighborOffsets.Add(new ValueTuple<DynamicValue, double, Vector3D>(previousOwner, this.baseAngle, normal));
				}
				DynamicValue nextOwner = p.GetOwner() as DynamicValue;
				if (nextOwner != null)
				{
					owner.Neighbors.Add(new ValueTuple<DynamicValue, double, Vector3D>(nextOwner, this.baseAngle, -1.0 * normal));
				}
			}
		}

		public double GetStartOffset()
		{
			return this.startOffset;
		}

		public void SetStartOffset(double b)
		{
			this.startOffset = b;
		}

		public double Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}

		public double GetWidth()
		{
			return this.width;
		}

		public void SetWidth(double b)
		{
			this.width = b;
		}

		public double GetMiterLimit()
		{
			return this.miterLimit;
		}

		public void SetMiterLimit(double b)
		{
			this.miterLimit = b;
		}

		public double GetCornerRadius()
		{
			return this.cornerRadius;
		}

		public void SetCornerRadius(double b)
		{
			this.cornerRadius = b;
		}

		public double GetSweepAngle()
		{
			return this.sweepAngle;
		}

		public void SetSweepAngle(double b)
		{
			this.sweepAngle = b;
		}

		public double GetTaper()
		{
			return this.taper;
		}

		public void SetTaper(double b)
		{
			this.taper = b;
		}

		internal List<(PipeSegment, double, GraphNode, GraphNode)> Segments
		{
			get
			{
				return this.segments;
			}
			set
			{
				this.segments = value;
			}
		}

		public double GetBaseAngle()
		{
			return this.baseAngle;
		}

		public void SetBaseAngle(double b)
		{
			this.baseAngle = b;
		}

		public bool IsClosedLoop()
		{
			return this.closedLoop;
		}

		public void SetClosedLoop(bool b)
		{
			this.closedLoop = b;
		}

		public devDept.Geometry.Plane GetPlane()
		{
			return this.plane;
		}

		public void SetPlane(devDept.Geometry.Plane b)
		{
			this.plane = b;
		}

		public List<Point2D> GetOutline()
		{
			return this.outline;
		}

		public void SetOutline(List<Point2D> b)
		{
			this.outline = b;
		}

		/// <summary>
		/// The first value is the absolute X difference, not the full length; the second is the
		/// folded angle. Example: from (0,0) to (3,4) it gives (3, ≈0.927).
		/// </summary>
		private (double, double) GetSegmentLengthAndAngle((PipeSegment, double, GraphNode, GraphNode) b)
		{
			return new ValueTuple<double, double>(Math.Abs(b.Item4.GetX() - b.Item3.GetX()), this.NormalizeAngle(Math.Atan2(b.Item4.GetY() - b.Item3.GetY(), b.Item4.GetX() - b.Item3.GetX())));
		}

		/// <summary>
		/// Returns degrees with the 89° cutoff, unlike the radian fold in GetSegmentLengthAndAngle.
		/// </summary>
		private double GetSegmentAngle((PipeSegment, double, GraphNode, GraphNode) b)
		{
			return this.ComputeSegmentAngle(b);
		}

		// The capture of ExtendJointChain: the joint the chain stands at and the far ends of the
		// pair of segments it started from. A candidate is a segment that leaves the joint (one
		// end within 1 unit of it, as the walk measures) and does not run back to either end of
		// the pair.
		internal sealed class NeighborContext
		{
			public GraphNode Joint;

			public GraphNode PreviousJoint;

			public GraphNode NextJoint;

			internal bool IsCandidate(PipeSegment b)
			{
				Point2D start = b.GetStartNode().Position();
				Point2D end = b.GetEndNode().Position();
				Point2D joint = this.Joint.Position();
				if (!(start.DistanceTo(joint) <= 1.0) && !(end.DistanceTo(joint) <= 1.0))
				{
					return false;
				}
				Point2D far = start.DistanceTo(joint) <= 1.0 ? end : start;
				return !(this.PreviousJoint != null && far.DistanceTo(this.PreviousJoint.Position()) <= 1.0) && !(this.NextJoint != null && far.DistanceTo(this.NextJoint.Position()) <= 1.0);
			}
		}

		internal sealed class SegmentFilter
		{
			public Point2D StartPoint;

			public Point2D EndPoint;

			internal bool IsNotJointPoint(GraphNode b)
			{
				// True only when the node lies more than 1 unit from both points; being within 1
				// unit of either counts as that point.
				return !(this.StartPoint.DistanceTo(b.Position()) <= 1.0) && !(this.EndPoint.DistanceTo(b.Position()) <= 1.0);
			}
		}

		internal sealed class VertexMatcher
		{
			public GraphNode JointRef;

			internal bool MatchesAsEnd((PipeSegment, double, GraphNode, GraphNode) b)
			{
				// Nodes are compared by reference, so a distinct node at the same position does
				// not match.
				return b.Item4 == this.JointRef;
			}

			internal bool MatchesAsStart((PipeSegment, double, GraphNode, GraphNode) b)
			{
				return b.Item3 == this.JointRef;
			}
		}

		[Serializable]
		internal sealed partial class CachedSelectors
		{
			public static readonly AngleSection.CachedSelectors Instance = new AngleSection.CachedSelectors();

			public static Func<Point3D, double> Point3DX;

			public static Func<Point3D, double> Point3DY;

			public static Func<(PipeSegment, double, GraphNode, GraphNode), Point2D> SegmentStart;

			public static Func<Point2D, bool> IsFinitePoint;

			public static Func<Point2D, double> PointXValue;

			public static Func<(double, double), bool> IsValidPair;

			public static Func<(double, double), double> PairFirst;

			public static Func<Point2D, double> PointYValue;

			public static Func<Point2D, double> PointLength;

			public static Func<Point2D, double> PointAngle;

			public static Func<(PipeSegment, double, GraphNode, GraphNode), GraphNode> SegmentJoint;

			internal double ReadPointX(Point3D b)
			{
				return b.X;
			}

			internal double ReadPointXValue(Point3D b)
			{
				return b.X;
			}

			/// <summary>
			/// Returns the position of the start node (Item3).
			/// </summary>
			internal Point2D GetSegmentStart((PipeSegment, double, GraphNode, GraphNode) b)
			{
				return b.Item3.Position();
			}
		}
	}
}
