using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class DynamicValue : StructuralMember
{
    /// <summary>
    /// IsCapped simply reports the hasPendingUpdate flag. GetLabel checks it before IsMixed, so a
    /// capped element never gets the mixed state text.
    /// </summary>
    internal bool IsCapped()
    {
        return hasPendingUpdate;
    }

    /// <summary>
    /// Projects every planar point through the shared GetZ delegate and counts the distinct
    /// results. On an empty point list the count is 0, so this returns false.
    /// </summary>
    internal bool IsSingleLevel()
    {
        return PlanarPoints.Select(DelegateCache.Instance.GetZ).Distinct().Count() == 1;
    }

    /// <summary>
    /// True only when the element is neither capped nor single-level, which is the middle case
    /// GetLabel tests.
    /// </summary>
    internal bool IsMixed()
    {
        return !IsCapped() && !IsSingleLevel();
    }

    /// <summary>
    /// Reports the isLocked field directly.
    /// </summary>
    internal bool IsOpen()
    {
        return isLocked;
    }

    /// <summary>
    /// When a parent element is set, its label is used unchanged. Otherwise the label is Label2,
    /// then one bracketed part, then one prefixed and suffixed part for each property that is set.
    /// At the end the last two characters are cut off. The bracketed part is Label if it is not
    /// empty, or else a state text. The state text is chosen in this order: capped (split by
    /// whether Attachment is active), then mixed, then the remaining single-level case.
    /// </summary>
    public override string GetLabel()
    {
        if (ParentElement is not null)
        {
            return ParentElement.GetLabel();
        }

        var label = string.Empty;
        label += Label2;
        if (Label != string.Empty)
        {
            label = label + StringDecoder.GetString(995004101) + Label + StringDecoder.GetString(995004124);
        }
        else
        {
            var state = string.Empty;
            // Attachment.IsActive is called here without a null check, while the Attachment name
            // part further down is guarded by one.
            if (IsCapped())
            {
                if (Attachment.IsActive())
                {
                    state = StringDecoder.GetString(995005842);
                }
                else
                {
                    state = StringDecoder.GetString(995005879);
                }
            }
            else if (IsMixed())
            {
                state = StringDecoder.GetString(995005524);
            }
            else
            {
                state = StringDecoder.GetString(995005561);
            }

            label = label + StringDecoder.GetString(995004101) + state + StringDecoder.GetString(995004124);
        }

        if (Attachment is not null)
        {
            label = label + StringDecoder.GetString(995004496) + Attachment.GetName() + StringDecoder.GetString(994830606);
        }

        if (Finish is not null)
        {
            label = label + StringDecoder.GetString(995005444) + Finish.GetName() + StringDecoder.GetString(994830606);
        }

        if (Texture is not null)
        {
            label = label + StringDecoder.GetString(995005456) + Texture.GetName() + StringDecoder.GetString(994830606);
        }

        if (Hatch is not null)
        {
            label = label + StringDecoder.GetString(995005500) + Hatch.GetName() + StringDecoder.GetString(994830606);
        }

        if (InitialState is not null)
        {
            label = label + StringDecoder.GetString(995005326) + InitialState.GetName() + StringDecoder.GetString(994830606);
        }

        if (FinalState is not null)
        {
            label = label + StringDecoder.GetString(995005341) + FinalState.GetName() + StringDecoder.GetString(994830606);
        }

        // Drop is shown divided by 100 and rounded to four decimals, so a Drop of 250 appears as
        // 2.5.
        if (Drop > 0.0)
        {
            label = label + StringDecoder.GetString(995004635) + Math.Round(Drop / 100.0, 4).ToString() + StringDecoder.GetString(994816637);
        }

        // The area part needs a positive cachedArea, a non-null Attachment, and an Attachment name
        // that differs from two specific names.
        if (cachedArea > 0.0 && Attachment is not null && Attachment.GetName() != StringDecoder.GetString(994825215) && Attachment.GetName() != StringDecoder.GetString(994825198))
        {
            label = label + StringDecoder.GetString(995004512) + Math.Round(cachedArea, 4).ToString() + StringDecoder.GetString(995004060);
        }

        // Scale is divided by 100 and rounded to five decimals, so 12.345678 appears as 0.12346.
        if (Scale > 0.0)
        {
            label = label + StringDecoder.GetString(995005641) + Math.Round(Scale / 100.0, 5).ToString() + StringDecoder.GetString(994816637);
        }

        // Cuts the final two characters of whatever part was appended last.
        if (label != string.Empty)
        {
            label = label.Remove(label.Length - 2, 2);
        }

        return label;
    }

    /// <summary>
    /// When the finish is active, the sample points come from the first of these that applies: the
    /// Loops if Joint is set, the contour segment endpoints followed by the planar points, or the
    /// planar points alone. An inactive finish defers to the base class.
    /// </summary>
    internal override IEnumerable<Point3D> GetSamplePoints()
    {
        if (GetFinish().IsActive())
        {
            if (Joint is not null)
            {
                return Loops.SelectMany(loop => loop);
            }

            if (ContourSegments.Count > 0)
            {
                return ContourSegments.SelectMany(DelegateCache.Instance.SegmentEndpoints).Concat(PlanarPoints);
            }

            return PlanarPoints;
        }

        return base.GetSamplePoints();
    }

    internal List<Point3D> GetPointList()
    {
        return PlanarPoints;
    }

    /// <summary>
    /// LINQ Min throws on an empty sequence, so this needs at least one planar point; the same
    /// holds for GetMaxZ.
    /// </summary>
    internal double GetMinZ()
    {
        return PlanarPoints.Select(point => point.Z).Min();
    }

    internal double GetMaxZ()
    {
        return PlanarPoints.Select(point => point.Z).Max();
    }

    /// <summary>
    /// Builds an evaluation context over the shared joint cache, then turns each stored quad into a
    /// shell element for the solver list. The loading spec is looked up by Attachment. The material
    /// is EndCap or StartCap depending on firstStoreyDif.
    /// </summary>
    internal override void ApplyDesignLoads(Dictionary<PointKey, Node2> joints, List<SolverBase> entitiesList, double toler, int floorIndex, double[] floorsHeight, bool firstStoreyDif, bool lastStoreyDif)
    {
        var context = new EvaluationContext();
        context.Owner = this;
        context.Cache = joints;
        context.Elements = entitiesList;
        context.Depth = floorIndex;
        context.Tolerance = toler;
        context.Weights = floorsHeight;

        // The context is filled in before this check, but nothing below runs for a dirty element.
        if (isDirty)
            return;
        var spec = OwnerModel.Model.statesByKey[Attachment];
        var material = firstStoreyDif ? EndCap : StartCap;
        // For a non-exterior spec, each factor is scaled by the cube of a height ratio. For
        // example, a TopHeight of 2 over a Height of 4 multiplies the factor by 0.125. Factors C
        // and F use the mean of the top and bottom heights.
        if (!spec.IsExterior)
        {
            material.FactorG *= Math.Pow(spec.TopHeight / spec.Height, 3.0);
            material.FactorH *= Math.Pow(spec.TopHeight / spec.Height, 3.0);
            material.FactorA *= Math.Pow(spec.TopHeight / spec.Height, 3.0);
            material.FactorB *= Math.Pow(spec.BottomHeight / spec.Height, 3.0);
            material.FactorC *= Math.Pow((spec.TopHeight + spec.BottomHeight) * 0.5 / spec.Height, 3.0);
            material.FactorD *= Math.Pow(spec.TopHeight / spec.Height, 3.0);
            material.FactorE *= Math.Pow(spec.BottomHeight / spec.Height, 3.0);
            material.FactorF *= Math.Pow((spec.TopHeight + spec.BottomHeight) * 0.5 / spec.Height, 3.0);
        }

        if (Quads is not null)
        {
            // Each quad's corners are mapped through ComputeValue. A quad is kept only if its four
            // mapped corners give four distinct keys and its area exceeds 1E-05, so collapsed or
            // sliver quads are dropped.
            foreach (var quad in Quads)
            {
                var points = quad.Item1;
                var array = points.Select(context.ComputeValue).ToArray();
                if (array.Select(DelegateCache.Instance.GetKey).Distinct().Count() == array.Length && ComputeArea(quad) > 1E-05)
                {
                    // cachedLength is multiplied by π/180, the degree-to-radian factor, so 90
                    // becomes π/2. The quad's row and column numbers travel through as Item2 and
                    // Item3.
                    var auxPlateQuad = new QuadShellElement(array, spec.Height, spec.Length, spec.Ratio, quad.Item2, quad.Item3, this, spec.IsCurved, (spec.Kind == SegmentKind.Third) || (spec.Kind == SegmentKind.Fourth), material, (cachedLength * Math.PI) / 180.0, lastStoreyDif);
                    // Only elements whose isDirty flag is set after construction reach the solver
                    // list.
                    if (auxPlateQuad.isDirty)
                    {
                        entitiesList.Add(auxPlateQuad);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits the quad along the diagonal from corner 0 to corner 2. Each triangle's area is half
    /// the length of its cross product, and the three components of that product are the xy, xz and
    /// yz terms. A unit square in the XY plane gives xy = -1 for each triangle, so the areas are
    /// 0.5 + 0.5 = 1.
    /// </summary>
    private double ComputeArea((Point3D[], double, double) quad)
    {
        var corners = quad.Item1;
        return TriangleArea(corners[0], corners[1], corners[2]) + TriangleArea(corners[0], corners[2], corners[3]);

        static double TriangleArea(Point3D a, Point3D b, Point3D c)
        {
            var xy = b.X * a.Y - c.X * a.Y - a.X * b.Y + c.X * b.Y + a.X * c.Y - b.X * c.Y;
            var xz = b.X * a.Z - c.X * a.Z - a.X * b.Z + c.X * b.Z + a.X * c.Z - b.X * c.Z;
            var yz = b.Y * a.Z - c.Y * a.Z - a.Y * b.Z + c.Y * b.Z + a.Y * c.Z - b.Y * c.Z;
            return 0.5 * Math.Sqrt(Math.Pow(xy, 2.0) + Math.Pow(xz, 2.0) + Math.Pow(yz, 2.0));
        }
    }

    /// <summary>
    /// Rebuilds Quads and Points from an ordered contour by peeling points off both ends. Each step
    /// meshes the strip bounded by the first→last and second→beforeLast edges. The row count is
    /// fixed by the first strip, so later strips line up with it. When three points remain, a fan
    /// toward the middle point closes the mesh. Example: with six points, the strips are
    /// p0,p1,p4,p5 and then p1,p2,p3,p4, and the second strip adds its end boundary because only
    /// two points remain. With five points, the second step fans p1,p2,p3.
    /// </summary>
    internal void BuildStrips(IEnumerable<Point3D> contour, double meshSize)
    {
        Quads = new List<(Point3D[], double, double)>();
        Points = new List<Point3D>();
        var remaining = contour.ToList();
        var divisions = 0;
        var stripDivisions = 0;
        var column = 0;
        for (var step = 0; step < contour.Count() / 2; step++)
        {
            // column starts at 1 on the first step and grows by one for each step.
            column++;
            if (remaining.Count >= 4)
            {
                var first = remaining[0];
                var second = remaining[1];
                var beforeLast = remaining[remaining.Count - 2];
                var last = remaining[remaining.Count - 1];
                remaining = remaining.GetRange(1, remaining.Count - 2);
                if (divisions == 0)
                {
                    // Ceiling rounds up, so a span of 2.3 with a mesh size of 1 gives 3 rows. A
                    // zero span gives 0 and therefore no quads.
                    divisions = (int)Math.Ceiling(first.DistanceTo(last) / meshSize);
                }

                stripDivisions = (int)Math.Ceiling(first.DistanceTo(second) / meshSize);
                AddGridPatch(Quads, first, second, beforeLast, last, divisions, stripDivisions, column, Points, step == 0, remaining.Count < 3);
            }
            else if (remaining.Count == 3)
            {
                var first = remaining[0];
                var apex = remaining[1];
                var last = remaining[2];
                if (divisions == 0)
                {
                    divisions = (int)Math.Ceiling(first.DistanceTo(last) / meshSize);
                }

                stripDivisions = (int)Math.Ceiling(first.DistanceTo(apex) / meshSize);
                AddFanPatch(Quads, first, apex, last, divisions, stripDivisions, column, Points, step == 0);
                return;
            }
        }
    }

    /// <summary>
    /// Splits both side edges into the same number of rows and splits each row band into columns.
    /// Each quad gets its corners in the order lower start, upper start, upper end, lower end, and
    /// is tagged with its row and its absolute column. Boundary points are collected from the start
    /// side, the end side, the lowest row and the highest row.
    /// </summary>
    private void AddGridPatch(List<(Point3D[], double, double)> quads, Point3D start, Point3D next, Point3D beforeEnd, Point3D end, int rows, int columns, int firstColumn, List<Point3D> boundary, bool addStart, bool addEnd)
    {
        var leftEdge = new Segment3D(start, end);
        var rightEdge = new Segment3D(next, beforeEnd);
        for (var row = 0; row < rows; row++)
        {
            double rowPosition = row;
            var bottomLeft = leftEdge.PointAt(rowPosition / rows);
            var bottomRight = rightEdge.PointAt(rowPosition / rows);
            var topLeft = leftEdge.PointAt((rowPosition + 1.0) / rows);
            var topRight = rightEdge.PointAt((rowPosition + 1.0) / rows);
            var lower = new Segment3D(bottomLeft, bottomRight);
            var upper = new Segment3D(topLeft, topRight);
            if (addStart)
            {
                boundary.Add(bottomLeft);
            }

            if (addEnd)
            {
                boundary.Add(bottomRight);
            }

            for (var col = 0; col < columns; col++)
            {
                double colPosition = col;
                var lowerStart = lower.PointAt(colPosition / columns);
                var upperStart = upper.PointAt(colPosition / columns);
                var lowerEnd = lower.PointAt((colPosition + 1.0) / columns);
                var upperEnd = upper.PointAt((colPosition + 1.0) / columns);
                if (row == 0)
                {
                    boundary.Add(lowerStart);
                }

                if (row == rows - 1)
                {
                    boundary.Add(upperStart);
                }

                quads.Add((new[] { lowerStart, upperStart, upperEnd, lowerEnd }, row, firstColumn + col));
            }
        }
    }

    /// <summary>
    /// Splits the base into rows, and each row slice gives two rays that meet at the apex. Both
    /// rays are split into columns.
    /// </summary>
    private void AddFanPatch(List<(Point3D[], double, double)> quads, Point3D start, Point3D apex, Point3D end, int rows, int columns, int firstColumn, List<Point3D> boundary, bool addStart)
    {
        var baseLine = new Segment3D(start, end);
        for (var row = 0; row < rows; row++)
        {
            double rowPosition = row;
            var baseStart = baseLine.PointAt(rowPosition / rows);
            var baseEnd = baseLine.PointAt((rowPosition + 1.0) / rows);
            var firstRay = new Segment3D(baseStart, apex);
            var secondRay = new Segment3D(baseEnd, apex);
            if (addStart)
            {
                boundary.Add(baseStart);
            }

            for (var col = 0; col < columns; col++)
            {
                double colPosition = col;
                var firstLower = firstRay.PointAt(colPosition / columns);
                var secondLower = secondRay.PointAt(colPosition / columns);
                var firstUpper = firstRay.PointAt((colPosition + 1.0) / columns);
                var secondUpper = secondRay.PointAt((colPosition + 1.0) / columns);
                if (row == 0)
                {
                    boundary.Add(firstLower);
                }

                // In the last column the second ray stops half a step short of the apex, while the
                // first ray still reaches it. This keeps the last quad of each row from having two
                // corners on the apex. With 4 columns the point sits at 3.5/4 = 0.875 along the
                // ray.
                if (col == columns - 1)
                {
                    secondUpper = secondRay.PointAt((colPosition + 0.5) / columns);
                }

                if (row == rows - 1)
                {
                    boundary.Add(secondUpper);
                }

                quads.Add((new[] { firstLower, secondLower, secondUpper, firstUpper }, row, firstColumn + col));
            }
        }
    }

    /// <summary>
    /// Walks the raw design results of this element and records a region label for each edge or
    /// composite child. Each label carries its load case, a case-type text, a factor, and an Anchor
    /// named after the child.
    /// </summary>
    private void LoadEntities()
    {
        foreach (ChildRef child in EvaluateQuery(GetPrimaryKey(), new QueryKey[] { EntityRelation.RawDesignResults }))
        {
            if (child is EdgeRef)
            {
                ChangeRecord record = EvaluateQuery(child, new QueryKey[] { EdgeRef.NumberLiteral });
                var caseType = string.Empty;
                // Categories not listed here leave caseType as an empty string.
                switch (record.Category)
                {
                    case RecordCategory.Fourth:
                        caseType = StringDecoder.GetString(994826535);
                        break;
                    case RecordCategory.Fifth:
                        caseType = StringDecoder.GetString(994826559);
                        break;
                    case RecordCategory.Sixth:
                        caseType = StringDecoder.GetString(994827259);
                        break;
                    case RecordCategory.First:
                        caseType = StringDecoder.GetString(994829646);
                        break;
                    case RecordCategory.Second:
                        caseType = StringDecoder.GetString(994832160);
                        break;
                    case RecordCategory.Third:
                        caseType = StringDecoder.GetString(994821719);
                        break;
                    case RecordCategory.Seventh:
                        caseType = StringDecoder.GetString(995004439);
                        break;
                    case RecordCategory.Eighth:
                        caseType = StringDecoder.GetString(995004459);
                        break;
                    case RecordCategory.Ninth:
                        caseType = StringDecoder.GetString(994827148);
                        break;
                }

                double value = EvaluateQuery(child, new QueryKey[] { EdgeRef.ScaleLiteral });
                LoadCaseElement loadCase = EvaluateQuery(child, new QueryKey[] { ChildItem2.Descriptor });
                OwnerModel.Model.regionLabels.Add((this, loadCase, caseType, value, new Anchor(StringDecoder.GetString(995004479) + child.GetName(), loadCase, value, Steps), value));
            }
            else if (child is CompositeMember composite)
            {
                // Every member of a composite adds its own label with its own load case and
                // factor. All of them share the same case-type text used for the Sixth category.
                foreach (BaseNode member in composite.Evaluator.Children)
                {
                    var loadCase = (LoadCaseElement)EvaluateQuery(member, new QueryKey[] { CallNode.LoadCaseKey });
                    var value = (double)EvaluateQuery(member, new QueryKey[] { CallNode.FactorKey });
                    OwnerModel.Model.regionLabels.Add((this, loadCase, StringDecoder.GetString(994827259), value, new Anchor(StringDecoder.GetString(995004479) + composite.GetName(), loadCase, value, Steps), value));
                }
            }
            else if (child is ScalarRef)
            {
                _ = (double)EvaluateQuery(child, new QueryKey[] { ScalarRef.ValueKey });
                _ = (LoadCaseElement)EvaluateQuery(child, new QueryKey[] { ChildItem2.Descriptor });
            }
        }
    }

    /// <summary>
    /// Returns cachedArea, the same value GetLabel rounds into its area part.
    /// </summary>
    internal double GetWidth()
    {
        return cachedArea;
    }

    /// <summary>
    /// With fewer than three points, or once validated, this returns true without checking the
    /// points. Otherwise it is true if any point matches the IsEmptyPointOther delegate.
    /// </summary>
    internal bool HasInteriorPoint()
    {
        if (!IsValidated && PlanarPoints.Count >= 3)
        {
            return PlanarPoints.Any(DelegateCache.Instance.IsEmptyPointOther);
        }

        return true;
    }

    internal bool IsDegenerate()
    {
        return IsValidated || PlanarPoints.Count < 3;
    }

    internal EntityRecord GetFinish()
    {
        return Attachment;
    }

    internal void SetFinish(EntityRecord finish)
    {
        Attachment = finish;
    }

    internal double GetOffset()
    {
        return cachedLength;
    }

    internal void SetOffset(double offset)
    {
        cachedLength = offset;
    }

    /// <summary>
    /// A point within 0.01 of the contour counts as inside.
    /// </summary>
    internal bool IsPointInRegion(Point3D point)
    {
        return Patch.IsPointInside(point) || Patch.IsPointOnContour(point, 0.01);
    }

    /// <summary>
    /// Removes the span between lowerLimit and upperLimit from ParameterRanges. Ranges that lie
    /// wholly on either side are kept. The first range matching SpansLower keeps its start and ends
    /// at lowerLimit, and the last range matching SpansUpper starts at upperLimit. For example, if
    /// (0,10) matches both tests for the interval (3,5), it becomes (0,3) and (5,10).
    /// </summary>
    internal void ApplyInterval(double lowerLimit, double upperLimit)
    {
        var interval = new IntervalRange();
        interval.LowerLimit = lowerLimit;
        interval.UpperLimit = upperLimit;
        // The whole rebuild runs under SyncRoot, so code holding the same lock never sees the list
        // half cleared.
        lock (SyncRoot)
        {
            if (!CollectionHelpers.HasItems(ParameterRanges))
            {
                return;
            }

            var ranges = new List<(double, double)>();
            ranges.AddRange(ParameterRanges.Where(interval.EndsAtOrBelow));
            var lowerSpans = ParameterRanges.Where(interval.SpansLower).ToArray();
            if (CollectionHelpers.IsNotEmpty(lowerSpans))
            {
                ranges.Add((lowerSpans.First().Item1, interval.LowerLimit));
            }

            var upperSpans = ParameterRanges.Where(interval.SpansUpper).ToArray();
            if (CollectionHelpers.IsNotEmpty(upperSpans))
            {
                ranges.Add((interval.UpperLimit, upperSpans.Last().Item2));
            }

            ranges.AddRange(ParameterRanges.Where(interval.StartsAtOrAbove));
            // The new list must be built before Clear, because every predicate above reads
            // ParameterRanges. The result is then filtered by IsBelowThreshold.
            ParameterRanges.Clear();
            ParameterRanges.AddRange(ranges.Where(DelegateCache.Instance.IsBelowThreshold));
        }
    }
}
