/*
 * Turns an imported data set into building model elements in one batch: level labels are sorted by
 * Item2, shifted by the first entry's Item4 in the foundation pass, and turned into chained
 * stories in the structure pass. Beams are then built from segment labels, and polylines are split
 * into four-corner panels and areas. Areas become floors in the structure pass or foundation mats
 * in the foundation pass. Each point is resolved to a level entry, and the element of the highest
 * resolved level hosts the new object. Sections and tags are matched by name, code or description,
 * with a default section or a new tag as fallback; the shared BuildContext carries the sorted
 * entries and the locator delegates it caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
    /// <summary>
    /// Needs at least one level label, since First() throws on an empty sequence. In the structure
    /// pass GetHost() must yield a StopLayout, or the call on layout fails.
    /// </summary>
    private void BuildMembers(ExportDataSet data, BuildPass pass)
    {
        calcModel.BeginBatch();
        try
        {
            var context = new BuildContext();
            context.owner = this;
            var layout = GetHost() as StopLayout;
            // Sorting ascending by Item2 puts the lowest level at index 0, which the offset, the
            // story chain and the base elevation below all rely on.
            context.entries = data.intLabels.OrderBy(label => label.Item2).ToArray();

            if (pass == BuildPass.Foundation)
            {
                var offset = new OffsetClosure();
                offset.Offset = context.entries.First().Item4;
                // Each entry goes through ApplyHeightOffset with the first sorted entry's Item4 as
                // the offset, so the later point lookups see the shifted values.
                context.entries = context.entries.Select(offset.ApplyHeightOffset).ToArray();
            }

            if (pass == BuildPass.Structure)
            {
                layout.LinkStopsForward(calcModel.ElementRules);
                StoryInfo story = null;
                for (int index = 0; index < context.entries.Length; index++)
                {
                    // Each call gets the previous story, so the stories form a chain; the first
                    // call gets null.
                    story = layout.CreateStopBefore(context.entries[index].Item1, story, null);
                    // The first story takes its height from the second entry when there is one,
                    // and later stories from their own entry.
                    if (index == 0 && context.entries.Length > 1)
                        story.SetCalcerLiteral(StoryInfo.Amount, false, context.entries[index + 1].Item3);
                    else
                        story.SetCalcerLiteral(StoryInfo.Amount, false, context.entries[index].Item3);
                }
                // Read from the unshifted labels, which in this pass match context.entries, so
                // this is the first entry's Item4.
                double baseElevation = data.intLabels.OrderBy(label => label.Item2).First().Item4;
                calcModel.SetCalcerLiteral(AnnotationToolCommand.LengthNode, false, baseElevation);
            }

            // The concatenation is lazy and is enumerated again by each lookup in the loop.
            IEnumerable<NamedItem3> frameSections = calcModel.FrameSections.Concat(calcModel.ExtraFrameSections);
            _ = calcModel.PrimaryTags;

            // Beams between two resolved levels
            foreach (var segment in data.segmentLabels)
            {
                var binder = new ItemBinder();
                binder.Segment = segment;

                // Matches on the segment code first and falls back to the type-name match; section
                // can still be null and is passed to BuildBeam as it is.
                NamedItem3 section = frameSections.Where(binder.MatchesSegmentCode).FirstOrDefault();
                if (section == null)
                    section = frameSections.Where(DelegateCache.Instance.MatchesTypeName).FirstOrDefault();

                NamedItem4 primaryTag = calcModel.PrimaryTags.Where(binder.MatchesSegmentName).FirstOrDefault();
                FinalState secondaryTag = calcModel.SecondaryTags.Where(binder.MatchesSegmentDescription).FirstOrDefault();

                // A missing tag is created only when the segment names one that is neither empty
                // nor the decoded sentinel string; the checks at the end of the loop drop such
                // names again.
                if (primaryTag == null && binder.Segment.Item4 != string.Empty
                    && binder.Segment.Item4.ToLower() != StringDecoder.GetString(994758758))
                    primaryTag = new NamedItem4(calcModel.PrimaryTags, calcModel, binder.Segment.Item4);

                if (secondaryTag == null && binder.Segment.Item5 != string.Empty
                    && binder.Segment.Item5.ToLower() != StringDecoder.GetString(994758758))
                    secondaryTag = new FinalState(calcModel.SecondaryTags, calcModel, binder.Segment.Item5);

                var bottom = ResolveStackPoint(binder.Segment.Item2.P0, calcModel, context.entries);
                var top = ResolveStackPoint(binder.Segment.Item2.P1, calcModel, context.entries);
                // Swaps the ends so that bottom always comes from the point with the lower Z; for
                // P0.Z = 3 and P1.Z = 0, bottom becomes P1's resolution.
                if (binder.Segment.Item2.P0.Z > binder.Segment.Item2.P1.Z)
                {
                    var swap = bottom;
                    bottom = top;
                    top = swap;
                }

                BuildingElement element = top.Item4;
                int levelSpan = bottom.Item5 - top.Item5;
                // Afterwards top holds the end with the larger level index, element is its
                // element, and levelSpan is zero or negative. For bottom.Item5 = 2 and top.Item5 =
                // 0, the span 2 becomes -2, and the index-2 end moves to top and hosts the beam.
                if (levelSpan > 0)
                {
                    element = bottom.Item4;
                    levelSpan = -levelSpan;
                    var swap = bottom;
                    bottom = top;
                    top = swap;
                }

                NodeMerger beam = element.BuildBeam(bottom.Item1, bottom.Item2, top.Item1, top.Item2,
                    bottom.Item3, top.Item3, levelSpan, 0, section, false, false, false, binder.Segment.Item1);
                // Item6 of the segment becomes the beam's enabled flag.
                beam.SetCalcerLiteral(NodeMerger.IsEnabledProperty, false, (object)binder.Segment.Item6);

                // A tag whose name is empty or equals the sentinel string clears the property
                // instead of being assigned.
                if (primaryTag != null && primaryTag.GetName().ToLower() != StringDecoder.GetString(994758758)
                    && primaryTag.GetName() != string.Empty)
                    beam.SetCalcerLiteral(SceneObject.PrimaryKeyProperty, false, primaryTag);
                else
                    beam.SetCalcerLiteral(SceneObject.PrimaryKeyProperty, false, null);

                if (secondaryTag != null && secondaryTag.GetName().ToLower() != StringDecoder.GetString(994758758)
                    && secondaryTag.GetName() != string.Empty)
                    beam.SetCalcerLiteral(SceneObject.SecondaryKeyProperty, false, secondaryTag);
                else
                    beam.SetCalcerLiteral(SceneObject.SecondaryKeyProperty, false, null);
            }

            PrilaFens.WinMain.MBuilding.GetElements()
                .Where(DelegateCache.Instance.IsNotFlagged)
                .Cast<DynamicValue>()
                .Select(value => (new List<Point3D>(value.GetPointList()), (IFlaggedElement)(object)value.GetPrimaryKey()))
                .ToArray();

            IEnumerable<RequestHandlerBase> areaSections = calcModel.AreaSections.Concat(calcModel.ExtraAreaSections);
            IEnumerable<FoundationSection> foundationSections = calcModel.FoundationSections.Concat(calcModel.ExtraFoundationSections);

            PrilaFens.WinMain.MBuilding.GetElements()
                .Where(DelegateCache.Instance.IsFlagged)
                .Cast<DynamicValue>()
                .Select(DelegateCache.Instance.SplitPointsWithType)
                .ToArray();

            IEnumerable<PersistentBase> panelSections = calcModel.PanelSections.Concat(calcModel.ExtraPanelSections);

            var quads = data.polylinePoints.Where(polyline => IsDegenerateQuad(polyline));
            // Except got the Where query before the reassignment below, so areas keeps the
            // original polylines. It also yields distinct elements, so equal duplicate polylines
            // are built once.
            var areas = data.polylinePoints.Except(quads);
            quads = quads.Select(CloneRecord);

            if (pass == BuildPass.Structure)
            {
                // Floor areas
                foreach (var polyline in areas)
                {
                    var elementBinder = new ElementBinder();

                    RequestHandlerBase areaSection = areaSections.Where(candidate => candidate.GetName() == polyline.Item3).FirstOrDefault();
                    if (areaSection == null)
                        areaSection = areaSections.Where(DelegateCache.Instance.MatchesKindName).FirstOrDefault();

                    // The locator delegate is created once per build and then reused for every
                    // polyline.
                    if (context.FirstLocator == null)
                        context.FirstLocator = context.LocateFirst;

                    var points = polyline.Item2.Select(context.FirstLocator).ToArray();
                    // Each located point is keyed by its level, and Last takes the greatest key.
                    // For example, with keys 0, 0, 2 and 2, a point with key 2 is chosen. That
                    // point's element hosts the area and its key becomes the binder's Offset,
                    // which ProjectOffset uses to weight every point. A polyline with no points
                    // makes Last throw.
                    var highest = points
                        .Select(DelegateCache.Instance.KeyByItem5)
                        .OrderBy(DelegateCache.Instance.GetKey)
                        .Last();

                    BuildingElement element = highest.Item2.Item4;
                    elementBinder.Offset = highest.Item1;
                    WeightedEntry[] weighted = points.Select(elementBinder.ProjectOffset).ToArray();

                    // Item6 of the polyline becomes the area's rotation.
                    element.BuildArea(areaSection, null, false, 0d, false, polyline.Item1, weighted)
                        .SetCalcerLiteral(EntityRelation.RotationProperty, false, polyline.Item6);
                }
            }
            else if (pass == BuildPass.Foundation)
            {
                // Foundation mats
                foreach (var polyline in areas)
                {
                    var match = new CodeMatchClosure();
                    match.Segment = polyline;
                    var loadBinder = new LoadBinder();

                    RequestHandlerBase areaSection = areaSections.Where(match.MatchesCode).FirstOrDefault();
                    FoundationSection foundationSection = foundationSections.Where(match.MatchesKey).FirstOrDefault();

                    if (context.SecondLocator == null)
                        context.SecondLocator = context.LocateSecond;

                    var points = match.Segment.Item2.Select(context.SecondLocator).ToArray();
                    var highest = points
                        .Select(DelegateCache.Instance.PairByIndex)
                        .OrderBy(DelegateCache.Instance.GetPairKey)
                        .Last();

                    BuildingElement element = highest.Item2.Item4;
                    loadBinder.Offset = highest.Item1;
                    WeightedEntry[] weighted = points.Select(loadBinder.RemapPoint).ToArray();

                    // A matched foundation section takes precedence over an area section. With
                    // neither, a mat is built only when Item3 equals the sentinel string, using
                    // the section with the second decoded name. Any other polyline is skipped.
                    if (foundationSection != null)
                    {
                        element.BuildFoundMat(foundationSection, match.Segment.Item6, ArgKind.Explicit, weighted);
                    }
                    else if (areaSection != null)
                    {
                        element.BuildArea(areaSection, null, false, 0d, false, match.Segment.Item1, weighted)
                            .SetCalcerLiteral(EntityRelation.RotationProperty, false, match.Segment.Item6);
                    }
                    else if (match.Segment.Item3.ToLower() == StringDecoder.GetString(994758758))
                    {
                        foundationSection = foundationSections
                            .Where(candidate => candidate.GetName() == StringDecoder.GetString(994825215))
                            .FirstOrDefault();
                        // The named default may be null here and is passed on without a check.
                        element.BuildFoundMat(foundationSection, match.Segment.Item6, ArgKind.Default, weighted);
                    }
                }
            }

            // Four-corner wall panels
            foreach (var quad in quads)
            {
                var nameMatch = new NameMatchClosure();
                nameMatch.Segment = quad;

                // Matches the code ignoring case, and falls back to the panel section with the
                // third decoded name.
                PersistentBase panelSection = panelSections.Where(nameMatch.MatchesCodeIgnoreCase).FirstOrDefault();
                if (panelSection == null)
                    panelSection = panelSections
                        .Where(candidate => candidate.GetName() == StringDecoder.GetString(994825198))
                        .FirstOrDefault();

                NamedItem4 primaryTag = calcModel.PrimaryTags.Where(nameMatch.MatchesNameIgnoreCase).FirstOrDefault();
                FinalState secondaryTag = calcModel.SecondaryTags.Where(nameMatch.MatchesDescriptionIgnoreCase).FirstOrDefault();

                if (primaryTag == null && nameMatch.Segment.Item4 != string.Empty
                    && nameMatch.Segment.Item4.ToLower() != StringDecoder.GetString(994758758))
                    primaryTag = new NamedItem4(calcModel.PrimaryTags, calcModel, nameMatch.Segment.Item4);

                if (secondaryTag == null && nameMatch.Segment.Item5 != string.Empty
                    && nameMatch.Segment.Item5.ToLower() != StringDecoder.GetString(994758758))
                    secondaryTag = new FinalState(calcModel.SecondaryTags, calcModel, nameMatch.Segment.Item5);

                if (context.ThirdLocator == null)
                    context.ThirdLocator = context.LocateThird;

                // The panel uses only the first four located corners, and fewer than four points
                // throws at the indexing below.
                var corners = nameMatch.Segment.Item2.Select(context.ThirdLocator).ToArray();
                var first = corners[0];
                var second = corners[1];
                var third = corners[2];
                var fourth = corners[3];

                // Reverses the corner order when corner 0 is below corner 3 or corner 1 is below
                // corner 2. Levels 0, 0, 1, 1 become 1, 1, 0, 0, which puts the upper edge first.
                if (corners[0].Item5 < corners[3].Item5 || corners[1].Item5 < corners[2].Item5)
                {
                    first = corners[3];
                    second = corners[2];
                    third = corners[1];
                    fourth = corners[0];
                    corners[0] = first;
                    corners[1] = second;
                    corners[2] = third;
                    corners[3] = fourth;
                }

                // Swaps corners 0 with 1 and 2 with 3 when corner 1 is higher than corner 0, so
                // first is never below second.
                if (corners[1].Item5 > corners[0].Item5)
                {
                    first = corners[1];
                    second = corners[0];
                    third = corners[3];
                    fourth = corners[2];
                    corners[0] = first;
                    corners[1] = second;
                    corners[2] = third;
                    corners[3] = fourth;
                }

                BuildingElement element = first.Item4;
                // Heights are passed relative to first, and the fourth corner comes before the
                // third. For levels 1, 1, 0, 0 the offsets are 0 for second, -1 for fourth and -1
                // for third.
                var panel = new ArcEntity(element.GetModel(), element, element.GetStory(), panelSection, null,
                    first.Item1, first.Item2, first.Item3, 0,
                    second.Item1, second.Item2, second.Item3, second.Item5 - first.Item5,
                    fourth.Item3, fourth.Item5 - first.Item5,
                    third.Item3, third.Item5 - first.Item5,
                    ArcMode.Vertical, false, string.Empty, null, null);
                // Item6 of the quad becomes the panel's rotation.
                panel.SetCalcerLiteral(EntityRelation.RotationProperty, false, nameMatch.Segment.Item6);

                // Same rule as for beams: an empty or sentinel tag name leaves the property null.
                if (primaryTag != null && primaryTag.GetName().ToLower() != StringDecoder.GetString(994758758)
                    && primaryTag.GetName() != string.Empty)
                    panel.SetCalcerLiteral(SceneObject.PrimaryKeyProperty, false, primaryTag);
                else
                    panel.SetCalcerLiteral(SceneObject.PrimaryKeyProperty, false, null);

                if (secondaryTag != null && secondaryTag.GetName().ToLower() != StringDecoder.GetString(994758758)
                    && secondaryTag.GetName() != string.Empty)
                    panel.SetCalcerLiteral(SceneObject.SecondaryKeyProperty, false, secondaryTag);
                else
                    panel.SetCalcerLiteral(SceneObject.SecondaryKeyProperty, false, null);
            }
        }
        catch
        {
            throw;
        }
    }
}
