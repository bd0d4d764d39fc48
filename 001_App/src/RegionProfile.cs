/*
 * Builds a planar profile from an element's corner nodes, reads its category, tooling, depth and
 * boundary settings, and registers its loads with the owner model. The constructor runs first: it
 * fills the corner points, the flattened outer region and the boundary-derived entries, and it
 * records any failure in the model's diagnostics instead of throwing. BuildSlices must run after
 * sourceRegions is assigned. It cuts those regions by each group into the slices list, and
 * GetProjectedPoints reads that list. skipCutting decides whether the regions are cut at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed class RegionProfile : StructuralMember
{
    private List<Point3D> points;

    internal ArgSet boundary;
    internal double boundaryLength;
    /// <summary>
    /// Filled in the constructor from the boundary's results; each anchor is paired with a flag
    /// computed by ToEntry.
    /// </summary>
    internal List<(Anchor, bool)> pendingEntries;
    internal (LoadCaseElement, string, double) pendingOperation = ((LoadCaseElement)null, string.Empty, 0);

    internal GridSheet sourceKind;
    internal List<Region> sourceRegions;
    internal Region outerRegion;
    internal List<(int, double, Region)> pendingSlices;
    internal double sliceOffset;
    internal List<(int, double, Region)> slices;

    internal double depth;
    internal double baseOffset;
    internal double clearance;
    internal List<Point3D> contourPoints;
    internal double offsetDistance;
    private ElementGroupCalcer category;
    internal ToolingSpec tooling;
    internal double leadIn;
    internal double leadOut;
    internal double maxDepth;
    internal double minFeed;
    internal bool skipCutting;

    /// <summary>
    /// Defaults that apply unless the category is a Contour, which overrides stepDepth, stepWidth
    /// and pattern.
    /// </summary>
    internal double stepDepth = 5;
    internal double stepWidth = 2;
    internal PatternSpec pattern = new PatternSpec(PatternKind.Single);

    internal RegionProfile(AnnotationToolCommand command, Dialogs.ICalcerHost host, MatFoundationElement element, MatFoundationElement parent, FrameAnalysis analysis, FramePlanItem planItem = null) : base(command, host, analysis, element, parent, StringDecoder.GetString(995004804))
    {
        try
        {
            pendingEntries = new List<(Anchor, bool)>();

            // The category decides later whether cutting is skipped and whether the label shows
            // the step depth.
            category = EvaluateQuery(element, ProfileKey.IdentityLiteral);

            tooling = EvaluateQuery(element, MatFoundationElement.ToolingKey);
            if (element.IsValid(MatFoundationElement.ThicknessKey))
                leadIn = EvaluateQuery(element, MatFoundationElement.ThicknessKey);


            depth = EvaluateQuery(element, ProfileKey.ChildItemsLiteral);

            if (category is Contour)
            {
                stepDepth = EvaluateQuery(category, Contour.Diameter);
                // stepWidth is the diameter less the discharge, so a diameter of 12 and a
                // discharge of 2 give 10.
                stepWidth = stepDepth - EvaluateQuery(category, Contour.Discharge);

                pattern = EvaluateQuery(category, Contour.Kind);
                CalculatedColumn curBoundaryCfg = EvaluateQuery(category, ColumnSummary.Element);
                if (curBoundaryCfg != null)
                    leadOut = EvaluateQuery(curBoundaryCfg, CalculatedColumn.CalculatedColumnInfo);
                
            }

            // A missing category, or one whose name matches this decoded string, turns off
            // cutting; BuildSlices then copies the source regions unchanged.
            if (category == null || category.GetName() == StringDecoder.GetString(994825215))
                skipCutting = true;
            
            sourceKind = EvaluateQuery(element, ProfileKey.PrimaryKeyLiteral);
            if (element != null)
            {
                points = new List<Point3D>();
                // Each corner's position is also added to WeightedPoints, paired with the corner
                // it came from.
                foreach (var pair in element.GetCorners())
                {
                    points.Add(analysis.GetNodePosition(pair, GetOwnerModel().Model.UseAltAxis));
                    WeightedPoints.Add((points.Last(), pair));
                }

                var num = points.Count();
                // Despite its name, IsValidated is true here when the profile is unusable: any
                // corner has no position, or there are fewer than three corners.
                IsValidated = points.Where(pt => pt == null).Any() || num < 3;
                if (!IsValidated)
                {
                    // The first corner's Z is used as the level for the whole profile.
                    CharacteristicLength = points.First().Z;
                    var pts = new List<Point3D>(points);
                    // Repeating the first point closes the polygon, so the path ends where it
                    // starts.
                    pts.Add(pts[0]);
                    // Every point is flattened to Z = 0, so outerRegion is a plan outline whatever
                    // the corner heights are.
                    var linePath = new LinearPath(new List<Point3D>(pts.Select(ans => new Point3D(ans.X, ans.Y, 0))));
                    outerRegion = new Region(linePath);
                    boundary = EvaluateQuery(element, ProfileKey.SummaryLiteral);
                    // Boundary entries are created only when there is a boundary and a category,
                    // and the category is not the no-cutting one from above.
                    if (boundary != null && category != null && category.GetName() != StringDecoder.GetString(994825215))
                    {
                        var num2 = 0.0;
                        if (boundary != null)
                            num2 = EvaluateQuery(boundary, ArgSet.WidthProperty);
                        boundaryLength = EvaluateQuery(boundary, ArgSet.SortOrderProperty);
                        OrientationResult orientationInfo = EvaluateQuery(boundary, ArgSet.ScaleProperty);
                        Bounds bounds = EvaluateQuery(boundary, ArgSet.SectionProperty);
                        bool flag = EvaluateQuery(boundary, ArgSet.IsActiveProperty);
                        // Anchors whose GetUnit() is null are dropped. Each kept anchor is paired with
                        // whether offsetDistance is nonzero.
                        if (bounds != null)
                            pendingEntries.AddRange(bounds.CreateResults(command, num2, flag, this, orientationInfo.Value == Orientation2.Horizontal, offsetDistance, false).Where(anchor => anchor.GetUnit() != null).Select(ToEntry));
                    }
                    // Loads are collected only for a profile with enough valid corners.
                    CollectLoads();
                }
            }
        }
        catch (Exception value)
        {
            // Any exception marks the profile unusable and logs its message against the element,
            // so construction still completes.
            IsValidated = true;
            GetOwnerModel().Model.Diagnostics.AddItemMessage(element, value.Message);
        }

        // Runs even after a caught exception. Corners closer than 1.0 count as duplicates and
        // produce the same error in both the global list and the element's messages.
        if (HasNoValidPoints() || AnnotationToolCommand.HasDuplicatePoints(points, 1.0d))
        {
            GetOwnerModel().Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(995004847));
            GetOwnerModel().Model.Diagnostics.AddItemMessage(element, StringDecoder.GetString(995004847));
        }
    }

    internal List<Point3D> GetPointList()
    {
        return points;
    }

    internal double GetMinZ()
    {
        return points.Select(b => b.Z).Min();
    }

    internal double GetMaxZ()
    {
        return points.Select(b => b.Z).Max();
    }

    /// <summary>
    /// Lifts every slice's bounding points to the first corner's Z, so BuildSlices must have filled
    /// slices before this is called.
    /// </summary>
    internal IEnumerable<Point3D> GetProjectedPoints()
    {
        var num = points.First().Z;
        return slices.SelectMany(b => b.Item3.GetPointsForBb()
            .Select(p=>new Point3D(p.X, p.Y, num)));
    }

    internal override IEnumerable<Point3D> GetSamplePoints()
    {
        return points;
    }

    public override string GetLabel()
    {
        var text = string.Empty;
        // Each part is added only when its value is present, and each part ends with a decoded
        // suffix.
        if (Label != string.Empty)
        {
            text = text + StringDecoder.GetString(995004101) + Label + StringDecoder.GetString(995004124);
        }

        if (category != null)
        {
            text = text + StringDecoder.GetString(995004496) + category.GetName() + StringDecoder.GetString(994830606);
        }

        // The step depth is shown rounded to four decimals, and only when it is positive and
        // cutting is on.
        if (stepDepth > 0 && !skipCutting)
        {
            text = text + StringDecoder.GetString(995004512) + Math.Round(stepDepth, 4) + StringDecoder.GetString(995004060);
        }

        if (boundary != null)
        {
            text = text + StringDecoder.GetString(995004530) + boundary.ReadName() + StringDecoder.GetString(994830606);
        }

        if (sourceKind != null)
        {
            text = text + StringDecoder.GetString(995004416) + sourceKind.ReadName() + StringDecoder.GetString(994830606);
        }

        // Drops the last two characters of the assembled text; an empty result is returned as it
        // is.
        if (text != string.Empty)
            text = text.Remove(text.Length - 2, 2);

        return text;
    }

    internal double GetStepDepth()
    {
        return stepDepth;
    }

    internal bool HasNoValidPoints()
    {
        // Unlike IsInvalid, this also reports a profile that has a null point.
        if (IsValidated || points.Count < 3) return true;

        return points.Any(b => b == null);
    }

    internal bool IsInvalid()
    {
        return IsValidated || points.Count < 3;
    }

    internal ElementGroupCalcer GetCategory()
    {
        return category;
    }

    internal void SetCategory(ElementGroupCalcer value)
    {
        category = value;
    }

    internal double GetDepth()
    {
        return depth;
    }

    internal void SetDepth(double value)
    {
        depth = value;
    }

    private void CollectLoads()
    {
        // Walks the child references of the primary key. Edge references and composite members
        // each add tuples to the owner model's ugj list; other child types are ignored.
        foreach (ChildRef item in EvaluateQuery(GetPrimaryKey(), ProfileKey.ListLiteral))
        {
            if (item is EdgeRef)
            {
                ChangeRecord record = (ChangeRecord)EvaluateQuery(item, EdgeRef.NumberLiteral);
                var text = string.Empty;
                // Maps the pattern type to a decoded label. A type that no case matches leaves the
                // label empty, but the load is still added.
                switch (record.PatternType)
                {
                    case dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.ReducibleLive:
                        text = StringDecoder.GetString(994826535);
                        break;
                    case dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Seismic:
                        text = StringDecoder.GetString(994826559);
                        break;
                    case dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Wind:
                        text = StringDecoder.GetString(994827259);
                        break;
                    case dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Dead:
                        text = StringDecoder.GetString(994829646);
                        break;
                    case dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.SuperDead:
                        text = StringDecoder.GetString(994832160);
                        break;
                    case dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Live:
                        text = StringDecoder.GetString(994821719);
                        break;
                    case dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Snow:
                        text = StringDecoder.GetString(995004439);
                        break;
                    case dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Temperature:
                        text = StringDecoder.GetString(995004459);
                        break;
                    case dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Other:
                        text = StringDecoder.GetString(994827148);
                        break;
                }

                double num = (double)EvaluateQuery(item, EdgeRef.ScaleLiteral);
                LoadCaseElement loadCase = (LoadCaseElement)EvaluateQuery(item, ChildItem2.Descriptor);
                // The tuple carries this profile, the load case, the label, the scale, a new
                // Anchor named from the item, and the scale again.
                OwnerModel.Model.ugj.Add((this, loadCase, text, num,
                    new Anchor(StringDecoder.GetString(995004479) + item.ReadName(), loadCase, num, null), num));
            }
            else if (item is CompositeMember composite)
            {
                // Each child node of the composite adds its own entry, labelled with the same
                // string used for the Wind case above.
                foreach (BaseNode node in composite.Evaluator.Children)
                {
                    var loadCase = (LoadCaseElement)EvaluateQuery(node, CallNode.LoadCaseKey);
                    var num = (double)EvaluateQuery(node, CallNode.FactorKey);
                    OwnerModel.Model.ugj.Add((this, loadCase, StringDecoder.GetString(994827259), num,
                        new Anchor(StringDecoder.GetString(995004479) + composite.ReadName(), loadCase, num, null), num));
                }
            }
        }
    }

    internal void BuildSlices(List<(int, double, IEnumerable<Region>)> groups)
    {
        // With cutting off, each source region becomes one slice tagged with group 1 and value -1,
        // and groups is ignored.
        if (skipCutting)
        {
            slices = new List<(int, double, Region)>();
            foreach (var cba in sourceRegions)
                slices.Add((1, -1, cba));

            return;
        }

        slices = new List<(int, double, Region)>();
        var array = groups.ToArray();
        int x;
        for (x = 0; x < array.Length; x++)
        {
            var temp = array[x];
            // Intersects every source region with the current group's regions at tolerance 0.1;
            // each piece inherits the group's first two values.
            foreach (var cba in AnnotationToolCommand.IntersectPairs(sourceRegions, temp.Item3, 0.1, true))
            {
                // The piece's vertical extent sets the height of the cutting rectangles, which
                // extend 100 beyond it on both sides.
                var dy = cba.GetPointsForBb().Select(sd => sd.Y).Min();
                var dy2 = cba.GetPointsForBb().Select(xx => xx.Y).Max();
                if (cba.HasHoles)
                {
                    var dx = cba.GetPointsForBb().Select(add => add.X).Min();
                    var dx2 = cba.GetPointsForBb().Select(and => and.X).Max();
                    var list = new List<Interval>
                    {
                        new Interval(dx, dx2)
                    };
                    // The first contour is taken as the outer boundary and skipped. The X span of
                    // each later contour is subtracted from the remaining intervals.
                    var flag = true;
                    foreach (var ost in cba.ContourList)
                    {
                        if (!flag)
                        {
                            var pointsForBb = ost.GetIndividualCurves().SelectMany(ans => new[] { ans.StartPoint, ans.EndPoint });
                            var dx3 = pointsForBb.Select(b => b.X).Min();
                            var dx4 = pointsForBb.Select(bkw => bkw.X).Max();
                            var list2 = new List<Interval>();
                            foreach (var kof in list)
                                list2.AddRange(kof.Subtract(dx3, dx4));

                            list = list2;
                        }
                        flag = false;
                    }
                    // The cut positions are the outer edge minus 100, the midpoint of each gap
                    // between intervals, and the outer edge plus 100. If the piece spans X 0 to 10
                    // and subtraction leaves [0, 4] and [6, 10], the cuts are -100, 5 and 110,
                    // giving two rectangles.
                    var list3 = new List<double>
                    {
                        dx - 100.0
                    };
                    for (var y = 0; y < list.Count - 1; y++)
                        list3.Add((list[y].End + list[y + 1].Start) / 2.0);

                    list3.Add(dx2 + 100.0);
                    // Each rectangle between neighbouring cuts is intersected with the piece.
                    // Every result is rebuilt from its bounding points at tolerance 0.1 and tagged
                    // with the group's values.
                    for (var a = 0; a < list3.Count - 1; a++)
                        slices.AddRange(from b in AnnotationToolCommand.IntersectPairs(new[] { cba }, new[]
                            {
                                Region.CreateRectangle(list3[a], dy - 100.0, list3[a + 1] - list3[a],
                                    dy2 - dy + 200.0, 0.0, false)
                            }, 0.1, true)
                            select b.GetPointsForBb()
                            into pts
                            let pointsForBb = AnnotationToolCommand.CreateRegion(pts, 0.1, false, false, false)
                            select (temp.Item1, temp.Item2, pointsForBb));
                }
                else
                {
                    // A piece without holes is rebuilt directly from its bounding points at the
                    // same tolerance.
                    var pointsForBb = cba.GetPointsForBb();
                    slices.Add((temp.Item1, temp.Item2, AnnotationToolCommand.CreateRegion(pointsForBb, 0.1, false, false, false)));
                }
            }
        }
    }

    private (Anchor, bool) ToEntry(Anchor anchor)
    {
        return (anchor, Math.Abs(offsetDistance) > 0);
    }
}
