/*
 * Builds a quantity takeoff report from a set of structural elements and saves it as a Word or
 * Excel file, in PDF or native format. D_Metreh works out one scale factor per element, or per
 * segment or sweep region, from its geometry. Depending on the element kind this is a length, a
 * slanted length, an averaged height, a sloped area, a depth or a scale. It then asks the element
 * for its result bags and multiplies each bag's first and second values by that factor into
 * labelled rows. The rows are grouped into six tables and written either into a Word document with
 * a model snapshot or into worksheets of a workbook.
 */
using Aspose.Cells;
using Aspose.Words;
using devDept.Geometry;
using Fluent;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        /// <summary>
        /// The path receives the saved file. isExcell chooses the workbook over the Word document,
        /// and isPdf chooses PDF over the native format. Every element in the sequence is visited
        /// once, in order, and the rows it adds keep that order until they are grouped.
        /// </summary>
        private void D_Metreh(string path, bool isPdf, bool isExcell, IEnumerable<StructuralMember> elements)
        {
            // Collects every row produced below. All six report tables are later filtered and
            // grouped out of this single list, so a row's label and its pairs decide which table
            // it appears in.
            List<PropertyBag> results = new List<PropertyBag>();
            // These labels are decoded once and reused for every row and as table column
            // arguments. resultType is the key whose value the inline filters and the first two
            // report groupings compare against.
            string areaVolume = StringDecoder.GetString(994784725);
            string areaSurface = StringDecoder.GetString(994822063);
            string areaSurfaceMold = StringDecoder.GetString(994804477);
            string areaSurfaceBottom = StringDecoder.GetString(994832168);
            string resultType = StringDecoder.GetString(994810521);

            // An element first goes through one chain of type tests, where only the first matching
            // branch runs. It then goes through the separate BoundedGeometryItem test, so one
            // element can add rows from both parts.
            foreach (StructuralMember element in elements)
            {
                // Frame plan items are scaled by their own Length. The cached filter delegates
                // below each select one subset of the section's results.
                FramePlanItem framePlan = element as FramePlanItem;
                if (framePlan != null)
                {
                    // The section's results are queried once and the same sequence is filtered
                    // three times. An item that matches more than one filter produces one row per
                    // match.
                    IEnumerable<PropertyBag> areaItems = framePlan.EvaluateQuery(framePlan.GetSection(), new QueryKey[] { CalcerBase.ResultsKey });

                    // The `??` assignment builds the filter delegate on first use and stores it in
                    // DelegateCache, so later elements and calls reuse the same instance.
                    foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem01 ?? (DelegateCache.FilterAstItem01 = DelegateCache.Instance.MatchAstItem01)))
                    {
                        // The first value is scaled by 1E-6 times the length and the second value
                        // by the plain length. For example, Length 3000 and a first value of 90000
                        // give 1E-6 * 3000 * 90000 = 270.
                        PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * framePlan.Length * areaItem.GetFirstValue(), framePlan.Length * areaItem.GetSecondValue(), areaItem.ToPairs());
                        results.Add(wi);
                    }

                    // The same shape as the volume rows above, but the first value is scaled by
                    // 0.01 times the length and the row is labelled areaSurfaceMold.
                    foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem02 ?? (DelegateCache.FilterAstItem02 = DelegateCache.Instance.MatchAstItem02)))
                    {
                        PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * framePlan.Length * areaItem.GetFirstValue(), framePlan.Length * areaItem.GetSecondValue(), areaItem.ToPairs());
                        results.Add(wi);
                    }

                    // The lambda builds a one-element pair array for each tested item. HasAllPairs
                    // must find every listed pair on the bag, so here only the resultType value
                    // matters.
                    foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795822)) })))
                    {
                        // This constructor form passes no second value, unlike the rows above.
                        // Only the scaled first value and the copied pairs are supplied.
                        PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * framePlan.Length * areaItem.GetFirstValue(), areaItem.ToPairs());
                        results.Add(wi);
                    }
                }
                else
                {
                    // A DynamicValue takes this branch only when IsSingleLevel or IsMixed holds. A
                    // capped DynamicValue that is neither falls through to the else branch, which
                    // casts it again.
                    DynamicValue mw = element as DynamicValue;
                    if (mw != null && (mw.IsSingleLevel() || mw.IsMixed()))
                    {
                        // The slanted length divides Shift by the cosine of Offset, converted from
                        // degrees to radians. For example, Shift 3 with Offset 60 gives 3 / 0.5 =
                        // 6, and Offset 0 leaves Shift unchanged.
                        double pl = mw.Shift / Math.Cos(mw.Offset * Math.PI / 180);

                        // Results come from the element's finish. Every filter in this branch
                        // except the contour and hatch parts scales by the slanted length computed
                        // above.
                        IEnumerable<PropertyBag> areaItems = mw.EvaluateQuery(mw.GetFinish(), new QueryKey[] { CalcerBase.ResultsKey });

                        // Contour rows are produced only when ContourSegments holds at least one
                        // segment. An empty list skips this block entirely and leaves the
                        // slanted-length rows below as the only ones.
                        if (CollectionHelpers.IsNotEmpty<Segment3D>(mw.ContourSegments))
                        {
                            SectionProperty section = mw.EvaluateQuery(mw.GetPrimaryKey(), new QueryKey[] { IFlaggedElement.SectionKey });
                            IEnumerable<PropertyBag> sectionItems = mw.EvaluateQuery(section, new QueryKey[] { CalcerBase.ResultsKey });

                            // The same result items are re-filtered for each contour segment. A
                            // matching item therefore yields one row per segment, each scaled by
                            // that segment's own Length.
                            foreach (Segment3D segment in mw.ContourSegments)
                            {
                                foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem04 ?? (DelegateCache.FilterAstItem04 = DelegateCache.Instance.MatchAstItem04)))
                                {
                                    // A segment of Length 2500 and a first value of 40000 give
                                    // 1E-6 * 2500 * 40000 = 100. The second value is multiplied by
                                    // 2500 directly.
                                    PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * segment.Length * areaItem.GetFirstValue(), segment.Length * areaItem.GetSecondValue(), areaItem.ToPairs());
                                    results.Add(wi);
                                }

                                foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem05 ?? (DelegateCache.FilterAstItem05 = DelegateCache.Instance.MatchAstItem05)))
                                {
                                    PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * segment.Length * areaItem.GetFirstValue(), segment.Length * areaItem.GetSecondValue(), areaItem.ToPairs());
                                    results.Add(wi);
                                }

                                foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795822)) })))
                                {
                                    PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * segment.Length * areaItem.GetFirstValue(), areaItem.ToPairs());
                                    results.Add(wi);
                                }
                            }
                        }

                        // Hatch segments do not use the result items. Each segment produces at
                        // most one row, and its value is stored as a pair.
                        if (CollectionHelpers.IsNotEmpty<Segment3D>(mw.HatchSegments))
                        {
                            foreach (Segment3D segment in mw.HatchSegments)
                            {
                                // The computed length plus twice the element's Length is rounded
                                // up to the next multiple of 5. For example, 37 + 2 * 4 = 45 stays
                                // 45, while 46 becomes 50.
                                var hbchm = Math.Ceiling((CalcTircheLength(segment, mw.GetOwnerModel().WeightedSegments) + 2 * mw.Length) / 5) * 5;
                                // Totals of 10 or less add no row. Because of the rounding above,
                                // the smallest length that passes is 15.
                                if (hbchm > 10)
                                {
                                    // Both numeric values are fixed at 1. The rounded length is
                                    // scaled by 0.01 and rounded to two decimals, so 45 becomes
                                    // "0.45", and is stored as a string pair next to the finish
                                    // name.
                                    PropertyBag wi = new PropertyBag(areaSurfaceBottom, 1, 1, new[] { (key: resultType, value: StringDecoder.GetString(994795915)), (key: StringDecoder.GetString(994810879), value: Math.Round(hbchm * 0.01, 2).ToString()), (key: StringDecoder.GetString(994795934), value: mw.GetFinish().GetName()) });
                                    results.Add(wi);
                                }
                            }
                        }

                        // These slanted-length rows are added whether or not the contour or hatch
                        // blocks ran. A matching element can therefore contribute both per-segment
                        // and per-element rows.
                        foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem07 ?? (DelegateCache.FilterAstItem07 = DelegateCache.Instance.MatchAstItem07)))
                        {
                            PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                            results.Add(wi);
                        }

                        foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem08 ?? (DelegateCache.FilterAstItem08 = DelegateCache.Instance.MatchAstItem08)))
                        {
                            PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                            results.Add(wi);
                        }

                        // The surface rows scale the first value by 0.0001 times the slanted
                        // length. For example, pl 6 and a first value of 25000 give 15.
                        foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795975)) })))
                        {
                            PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                            results.Add(wi);
                        }

                        foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem10 ?? (DelegateCache.FilterAstItem10 = DelegateCache.Instance.MatchAstItem10)))
                        {
                            PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                            results.Add(wi);
                        }

                        foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795802)) })))
                        {
                            PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                            results.Add(wi);
                        }

                        // Extra rows come from the Finish report items when the primary key is an
                        // EntityRelation. The else-if branch instead uses Texture when the key is
                        // ITagged. Only the first matching test runs, and a null Finish or Texture
                        // skips its branch.
                        if (mw.GetPrimaryKey() is EntityRelation && mw.Finish != null)
                        {
                            // The report items are requested with a store that carries the primary
                            // key under AnnotationToolCommand.Section.
                            IEnumerable<PropertyBag> ress = mw.Finish.GetReportItems(new KeyedValueStore(new (QueryKey, object)[] { (AnnotationToolCommand.Section, mw.GetPrimaryKey()) }));
                            foreach (PropertyBag areaItem in ress.Where(DelegateCache.FilterAstItem12 ?? (DelegateCache.FilterAstItem12 = DelegateCache.Instance.MatchAstItem12)))
                            {
                                PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in ress.Where(DelegateCache.FilterAstItem13 ?? (DelegateCache.FilterAstItem13 = DelegateCache.Instance.MatchAstItem13)))
                            {
                                PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in ress.Where(DelegateCache.FilterAstItem14 ?? (DelegateCache.FilterAstItem14 = DelegateCache.Instance.MatchAstItem14)))
                            {
                                PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }
                        }
                        else if (mw.GetPrimaryKey() is ITagged && mw.Texture != null)
                        {
                            IEnumerable<PropertyBag> ress;

                            // Offset is compared exactly with zero. Only an offset of exactly 0
                            // reads the before items, and any other value, however small, reads
                            // the after items.
                            if (mw.Offset == 0)
                            {
                                ress = mw.Texture.GetBeforeItems(new KeyedValueStore(new (QueryKey, object)[] { (AnnotationToolCommand.Section, mw.GetPrimaryKey()) }));
                            }
                            else
                            {
                                ress = mw.Texture.GetAfterItems(new KeyedValueStore(new (QueryKey, object)[] { (AnnotationToolCommand.Section, mw.GetPrimaryKey()) }));
                            }

                            // Texture rows use the same slanted length as the finish rows. Volume
                            // rows scale by 1E-6 and surface rows by 0.0001.
                            foreach (PropertyBag areaItem in ress.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795834)) })))
                            {
                                PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in ress.Where(DelegateCache.FilterAstItem16 ?? (DelegateCache.FilterAstItem16 = DelegateCache.Instance.MatchAstItem16)))
                            {
                                PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in ress.Where(DelegateCache.FilterAstItem17 ?? (DelegateCache.FilterAstItem17 = DelegateCache.Instance.MatchAstItem17)))
                            {
                                PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * pl * areaItem.GetFirstValue(), pl * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }
                        }
                    }
                    else
                    {
                        DynamicValue capped = element as DynamicValue;
                        // Capped DynamicValue elements are scaled by an area built from their four
                        // corner points, so GetPointList must return at least four points.
                        if (capped != null && capped.IsCapped())
                        {
                            // Each side height is the Z rise between a pair of corner points,
                            // minus Curvature on the left or Turn on the right. For example, Z
                            // values 0 and 3.2 with Curvature 0.2 give a left height of 3.
                            double leftHeight = capped.GetPointList()[3].Z - capped.GetPointList()[0].Z - capped.Curvature;
                            double rightHeight = capped.GetPointList()[2].Z - capped.GetPointList()[1].Z - capped.Turn;
                            // Drop times the mean of the two heights. For example, Drop 4 with
                            // heights 3 and 2 gives 4 * 2.5 = 10.
                            double len = capped.Drop * (leftHeight + rightHeight) / 2;
                            if (capped.Joint != null)
                            {
                                // When a Joint is present, its tax times its total is subtracted.
                                // For example, 0.5 * 2 = 1 turns 10 into 9, and the result can
                                // drop to zero or below.
                                double jointArea = capped.Joint.GetTax() * capped.Joint.GetTotal();
                                len -= jointArea;
                            }

                            // Results come from the capped element's finish. Every row in this
                            // branch is scaled by the reduced value len.
                            IEnumerable<PropertyBag> areaItems = capped.EvaluateQuery(capped.GetFinish(), new QueryKey[] { CalcerBase.ResultsKey });

                            foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem18 ?? (DelegateCache.FilterAstItem18 = DelegateCache.Instance.MatchAstItem18)))
                            {
                                PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * len * areaItem.GetFirstValue(), len * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795834)) })))
                            {
                                PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * len * areaItem.GetFirstValue(), len * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem20 ?? (DelegateCache.FilterAstItem20 = DelegateCache.Instance.MatchAstItem20)))
                            {
                                PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * len * areaItem.GetFirstValue(), len * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem21 ?? (DelegateCache.FilterAstItem21 = DelegateCache.Instance.MatchAstItem21)))
                            {
                                PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * len * areaItem.GetFirstValue(), len * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            // Hatch rows are added only when Hatch is not null. They use the same
                            // len scaling as the finish rows above.
                            if (capped.Hatch != null)
                            {
                                IEnumerable<PropertyBag> ress = capped.Hatch.GetItems(new KeyedValueStore(new (QueryKey, object)[] { (AnnotationToolCommand.Section, capped.GetPrimaryKey()) }));
                                foreach (PropertyBag areaItem in ress.Where(DelegateCache.FilterAstItem22 ?? (DelegateCache.FilterAstItem22 = DelegateCache.Instance.MatchAstItem22)))
                                {
                                    PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * len * areaItem.GetFirstValue(), len * areaItem.GetSecondValue(), areaItem.ToPairs());
                                    results.Add(wi);
                                }

                                foreach (PropertyBag areaItem in ress.Where(DelegateCache.FilterAstItem23 ?? (DelegateCache.FilterAstItem23 = DelegateCache.Instance.MatchAstItem23)))
                                {
                                    PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * len * areaItem.GetFirstValue(), len * areaItem.GetSecondValue(), areaItem.ToPairs());
                                    results.Add(wi);
                                }
                            }
                        }
                        else if (element is BlendedSurfaceBuilder)
                        {
                            // Blended surfaces produce rows per sweep region. Item1 gives the
                            // outline, and Item3 gives the points used to find the region's tilt.
                            BlendedSurfaceBuilder blended = (BlendedSurfaceBuilder)element;
                            foreach (var sweep in blended.SweepRegions)
                            {
                                // The flat area of the outline comes from the points returned by
                                // GetPointsForBb.
                                double regionArea = RegionBuilder2.PolygonArea(sweep.Item1.GetPointsForBb());
                                // The slope stays 0 when no non-collinear point is found below.
                                // The surface then equals the flat area.
                                double slope = 0;
                                // This is the unit direction from the first point to the second,
                                // so Item3 must hold at least two points.
                                Vector3D firstDirection = new Vector3D(sweep.Item3[0], sweep.Item3[1]);
                                firstDirection.Normalize();
                                // The loop searches from the third point onward for the first
                                // point whose direction from the first point is not parallel to
                                // the first direction.
                                for (int k = 2; k < sweep.Item3.Count(); k++)
                                {
                                    Vector3D direction = new Vector3D(sweep.Item3[0], sweep.Item3[k]);
                                    direction.Normalize();
                                    // An absolute dot product of 0.99999 or more means the two
                                    // directions are parallel or anti-parallel. The three points
                                    // would then not define a plane, so the point is skipped.
                                    if (Math.Abs(Vector3D.Dot(firstDirection, direction)) < 0.99999)
                                    {
                                        Plane plane = new Plane(sweep.Item3[0], sweep.Item3[1], sweep.Item3[k]);
                                        // The slope in degrees is 90 minus the angle between the
                                        // plane's normal and the XY plane. For example, a normal
                                        // at 60 degrees from XY gives a slope of 30.
                                        slope = Math.Abs(90 - Math.Abs(plane.AxisZ.AngleFromXY * 180 / Math.PI));
                                        break;
                                    }
                                }

                                // The flat area is divided by the cosine of the slope to get the
                                // sloped area. For example, area 10 at 30 degrees gives 10 / 0.866
                                // ≈ 11.55.
                                double surface = regionArea / Math.Cos(slope * Math.PI / 180);

                                // Results are queried inside the region loop from MaterialInfo.
                                // Every matching item adds one row per sweep region, scaled by
                                // that region's surface.
                                IEnumerable<PropertyBag> areaItems = blended.EvaluateQuery(blended.MaterialInfo, new QueryKey[] { CalcerBase.ResultsKey });

                                foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem24 ?? (DelegateCache.FilterAstItem24 = DelegateCache.Instance.MatchAstItem24)))
                                {
                                    PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * surface * areaItem.GetFirstValue(), surface * areaItem.GetSecondValue(), areaItem.ToPairs());
                                    results.Add(wi);
                                }

                                foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem25 ?? (DelegateCache.FilterAstItem25 = DelegateCache.Instance.MatchAstItem25)))
                                {
                                    PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * surface * areaItem.GetFirstValue(), surface * areaItem.GetSecondValue(), areaItem.ToPairs());
                                    results.Add(wi);
                                }

                                foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem26 ?? (DelegateCache.FilterAstItem26 = DelegateCache.Instance.MatchAstItem26)))
                                {
                                    PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * surface * areaItem.GetFirstValue(), surface * areaItem.GetSecondValue(), areaItem.ToPairs());
                                    results.Add(wi);
                                }

                                foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem27 ?? (DelegateCache.FilterAstItem27 = DelegateCache.Instance.MatchAstItem27)))
                                {
                                    PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * surface * areaItem.GetFirstValue(), surface * areaItem.GetSecondValue(), areaItem.ToPairs());
                                    results.Add(wi);
                                }

                                foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem28 ?? (DelegateCache.FilterAstItem28 = DelegateCache.Instance.MatchAstItem28)))
                                {
                                    PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * surface * areaItem.GetFirstValue(), surface * areaItem.GetSecondValue(), areaItem.ToPairs());
                                    results.Add(wi);
                                }

                                // The hatch pattern report items are requested with the element's
                                // primary key under AnnotationToolCommand.Section and are scaled
                                // by the same region surface.
                                if (blended.HatchPattern != null)
                                {
                                    IEnumerable<PropertyBag> ress = blended.HatchPattern.GetReportItems(new KeyedValueStore(new (QueryKey, object)[] { (AnnotationToolCommand.Section, blended.GetPrimaryKey()) }));
                                    foreach (PropertyBag areaItem in ress.Where(DelegateCache.FilterAstItem29 ?? (DelegateCache.FilterAstItem29 = DelegateCache.Instance.MatchAstItem29)))
                                    {
                                        PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * surface * areaItem.GetFirstValue(), surface * areaItem.GetSecondValue(), areaItem.ToPairs());
                                        results.Add(wi);
                                    }

                                    foreach (PropertyBag areaItem in ress.Where(DelegateCache.FilterAstItem30 ?? (DelegateCache.FilterAstItem30 = DelegateCache.Instance.MatchAstItem30)))
                                    {
                                        PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * surface * areaItem.GetFirstValue(), surface * areaItem.GetSecondValue(), areaItem.ToPairs());
                                        results.Add(wi);
                                    }
                                }
                            }
                        }
                        else if (element is RegionProfile)
                        {
                            // Region profiles are scaled by maxDepth. Results come from the
                            // profile's category.
                            RegionProfile profile = (RegionProfile)element;
                            double depth = profile.maxDepth;

                            IEnumerable<PropertyBag> areaItems = profile.EvaluateQuery(profile.GetCategory(), new QueryKey[] { CalcerBase.ResultsKey });

                            // Each of the five filters adds rows scaled by depth. Volume rows
                            // scale by 1E-6, surface rows by 0.0001 and mold rows by 0.01.
                            foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795787)) })))
                            {
                                PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * depth * areaItem.GetFirstValue(), depth * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795834)) })))
                            {
                                PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * depth * areaItem.GetFirstValue(), depth * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem33 ?? (DelegateCache.FilterAstItem33 = DelegateCache.Instance.MatchAstItem33)))
                            {
                                PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * depth * areaItem.GetFirstValue(), depth * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795984)) })))
                            {
                                PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * depth * areaItem.GetFirstValue(), depth * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem35 ?? (DelegateCache.FilterAstItem35 = DelegateCache.Instance.MatchAstItem35)))
                            {
                                PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * depth * areaItem.GetFirstValue(), depth * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }
                        }
                        else if (element is HatchFill)
                        {
                            // Hatch fills are scaled by their Scale value. Results come from the
                            // fill's contour.
                            HatchFill fill = (HatchFill)element;
                            double scale = fill.Scale;

                            IEnumerable<PropertyBag> areaItems = fill.EvaluateQuery(fill.GetContour(), new QueryKey[] { CalcerBase.ResultsKey });

                            // Volume rows scale by 1E-6, surface rows by 0.0001 and mold rows by
                            // 0.01. Two filters are inline pair matches and three are cached
                            // delegates.
                            foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem36 ?? (DelegateCache.FilterAstItem36 = DelegateCache.Instance.MatchAstItem36)))
                            {
                                PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * scale * areaItem.GetFirstValue(), scale * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795834)) })))
                            {
                                PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * scale * areaItem.GetFirstValue(), scale * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem38 ?? (DelegateCache.FilterAstItem38 = DelegateCache.Instance.MatchAstItem38)))
                            {
                                PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * scale * areaItem.GetFirstValue(), scale * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem39 ?? (DelegateCache.FilterAstItem39 = DelegateCache.Instance.MatchAstItem39)))
                            {
                                PropertyBag wi = new PropertyBag(areaSurface, 0.0001 * scale * areaItem.GetFirstValue(), scale * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }

                            foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795802)) })))
                            {
                                PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * scale * areaItem.GetFirstValue(), scale * areaItem.GetSecondValue(), areaItem.ToPairs());
                                results.Add(wi);
                            }
                        }
                    }
                }

                // This test runs for every element after the type chain above. A
                // BoundedGeometryItem that also matched a branch there therefore adds rows from
                // both parts.
                BoundedGeometryItem bounded = element as BoundedGeometryItem;
                // Rows are produced only when Layer is not null, and all of them are scaled by
                // Depth.
                if (bounded != null && bounded.Layer != null)
                {
                    IEnumerable<PropertyBag> areaItems = bounded.EvaluateQuery(bounded.Layer, new QueryKey[] { CalcerBase.ResultsKey });

                    foreach (PropertyBag areaItem in areaItems.Where(b => b.HasAllPairs(new[] { (key: resultType, value: StringDecoder.GetString(994795787)) })))
                    {
                        // For example, Depth 200 and a first value of 5000 give 1E-6 * 200 * 5000
                        // = 1.
                        PropertyBag wi = new PropertyBag(areaVolume, 1E-6 * bounded.Depth * areaItem.GetFirstValue(), bounded.Depth * areaItem.GetSecondValue(), areaItem.ToPairs());
                        results.Add(wi);
                    }

                    foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem42 ?? (DelegateCache.FilterAstItem42 = DelegateCache.Instance.MatchAstItem42)))
                    {
                        PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * bounded.Depth * areaItem.GetFirstValue(), bounded.Depth * areaItem.GetSecondValue(), areaItem.ToPairs());
                        results.Add(wi);
                    }

                    foreach (PropertyBag areaItem in areaItems.Where(DelegateCache.FilterAstItem43 ?? (DelegateCache.FilterAstItem43 = DelegateCache.Instance.MatchAstItem43)))
                    {
                        // This mold row, like its frame plan counterpart, uses the constructor
                        // form without a second value.
                        PropertyBag wi = new PropertyBag(areaSurfaceMold, 0.01 * bounded.Depth * areaItem.GetFirstValue(), areaItem.ToPairs());
                        results.Add(wi);
                    }
                }
            }

            // The Word document is loaded from a file under the application's base directory. It
            // is loaded even in Excel mode, so that file must exist in both modes.
            Aspose.Words.Document doc = new Aspose.Words.Document(AppDomain.CurrentDomain.BaseDirectory + StringDecoder.GetString(994784748));

            // The builder writes at the current position of the loaded document.
            DocumentBuilder builder = new DocumentBuilder(doc);

            // A new workbook is created whatever the mode. Only the container chosen by isExcell
            // is filled and saved at the end.
            Workbook workbook = new Workbook();//excel   
            // The 3D model is rendered to a 2000 by 2000 bitmap once. Both the Excel and the Word
            // paths scale this bitmap.
            Bitmap imgg = daModel_ThreeD.model1.RenderToBitmap(new System.Drawing.Size(2000, 2000), false, true);/////Создание картинки модели

            // In Excel mode the first worksheet becomes a title sheet with the model picture. The
            // tables go on added worksheets.
            if (isExcell)
            {
                // This merges one row and five columns, starting at zero-based row 1 and column 1,
                // so the title spans the range B2 to F2.
                workbook.Worksheets[0].Cells.Merge(1, 1, 1, 5);
                workbook.Worksheets[0].Name = StringDecoder.GetString(994784761);
                workbook.Worksheets[0].Cells[1, 1].PutValue(StringDecoder.GetString(994784761));
                // The cell's style is read, changed and set back. Changing the local copy alone
                // would not alter the cell.
                Aspose.Cells.Style st = workbook.Worksheets[0].Cells[1, 1].GetStyle();
                st.Font.Name = StringDecoder.GetString(994820705);
                st.Font.Size = 20;
                st.HorizontalAlignment = TextAlignmentType.Center;
                workbook.Worksheets[0].Cells[1, 1].SetStyle(st);

                // AutoFitColumns runs before the picture and tables are added, so it sizes this
                // sheet's columns from the title text alone.
                workbook.Worksheets[0].AutoFitColumns();

                MemoryStream excellMemStream = new MemoryStream();

                // The width becomes Width * 400 / Width, which is 400, and the height keeps the
                // aspect ratio. For example, 2000 by 2000 becomes 400 by 400.
                Bitmap excellBitmapStream = new Bitmap(imgg, new System.Drawing.Size(imgg.Width * 400 / imgg.Width, imgg.Height * 400 / imgg.Width));
                // The stream is rewound after saving the JPEG so the picture is read from its
                // first byte.
                excellBitmapStream.Save(excellMemStream, ImageFormat.Jpeg);
                excellMemStream.Position = 0;

                // The picture's upper-left corner goes at zero-based row 3, column 1, below the
                // merged title.
                workbook.Worksheets[0].Pictures.Add(3, 1, excellMemStream);

            }

            else
            {
                // In Word mode the title and picture are written into the loaded document, and
                // every table follows them in the same flow.
                builder.Writeln();
                // The title is written at size 30, centred and in black, through DocumentHelpers.
                DocumentHelpers.WriteFormattedText(builder, StringDecoder.GetString(994784761), StringDecoder.GetString(994820698), StringDecoder.GetString(994820705), 30, false, ParagraphAlignment.Center, true, System.Drawing.Color.Black, false, null);
                builder.Writeln();
                builder.ParagraphFormat.Alignment = ParagraphAlignment.Center; /////Выравнивание по центру слов
                // This uses the same 400-wide scaling as the Excel picture. The paragraph is
                // centred before the image is inserted.
                builder.InsertImage(imgg, imgg.Width * 400 / imgg.Width, imgg.Height * 400 / imgg.Width);////Вставка картинки
                builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                builder.Writeln();

            }

            // Only rows that carry the resultType key with one particular value are kept, because
            // the key is tested before its value is read. They are then grouped and projected
            // through cached delegates.
            var gg = results.Where(b => b.ContainsKey(resultType) && b.GetProperties()[resultType] == StringDecoder.GetString(994795787))
                .GroupBy(DelegateCache.SelectAstLabel01 ?? (DelegateCache.SelectAstLabel01 = DelegateCache.Instance.GetAstLabel01))
                .Select(DelegateCache.GroupAstLabels01 ?? (DelegateCache.GroupAstLabels01 = DelegateCache.Instance.ToAstLabels01));

            // Each of the six sections writes to a newly added worksheet in Excel mode, or as a
            // heading and a record table in the Word document otherwise, with the same column
            // arguments in both cases.
            if (isExcell) { DocumentHelpers.WriteExcelTable(workbook.Worksheets.Add(StringDecoder.GetString(994784682)), StringDecoder.GetString(994784682), StringDecoder.GetString(994784327), StringDecoder.GetString(994784342), areaVolume, StringDecoder.GetString(994784271), gg); }
            else
            {
                DocumentHelpers.WriteHeading(builder, StringDecoder.GetString(994784682));
                DocumentHelpers.WriteRecordTable(builder, StringDecoder.GetString(994784327), StringDecoder.GetString(994784342), areaVolume, StringDecoder.GetString(994784271), gg);
            }

            // The second section filters on a different resultType value. It passes
            // areaSurfaceBottom as its value column label.
            var r1 = results.Where(b => b.ContainsKey(resultType) && b.GetProperties()[resultType] == StringDecoder.GetString(994795802))
                .GroupBy(DelegateCache.SelectAstLabel02 ?? (DelegateCache.SelectAstLabel02 = DelegateCache.Instance.GetAstLabel02))
                .Select(DelegateCache.GroupAstLabels02 ?? (DelegateCache.GroupAstLabels02 = DelegateCache.Instance.ToAstLabels02));

            if (isExcell) { DocumentHelpers.WriteExcelTable(workbook.Worksheets.Add(StringDecoder.GetString(994784274)), StringDecoder.GetString(994784274), StringDecoder.GetString(994784453), StringDecoder.GetString(994784470), areaSurfaceBottom, StringDecoder.GetString(994784271), r1); }
            else
            {
                DocumentHelpers.WriteHeading(builder, StringDecoder.GetString(994784274));
                DocumentHelpers.WriteRecordTable(builder, StringDecoder.GetString(994784453), StringDecoder.GetString(994784470), areaSurfaceBottom, StringDecoder.GetString(994784271), r1);
            }

            // From here on, the rows are chosen by cached filter delegates instead of an explicit
            // resultType comparison.
            var r2 = results.Where(DelegateCache.FilterAstItem46 ?? (DelegateCache.FilterAstItem46 = DelegateCache.Instance.MatchAstItem46))
                .GroupBy(DelegateCache.SelectAstLabel03 ?? (DelegateCache.SelectAstLabel03 = DelegateCache.Instance.GetAstLabel03))
                .Select(DelegateCache.GroupAstLabels03 ?? (DelegateCache.GroupAstLabels03 = DelegateCache.Instance.ToAstLabels03));

            // In this section the worksheet name and the table title come from two different
            // decoded strings. In the other sections they are the same.
            if (isExcell) { DocumentHelpers.WriteExcelTable(workbook.Worksheets.Add(StringDecoder.GetString(994784505)), StringDecoder.GetString(994784400), StringDecoder.GetString(994785145), StringDecoder.GetString(994784470), areaSurfaceBottom, string.Empty, r2); }
            else
            {
                DocumentHelpers.WriteHeading(builder, StringDecoder.GetString(994784400));
                DocumentHelpers.WriteRecordTable(builder, StringDecoder.GetString(994785145), StringDecoder.GetString(994784470), areaSurfaceBottom, string.Empty, r2);
            }

            // Rows are grouped by the value stored under one decoded key, and each group is
            // projected by a cached delegate.
            var r3 = results.Where(DelegateCache.FilterAstItem47 ?? (DelegateCache.FilterAstItem47 = DelegateCache.Instance.MatchAstItem47))
                .GroupBy(b => b.GetProperties()[StringDecoder.GetString(994796004)])
                .Select(DelegateCache.GroupAstLabels04 ?? (DelegateCache.GroupAstLabels04 = DelegateCache.Instance.ToAstLabels04));

            if (isExcell) { DocumentHelpers.WriteExcelTable(workbook.Worksheets.Add(StringDecoder.GetString(994785034)), StringDecoder.GetString(994785034), StringDecoder.GetString(994784327), StringDecoder.GetString(994784342), areaVolume, string.Empty, r3); }
            else
            {
                DocumentHelpers.WriteHeading(builder, StringDecoder.GetString(994785034));
                DocumentHelpers.WriteRecordTable(builder, StringDecoder.GetString(994784327), StringDecoder.GetString(994784342), areaVolume, string.Empty, r3);
            }

            // This section groups by the same key as the previous one but uses its own filter and
            // projection. Its value column is labelled areaSurface.
            var r4 = results.Where(DelegateCache.FilterAstItem48 ?? (DelegateCache.FilterAstItem48 = DelegateCache.Instance.MatchAstItem48))
                .GroupBy(b => b.GetProperties()[StringDecoder.GetString(994796004)])
                .Select(DelegateCache.GroupAstLabels05 ?? (DelegateCache.GroupAstLabels05 = DelegateCache.Instance.ToAstLabels05));

            if (isExcell) { DocumentHelpers.WriteExcelTable(workbook.Worksheets.Add(StringDecoder.GetString(994785231)), StringDecoder.GetString(994785231), StringDecoder.GetString(994784327), StringDecoder.GetString(994785164), areaSurface, string.Empty, r4); }
            else
            {
                DocumentHelpers.WriteHeading(builder, StringDecoder.GetString(994785231));
                DocumentHelpers.WriteRecordTable(builder, StringDecoder.GetString(994784327), StringDecoder.GetString(994785164), areaSurface, string.Empty, r4);
            }

            // This section groups by a cached projection to a pair rather than by a single
            // property value. Its column labels are all decoded strings.
            var r5 = results.Where(DelegateCache.FilterAstItem49 ?? (DelegateCache.FilterAstItem49 = DelegateCache.Instance.MatchAstItem49))
                .GroupBy(DelegateCache.ProjectAstPair01 ?? (DelegateCache.ProjectAstPair01 = DelegateCache.Instance.ToAstPair01))
                .Select(DelegateCache.GroupAstPairs01 ?? (DelegateCache.GroupAstPairs01 = DelegateCache.Instance.ToAstPairLabels01));

            if (isExcell) { DocumentHelpers.WriteExcelTable(workbook.Worksheets.Add(StringDecoder.GetString(994785189)), StringDecoder.GetString(994785189), StringDecoder.GetString(994830809), StringDecoder.GetString(994784846), StringDecoder.GetString(994833625), string.Empty, r5); }
            else
            {
                DocumentHelpers.WriteHeading(builder, StringDecoder.GetString(994785189));
                DocumentHelpers.WriteRecordTable(builder, StringDecoder.GetString(994830809), StringDecoder.GetString(994784846), StringDecoder.GetString(994833625), string.Empty, r5);
            }

            // This section groups by the value under another decoded key, which is also one of the
            // resultType values matched earlier. Its value column is labelled areaSurface.
            var r6 = results.Where(DelegateCache.FilterAstItem50 ?? (DelegateCache.FilterAstItem50 = DelegateCache.Instance.MatchAstItem50))
                .GroupBy(b => b.GetProperties()[StringDecoder.GetString(994795984)])
                .Select(DelegateCache.GroupAstLabels06 ?? (DelegateCache.GroupAstLabels06 = DelegateCache.Instance.ToAstLabels06));

            if (isExcell) { DocumentHelpers.WriteExcelTable(workbook.Worksheets.Add(StringDecoder.GetString(994784857)), StringDecoder.GetString(994784857), StringDecoder.GetString(994784782), StringDecoder.GetString(994784795), areaSurface, string.Empty, r6); }
            else
            {
                DocumentHelpers.WriteHeading(builder, StringDecoder.GetString(994784857));
                DocumentHelpers.WriteRecordTable(builder, StringDecoder.GetString(994784782), StringDecoder.GetString(994784795), areaSurface, string.Empty, r6);
            }

            // Only the chosen container is saved. Excel mode writes the workbook as PDF or XLSX,
            // and Word mode writes the document as PDF or DOCX.
            if (isExcell)
            {
                if (isPdf) { workbook.Save(path, Aspose.Cells.SaveFormat.Pdf); }
                else { workbook.Save(path, Aspose.Cells.SaveFormat.Xlsx); }
            }
            else { if (isPdf) { doc.Save(path, Aspose.Words.SaveFormat.Pdf); } else { doc.Save(path, Aspose.Words.SaveFormat.Docx); } }
        }
    }
}
