/*
 * Cuts openings out of each wall's outer region and builds hatch segments for the results, one
 * wall group per level at a time. For each wall, the frame members of the same level are filtered
 * against the wall, and their regions are subtracted from the wall's outer region. The model's
 * regions at that level are also subtracted when the model holds that level. When the wall's
 * finish is a CurvedEntity, the model's lines at that level are brought into the wall's frame and
 * hatched within every region left in Holes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper {
	private sealed partial class GroupArrayHolder {
		internal void BuildRegionLines(IGrouping<double, DynamicValue> b) {
			GroupItemState l;
			GroupScope j = new GroupScope();
			j.Holder = this;
			j.Group = b;
			
			foreach (DynamicValue i in j.Group) {
				l = new GroupItemState();
				l.Context = j;
				FramePlanItem[] alps = new FramePlanItem[0];
				l.TargetSection = new PlanarRegion(i.OuterRegion);
				
				Line rebarLine;
				// The level test is built once per group and then reused. Only the first frame
				// group whose key equals the wall group's key is used. If there is none, alps
				// stays empty and nothing is cut.
				IGrouping<double, FramePlanItem> val = LineGroups.Where(l.Context.SameLevelTest ?? (l.Context.SameLevelTest = l.Context.IsSameLevel)).FirstOrDefault();
				if (val != null) {
					alps = val.Where(l.MatchesSection).ToArray();
				}
				
				List<Region> list = new List<Region>();
				if (i.GetOwnerModel().RegionsByLevel.ContainsKey(l.Context.Group.Key)) {
					list.AddRange(i.GetOwnerModel().RegionsByLevel[l.Context.Group.Key]);
				}
				
				// Both subtractions use a tolerance of 1E-05. Regions that fail the HasValue or
				// HasSecondaryRegion test are dropped before subtracting.
				i.Regions2 = AnnotationToolCommand.SubtractRegions(new Region[] { i.OuterRegion }, (from acc in alps select DelegateCache.Instance.PrimaryRegion(acc)).Where((Region acc) => DelegateCache.Instance.HasValue(acc)), 1E-05, false)
					.ToArray();
				i.Holes = AnnotationToolCommand.SubtractRegions(new Region[] { i.OuterRegion }, ((from acc in alps select DelegateCache.Instance.SecondaryRegion(acc)).Concat(list)).Where((Region acc) => DelegateCache.Instance.HasSecondaryRegion(acc)), 1E-05, false)
					.ToArray();

				CurvedEntity val2 = i.GetFinish() as CurvedEntity;
				double width;
				bool isXdirWall;
				bool isYdirWall;
				
				// A finish that is not a CurvedEntity still gets Regions2 and Holes, but no
				// boundary segments are added.
				if (val2 != null) {
					width = i.GetOwnerModel().ResolveCached(val2, CurvedEntity.WallWidth);
					double dim1 = i.GetOwnerModel().ResolveCached(val2, CurvedEntity.GridSeparation);
					double dim2 = i.GetOwnerModel().ResolveCached(val2, CurvedEntity.GridOffset);
					isXdirWall = i.GetOwnerModel().ResolveCached(val2, CurvedEntity.IsXDirectionWall);
					isYdirWall = i.GetOwnerModel().ResolveCached(val2, CurvedEntity.IsYDirectionWall);
					// X-direction walls always use a width of 200.0, whatever WallWidth holds.
					if (isXdirWall) {
						width = 200.0;
					}
					
					List<Line> list2 = new List<Line>();
					if (i.GetOwnerModel().LinesByLevel.ContainsKey(l.Context.Group.Key)) {
						// The rotation angle is the wall offset negated and converted from degrees
						// to radians, so an offset of 90 gives −π/2 about Z through the origin.
						// The rotation is applied before the translation, and this order matters.
						Rotation trans1 = new Rotation(0 - i.GetOffset() * Math.PI / 180.0, Vector3D.AxisZ, new Point3D(0.0, 0.0, 0.0));
						Translation trans2 = new Translation(0 - i.Bulge, 0 - i.Sweep, 0.0);
						foreach (Line legRebar in i.GetOwnerModel().LinesByLevel[l.Context.Group.Key]) {
							// The lines are cloned so the model's own lines are never transformed.
							rebarLine = (Line)legRebar.Clone();
							rebarLine.TransformBy(trans1);
							rebarLine.TransformBy(trans2);
							list2.Add(rebarLine);
						}
					}
					
					// Segments are appended, so a second call on the same wall adds to the
					// segments it already holds.
					foreach (Region region in i.Holes) {
						i.BoundarySegments.AddRange(Owner.GetHatchSegments(list2, region, width, dim1, dim2, i.GetOffset() * Math.PI / 180.0, i.Bulge, i.Sweep, isYdirWall, !isXdirWall && isYdirWall));
					}
				}
			}
		}
	}

	// The captures of the opening pass: the builder and the frame members grouped by level
	// (the key the walls are grouped by), which BuildRegionLines reads for every wall group.
	private sealed partial class GroupArrayHolder {
		internal RegionBuilder2 Owner;

		internal IEnumerable<IGrouping<double, FramePlanItem>> LineGroups;
	}

	// The capture of one wall group of BuildRegionLines: the holder,
	// the group and the cached test that picks the frame group of the same level (IsSameLevel).
	private sealed class GroupScope {
		public GroupArrayHolder Holder;

		public IGrouping<double, DynamicValue> Group;

		public Func<IGrouping<double, FramePlanItem>, bool> SameLevelTest;


		/// <summary>
		/// Levels are compared by exact double equality, so 3.0 and 3.0000001 count as different
		/// levels.
		/// </summary>
		internal bool IsSameLevel(IGrouping<double, FramePlanItem> b) {
			return b.Key == this.Group.Key;
		}
	}
}
