/*
 * Provides the helper routines of RegionBuilder2. Small accumulators keep the largest-magnitude
 * load per key in a DynamicValue's StyleCache and DirectionCache. Geometry utilities snap points,
 * split segments into pieces, find where a segment crosses support and opening polylines, and lay
 * a rotated cell grid over a region to produce hatch segments. CollectSections solves each planar
 * frame element for every load combination, builds combined vectors for the Braces entries, and
 * writes start and end station rows into EtabsData.Sectors. The remaining members expose fields,
 * cache chains of conversions, and hold captured state for the lambdas of CollectSections and
 * FindItem.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using devDept.Geometry;
using MathNet.Numerics.LinearAlgebra;
using Dialogs;
using Line = devDept.Eyeshot.Entities.Line;
using Region = devDept.Eyeshot.Entities.Region;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    /// <summary>
    /// Returns the largest value of each of three measurements over all sections, read through the
    /// DelegateCache selectors. Any exception falls through to the catch, for example Max on an
    /// empty list or a null list, and then all three values come back as zero.
    /// </summary>
    private (double, double, double) GetExtents(List<AngleSection> semimajorAxes)
    {
        try
        {
            double maxXX = semimajorAxes.Select(DelegateCache.Instance.GetMeasurementD).Max();
            double maxYY = semimajorAxes.Select(DelegateCache.Instance.GetMeasurementE).Max();
            double maxXY = semimajorAxes.Select(DelegateCache.Instance.GetMeasurementF).Max();
            return (maxXX, maxYY, maxXY);
        }
        catch
        {
            // Zero extents here cannot be told apart from sections whose maxima really are zero.
            return (0, 0, 0);
        }
    }

    /// <summary>
    /// Computes a load as distance × factorA × factorB × cellSizeDouble × moment × loadFactor,
    /// rounds it to two decimals, and stores it in item.StyleCache. The key is (firstKey,
    /// secondKey, layerKey, true, default ElementKind). If that key already holds an entry, the
    /// larger-magnitude load wins.
    /// </summary>
    private void AddWeightedEntry(double firstKey,
        double secondKey,
        LayerKey layerKey,
        DynamicValue item,
        int sorting,
        HashSet<DynamicValue> gravityItems,
        double eccentricity,
        double gravityEccentricity,
        double distance,
        double factorA,
        double factorB,
        double cellSizeDouble,
        double loadFactor)
    {
        string sort = sorting.ToString();
        double moment = eccentricity;
        // Gravity items use gravityEccentricity instead of eccentricity, and their sort label gets
        // a decoded suffix after the sorting number, so the stored label shows which moment was
        // used.
        if (gravityItems.Contains(item))
        {
            moment = gravityEccentricity;
            sort = sorting.ToString() + StringDecoder.GetString(994804421);
        }
        // Example: 2 × 2 × 1 × 1 × 0.5 × 1.2 = 2.4, which is stored. With factorA 1.5 and cell
        // size 0.5 the product is 0.72, which is dropped by the check below.
        double loadMo = distance * factorA * factorB * cellSizeDouble * moment * loadFactor;
        loadMo = Math.Round(loadMo, 2);
        // Only loads whose rounded magnitude is strictly above 1 are recorded. Smaller ones leave
        // the cache untouched, even when no entry exists for the key.
        if (Math.Abs(loadMo) > 1)
        {
            // An existing entry is merged through PickLarger rather than overwritten, so repeated
            // calls for the same key keep the peak magnitude regardless of sign.
            if (item.StyleCache.TryGetValue((firstKey, secondKey, layerKey, true, default(ElementKind)), out var value))
            {
                item.StyleCache[(firstKey, secondKey, layerKey, true, default(ElementKind))] = PickLarger(value, loadMo, sort, item.Direction);
                return;
            }
            item.StyleCache[(firstKey, secondKey, layerKey, true, default(ElementKind))] = (loadMo, sort, item.Direction);
        }
    }

    /// <summary>
    /// Returns the new load and label unless the stored load has a strictly larger magnitude, in
    /// which case the stored load and label are kept. The direction always comes from the
    /// vectorInWpf argument.
    /// </summary>
    private (double, string, Vector3D) PickLarger((double, string, Vector3D) valueDictionary,
        double load,
        string pickup,
        Vector3D vectorInWpf)
    {
        // Equal magnitudes keep the new values. For example, a stored −3 and a new 3 give 3 with
        // the new label.
        if (Math.Abs(load) < Math.Abs(valueDictionary.Item1))
        {
            load = valueDictionary.Item1;
            pickup = valueDictionary.Item2;
        }
        return (load, pickup, vectorInWpf);
    }

    /// <summary>
    /// Records value in item.DirectionCache under the key distance, together with item.Direction,
    /// but only when its magnitude exceeds 1. For an existing key, the value with the larger
    /// magnitude is kept, and ties go to the new value.
    /// </summary>
    private void AddOffsetEntry(double distance,
        double secondKey,
        DynamicValue item,
        double value)
    {
        if (Math.Abs(value) > 1)
        {
            if (item.DirectionCache.TryGetValue(distance, out var existing))
            {
                double result = value;
                if (Math.Abs(result) < Math.Abs(existing.Item1))
                {
                    result = existing.Item1;
                }
                item.DirectionCache[distance] = (result, item.Direction);
                return;
            }
            item.DirectionCache[distance] = (value, item.Direction);
        }
    }

    /// <summary>
    /// Snaps a point to an already collected one. It returns the first list entry that
    /// AnnotationToolCommand.AreEqual2D matches within proximity. Otherwise it appends the point to
    /// the list and returns the point itself. The caller's list is mutated and shared across calls,
    /// so earlier points win over later near-duplicates.
    /// </summary>
    private Point2D FindOrAddPoint(Point2D point, List<Point2D> dictionaryPointsWithoutRepeat, double proximity)
    {
        Point2D pointResult = point;
        double proximityResult = proximity;
        // A null point or a null list returns the point unchanged, and nothing is added.
        if (pointResult is null || dictionaryPointsWithoutRepeat is null)
        {
            return pointResult;
        }
        // Linear scan in list order; the cost grows with the number of collected points.
        Point2D existingPoint = dictionaryPointsWithoutRepeat.Where(s => AnnotationToolCommand.AreEqual2D(pointResult, s, proximityResult)).FirstOrDefault();
        if (existingPoint is null)
        {
            existingPoint = pointResult;
            dictionaryPointsWithoutRepeat.Add(pointResult);
        }
        return existingPoint;
    }

    /// <summary>
    /// Returns the tuple list stored in groupsByKey for this member. The list is returned by
    /// reference, so changes to it show up in the map.
    /// </summary>
    internal List<(FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem)> GetEntries(StructuralMember member)
    {
        // The member is cast through object to FramePlanItem, which throws InvalidCastException if
        // it is not one.
        if (groupsByKey.TryGetValue((FramePlanItem)(object)member, out var entries))
        {
            return entries;
        }
        // A miss yields a fresh empty list each time. Adding to it does not create an entry in
        // groupsByKey.
        return new List<(FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem)>(0);
    }

    /// <summary>
    /// Post-increment: returns the current counter and then advances it, so consecutive calls give
    /// consecutive ids starting from the counter's present value.
    /// </summary>
    internal int NextId()
    {
        return idCounter++;
    }

    internal CheckTarget GetSource2()
    {
        return source;
    }

    internal List<FrameAnalysis> GetItems()
    {
        return Layers;
    }

    /// <summary>
    /// Each Get/Set pair from here to SetScaleY reads or writes the one backing field named in its
    /// body, directly, with no checks or change notification.
    /// </summary>
    public double GetOriginX()
    {
        return axisMinX;
    }

    public void SetOriginX(double value)
    {
        axisMinX = value;
    }

    public double GetOriginY()
    {
        return axisMinY;
    }

    public void SetOriginY(double value)
    {
        axisMinY = value;
    }

    public double GetOriginZ()
    {
        return axisMaxX;
    }

    public void SetOriginZ(double value)
    {
        axisMaxX = value;
    }

    public double GetSpanX()
    {
        return axisMaxY;
    }

    public void SetSpanX(double value)
    {
        axisMaxY = value;
    }

    public double GetSpacing()
    {
        return marginLeft;
    }

    public void SetSpacing(double value)
    {
        marginLeft = value;
    }

    public double GetPitch()
    {
        return marginTop;
    }

    public void SetPitch(double value)
    {
        marginTop = value;
    }

    public double GetSpanY()
    {
        return spanY;
    }

    public void SetSpanY(double value)
    {
        spanY = value;
    }

    public double GetSpanZ()
    {
        return spanZ;
    }

    public void SetSpanZ(double value)
    {
        spanZ = value;
    }

    public double GetScaleX()
    {
        return scaleX2;
    }

    public void SetScaleX(double value)
    {
        scaleX2 = value;
    }

    public double GetScaleY()
    {
        return scaleY2;
    }

    public void SetScaleY(double value)
    {
        scaleY2 = value;
    }

    internal ObservableCollection<ContourPath> GetRows()
    {
        return layers;
    }

    /// <summary>
    /// Concatenates a decoded prefix with the index field.
    /// </summary>
    public override string ToString()
    {
        return StringDecoder.GetString(995002624) + index.ToString();
    }

    /// <summary>
    /// Applies a chain of CalcerKey conversions to host and memoizes the result under ArgsKey(host,
    /// conversions). Because the result is dynamic, members used on it are bound at run time.
    /// </summary>
    internal dynamic ApplyConversions(ICalcerHost host, params CalcerKey[] conversions)
    {
        var key = new ArgsKey(host, conversions);
        object obj;
        // A hit returns the stored object without re-running any conversion, even if the stored
        // result was null.
        if (cache.TryGetValue(key, out obj))
        {
            return obj;
        }
        // Each step wraps the previous result in a ValuePair whose data source holds only
        // GetFallback(), and evaluates the next conversion on it. Order matters: the keys [A, B]
        // apply A first. With no conversions, host itself is returned and cached.
        dynamic current = host;
        foreach (var conversion in conversions)
        {
            current = new ValuePair(new EmptyDataSource(new ICalcerHost[] { GetFallback() }), current).GetValue(conversion);
        }
        // The cache is written only after the whole chain succeeds. If a step throws, nothing is
        // stored.
        cache[key] = current;
        return current;
    }

    /// <summary>
    /// Returns the first entry of Layers whose GetSpec() compares == to story, or null if none
    /// does.
    /// </summary>
    internal FrameAnalysis FindItem(StoryInfo story)
    {
        var filter = new ItemFilter();
        filter.Story = story;
        return Layers.Where(filter.IsForStory).FirstOrDefault();
    }

    /// <summary>
    /// Rebuilds EtabsData.Sectors from solver results. For each planar frame element it computes
    /// end forces per output case and forms per-combination vectors relative to the first case. It
    /// then builds scaled and summed vectors for Braces entries, and emits one start row and one
    /// end row for each vector of each qualifying Braces key.
    /// </summary>
    private void CollectSections(Dictionary<string, List<(string, double)>> dictionaryLabelNameAndPointLoad,
        List<SolverBase> solvers,
        Dictionary<string, List<int>> loadCombinations,
        Matrix<double> linearTransform,
        List<WeightedNode> startNodes,
        List<WeightedNode> endNodes,
        int numberOutputCaseBuilding)
    {
        var matrixContext = new MatrixContext();
        matrixContext.Displacements = linearTransform;
        // Assigning a new list discards every row from earlier runs before any row is added.
        PrilaFens.WinMain.winMainThis.EtabsData.Sectors = new List<(string, string, double, double, double, double, double, double, double)>();
        // ToArray snapshots the filtered solvers. The foreach cast to FrameElement throws
        // InvalidCastException for any filtered solver that is not one.
        foreach (FrameElement frame in solvers.Where(DelegateCache.Instance.IsWrappedPlanar).ToArray())
        {
            var columnSolver = new ColumnSolver();
            columnSolver.columnSource = matrixContext;
            columnSolver.solver = frame;
            // The node's coordinates are those of its point key (Node2.Key).
            if (columnSolver.solver.StartNode.Key.GetX() == 0 && columnSolver.solver.StartNode.Key.GetY() == 0 && columnSolver.solver.StartNode.Key.GetZ() == 1200)
            {
                columnSolver.solver.EndNode.Key.GetZ();
            }

            // Station fractions move inward by the offsets. Example: StartFraction 0, StartOffset
            // 300, Length 6000 gives x = 0.05. EndFraction 1, EndOffset 600 gives y = 0.9.
            double x = columnSolver.solver.StartFraction;
            double y = columnSolver.solver.EndFraction;
            _ = columnSolver.solver.StartOffset;
            _ = columnSolver.solver.EndOffset;
            if (columnSolver.solver.StartOffset > 0)
            {
                x += columnSolver.solver.StartOffset / columnSolver.solver.Length;
            }

            if (columnSolver.solver.EndOffset > 0)
            {
                y -= columnSolver.solver.EndOffset / columnSolver.solver.Length;
            }

            // The load matrix must be assigned to columnSolver.matrix before any SolveColumn call
            // below uses it.
            Matrix<double> stressMatrix = columnSolver.solver.BuildLoadMatrix(false, x, y, loadCombinations, numberOutputCaseBuilding);
            columnSolver.matrix = stressMatrix;
            // Row positions use the Length of solverSettings seen as a FramePlanItem, not
            // solver.Length, which was used for the offsets.
            double length = ((FramePlanItem)(object)columnSolver.solver.solverSettings).Length;
            Math.Abs(columnSolver.solver.StartFraction);
            Math.Abs(columnSolver.solver.EndFraction - 1);
            var vectorsByName = new Dictionary<string, Vector<double>[]>();
            // Each combination maps a name to output column indices. For [3, 5, 7] the stored
            // vectors are f3 − f3 (zero), f5 − f3 and f7 − f3.
            foreach (var loadCombination in loadCombinations)
            {
                var difference = new ColumnDifference();
                difference.solverContext = columnSolver;
                difference.columnIndex = loadCombination.Value.First();
                Vector<double>[] columns = loadCombination.Value.Select(difference.solverContext.SolveColumn).ToArray();
                vectorsByName[loadCombination.Key] = columns.Select(difference.SubtractColumn).ToArray();
            }

            // Each matching Braces entry lists (LoadCase, factor) pairs. Point loads are found by
            // load case name, and each point load names a vector set in vectorsByName. Results are
            // written back into that same dictionary, so a later entry can use an earlier entry's
            // vectors, and the order of Braces matters.
            foreach (var column in PrilaFens.WinMain.winMainThis.EtabsData.Braces.Where(DelegateCache.Instance.HasAqpg))
            {
                var combined = new List<Vector<double>>();
                foreach (var loadCase in column.Value.azfg)
                {
                    var force = new ForceContext();
                    force.vbm = loadCase;
                    if (dictionaryLabelNameAndPointLoad.TryGetValue(force.vbm.Item1.Name, out var pointLoads))
                    {
                        foreach (var pointLoad in pointLoads)
                        {
                            var result = new ResultContext();
                            result.weights = force;
                            result.factor = pointLoad;
                            if (vectorsByName.TryGetValue(result.factor.Item1, out var vectors))
                            {
                                // While CollectionHelpers.dnb reports false for combined, the
                                // scaled vectors are appended as they are. Otherwise every
                                // combined vector is paired with every new scaled vector, so
                                // counts multiply: 2 existing × 3 new = 6.
                                if (!CollectionHelpers.dnb(combined))
                                {
                                    combined.AddRange(vectors.Select(result.ScaleVector));
                                }
                                else
                                {
                                    var expanded = new List<Vector<double>>();
                                    foreach (var vector in combined)
                                    {
                                        var pair = new PairContext();
                                        pair.scaler = result;
                                        pair.baseVector = vector;
                                        expanded.AddRange(vectors.Select(pair.AddScaled));
                                    }
                                    combined = expanded;
                                }
                            }
                        }
                    }
                }
                // An entry with no matching point loads or vector sets stores an empty array, and
                // a Braces key equal to a combination name replaces that combination's vectors.
                vectorsByName[column.Key] = combined.ToArray();
            }

            // The indexer throws KeyNotFoundException unless every entry matching HasAqpgEntry got
            // a vector set, either from a combination name or from the loop above. Each vector
            // needs at least 12 components, 0–5 for the start and 6–11 for the end.
            foreach (var column in PrilaFens.WinMain.winMainThis.EtabsData.Braces.Where(DelegateCache.Instance.HasAqpgEntry))
            {
                foreach (Vector<double> vector in vectorsByName[column.Key])
                {
                    // Each vector gives two rows: the start station at x * length, and the end
                    // station at y * length. The start row negates components 0, 1, 2 and 5. The
                    // end row negates only component 10.
                    // Rows are keyed by the member's ETABS name, the name WinMain stores in its
                    // DisplayName from the ETABS tables (as the read rows of Sectors are).
                    PrilaFens.WinMain.winMainThis.EtabsData.Sectors.Add(
                        (columnSolver.solver.solverSettings.GetPrimaryKey().DisplayName,
                        column.Key,
                        x * length,
                        -vector[0],
                        -vector[1],
                        -vector[2],
                        vector[3],
                        vector[4],
                        -vector[5]));
                    PrilaFens.WinMain.winMainThis.EtabsData.Sectors.Add(
                        (columnSolver.solver.solverSettings.GetPrimaryKey().DisplayName,
                        column.Key,
                        y * length,
                        vector[6],
                        vector[7],
                        vector[8],
                        vector[9],
                        -vector[10],
                        vector[11]));
                }
            }
        }
    }

    /// <summary>
    /// Splits the segment from start to end into equal bins and adds one short piece per bin, each
    /// distanceSeparation long and centred in its bin. Cover, diameter, separation and accuracy are
    /// copied unchanged onto every tuple.
    /// </summary>
    private void SubdivideSegment(List<(Point3D, Point3D, double, double, double, double)> pointsAndSettingsBeams,
        Point3D start, Point3D end, double cover, double diameter, double distanceSeparation, double accuracy)
    {
        Segment3D segment = new Segment3D(start, end);
        // split up the line into distinct parts
        var cantidad = Math.Ceiling(segment.Length / (distanceSeparation + accuracy));
        var shorterLengthPercentage = distanceSeparation / segment.Length;
        // Example: length 1000, separation 90, accuracy 10 gives 10 bins of 100. Piece 0 runs from
        // parameter 0.05 − 0.045 = 0.005 to 0.095. The gap between neighbours is bin length minus
        // separation, at most the accuracy. A zero-length segment gives zero bins and adds
        // nothing.
        for (int i = 0; i < cantidad; i++)
        {
            pointsAndSettingsBeams.Add((
                segment.
                    PointAt((0.5 + i) / cantidad - (shorterLengthPercentage / 2)),
                    segment.
                    PointAt((0.5 + i) / cantidad + (shorterLengthPercentage / 2)),
                    cover,
                    diameter,
                    distanceSeparation,
                    accuracy)
            );
        }
    }

    /// <summary>
    /// Returns a new point shifted by the offsets. X and Y shift by whole units, and the input
    /// point is not modified.
    /// </summary>
    private Point3D TranslatePoint(Point3D point, int offsetFinalPointX, int offsetFinalPointY, double offsetFinalPointZ)
    {
        return new Point3D(point.X + offsetFinalPointX, point.Y + offsetFinalPointY, point.Z + offsetFinalPointZ);
    }

    /// <summary>
    /// Returns the XY distance only for points whose Z values are exactly equal. Any Z difference,
    /// however tiny, returns the constant 100000 instead.
    /// </summary>
    private double PlanarDistance(Point3D x, Point3D y)
    {
        if (x.Z != y.Z)
        {
            return 100000;
        }
        return Math.Sqrt(Math.Pow(x.X - y.X, 2) + Math.Pow(x.Y - y.Y, 2));
    }

    /// <summary>
    /// Intersects the segment through pointLevel's first two points with every edge of the wall
    /// polylines and the forbidden-area polylines. It collects Item1 of each IntersectLines result,
    /// and results of null are skipped.
    /// </summary>
    private (double Max, double Min, double MaxWithoutOpenings, double MinWithoutOpenings) ComputeBounds(DynamicValue pointLevel,
        List<Point3D[]> mergedSupportPointsWalls,
        List<Point3D[]> forbiddenAreaWpf)
    {
        double? t;
        double maximumValue = 0;
        double minimumValue = 0;
        double maximumValueWithoutOpenings = 1;
        double minimumValueWithoutOpenings = 1;
        // pointLevel must supply at least two points.
        Point3D point = pointLevel.GetPointList()[0];
        Point3D point2 = pointLevel.GetPointList()[1];
        double offset = 0;
        Segment2D mainSegment2D = new Segment2D(point, point2);
        // With offset fixed at 0, both offset copies lie on the main segment, so the three tests
        // per edge give the same Item1.
        var mainSegment2DLeft = mainSegment2D.Offset(offset);
        var mainSegment2DRight = mainSegment2D.Offset(-offset);
        // Max and Min start at 0, so wall hits can only widen the range [0, 0]. Values 0.3 and 1.4
        // give Max 1.4 and Min 0.
        foreach (var mergedSupport in mergedSupportPointsWalls)
        {
            // Edges join consecutive points only, with no closing edge from the last point back to
            // the first, so closed outlines must repeat their first point.
            for (int j = 0; j < mergedSupport.Length - 1; j++)
            {
                t = AnnotationToolCommand.IntersectLines(mainSegment2D.P0, mainSegment2D.P1, mergedSupport[j], mergedSupport[j + 1], false, true, 0, 0)?.Item1;
                if (t != null)
                {
                    if (t > maximumValue)
                    {
                        maximumValue = (double)t;
                    }
                    if (t < minimumValue)
                    {
                        minimumValue = (double)t;
                    }
                }
                t = AnnotationToolCommand.IntersectLines(mainSegment2DLeft.P0, mainSegment2DLeft.P1, mergedSupport[j], mergedSupport[j + 1], false, true, 0, 0)?.Item1;
                if (t != null)
                {
                    if (t > maximumValue)
                    {
                        maximumValue = (double)t;
                    }
                    if (t < minimumValue)
                    {
                        minimumValue = (double)t;
                    }
                }
                t = AnnotationToolCommand.IntersectLines(mainSegment2DRight.P0, mainSegment2DRight.P1, mergedSupport[j], mergedSupport[j + 1], false, true, 0, 0)?.Item1;
                if (t != null)
                {
                    if (t > maximumValue)
                    {
                        maximumValue = (double)t;
                    }
                    if (t < minimumValue)
                    {
                        minimumValue = (double)t;
                    }
                }
            }
        }
        foreach (Point3D[] supportPointsNoWalls in forbiddenAreaWpf)
        {
            for (int j = 0; j < supportPointsNoWalls.Length - 1; j++)
            {
                t = AnnotationToolCommand.IntersectLines(mainSegment2D.P0, mainSegment2D.P1, supportPointsNoWalls[j], supportPointsNoWalls[j + 1], false, true, 0, 0)?.Item1;
                if (t != null)
                {
                    // Both opening values start at 1. The first takes the smallest hit below 1,
                    // and the second takes the largest hit above 1. Hits 0.4 and 0.7 give 0.4 and
                    // 1.
                    if (t < maximumValueWithoutOpenings)
                    {
                        maximumValueWithoutOpenings = (double)t;
                    }
                    if (t > minimumValueWithoutOpenings)
                    {
                        minimumValueWithoutOpenings = (double)t;
                    }
                }
                t = AnnotationToolCommand.IntersectLines(mainSegment2DLeft.P0, mainSegment2DLeft.P1, supportPointsNoWalls[j], supportPointsNoWalls[j + 1], false, true, 0, 0)?.Item1;
                if (t != null)
                {
                    if (t < maximumValueWithoutOpenings)
                    {
                        maximumValueWithoutOpenings = (double)t;
                    }
                    if (t > minimumValueWithoutOpenings)
                    {
                        minimumValueWithoutOpenings = (double)t;
                    }
                }
                t = AnnotationToolCommand.IntersectLines(mainSegment2DRight.P0, mainSegment2DRight.P1, supportPointsNoWalls[j], supportPointsNoWalls[j + 1], false, true, 0, 0)?.Item1;
                if (t != null)
                {
                    if (t < maximumValueWithoutOpenings)
                    {
                        maximumValueWithoutOpenings = (double)t;
                    }
                    if (t > minimumValueWithoutOpenings)
                    {
                        minimumValueWithoutOpenings = (double)t;
                    }
                }
            }
        }
        return (maximumValue, minimumValue, maximumValueWithoutOpenings, minimumValueWithoutOpenings);
    }

    /// <summary>
    /// Returns factor × the transpose of the matrix as a flat row-major array, which is the
    /// matrix's columns in order. It reads an n × n block where n is the row count. Example: [[1,
    /// 2], [3, 4]] with factor 2 gives [2, 6, 4, 8].
    /// </summary>
    private double[] ScaledTransposeToArray(Matrix<double> forceArray,
        double factor)
    {
        int columnNumber = forceArray.RowCount;
        double[] items = new double[columnNumber * columnNumber];
        for (int RowCount = 0; RowCount < columnNumber; RowCount++)
        {
            for (int j = 0; j < columnNumber; j++)
            {
                items[RowCount * columnNumber + j] = factor * forceArray[j, RowCount];
            }
        }
        return items;
    }

    /// <summary>
    /// True when value lies strictly inside (min − 1e-5, max + 1e-5). For example, value 5.000005
    /// with max 5 and min 0 is true, and value 5.0001 is false.
    /// </summary>
    private bool NearlyEquals(double value, double max, double min)
    {
        return value - max < 1e-5 && value - min > -1e-5;
    }

    /// <summary>
    /// Lays an axis-aligned grid of gridsSize × gridsSeparation cells over the region in a frame
    /// rotated by −angle about the origin and shifted by −offsetX, −offsetY. Each cell is tested
    /// with TryAddBoundedCell, and half-cells are added at the ends of runs. The lines collected in
    /// existLines are then mapped back to world coordinates as segments.
    /// </summary>
    private IEnumerable<Segment3D> GetHatchSegments(List<Line> existLines_v17,
        Region forbiddenArea,
        double gridsSize,
        double gridsSeparation,
        double offset,
        double angle,
        double offsetX,
        double offsetY,
        bool flag,
        bool aboveAndBelowGridsOrLeftAndRightGrids)
    {
        List<Line> existLines = new List<Line>();
        var rotation = new Rotation(-angle, Vector3D.AxisZ, new Point3D(0, 0, 0));
        var translation = new Translation(-offsetX, -offsetY, 0);
        // Use Entity.Clone to make a deep copy.
        Region forbiddenArea_v17 = (Region)forbiddenArea.Clone();
        // Rotation runs before translation. The inverse at the end undoes them in the opposite
        // order.
        forbiddenArea_v17.TransformBy(rotation);
        forbiddenArea_v17.TransformBy(translation);
        // Item1/Item2 act as the x range and Item3/Item4 as the y range. Example: x from 130 to
        // 470 with size 100 gives cell indices 1 to 5, which is 4 columns covering 100 to 500.
        var tupleXMaxMMaxAndMMinXMax = AnnotationToolCommand.GetBoundingBox(forbiddenArea_v17.GetPointsForBb());
        var valueMinX = Math.Floor(tupleXMaxMMaxAndMMinXMax.Item1 / gridsSize);
        var valueMinY = Math.Floor(tupleXMaxMMaxAndMMinXMax.Item3 / gridsSeparation);
        var valueMaxX = Math.Ceiling(tupleXMaxMMaxAndMMinXMax.Item2 / gridsSize);
        var valueMaxY = Math.Ceiling(tupleXMaxMMaxAndMMinXMax.Item4 / gridsSeparation);
        int QuantityX = (int)(valueMaxX - valueMinX);
        int QuantityY = (int)(valueMaxY - valueMinY);
        bool[,] arrayDatosInsideFA = new bool[QuantityX, QuantityY];
        // Full-cell pass: records TryAddBoundedCell's result for every cell, passing existLines as
        // the shared collection that the final loop converts.
        for (int i = (int)valueMinX; i < valueMaxX; i++)
        {
            for (int j = (int)valueMinY; j < valueMaxY; j++)
            {
                arrayDatosInsideFA[i - (int)valueMinX, j - (int)valueMinY] = TryAddBoundedCell(i * gridsSize,
                    j * gridsSeparation,
                    gridsSize,
                    gridsSeparation,
                    forbiddenArea_v17,
                    offset,
                    Tolerance,
                    existLines_v17,
                    existLines);
            }
        }
        bool[,] arrayDatosInsideFAWithAuxiliaryMatrixReferencesAboveAndBelowGrids = new bool[QuantityX, QuantityY];
        // Vertical pass: scans each column upward. A run's first true cell tests a half-height
        // cell just below it, and the first false cell after a run tests its own lower half. The
        // results are recorded in the auxiliary grid. A run that reaches the top row gets no
        // closing half-cell.
        if (aboveAndBelowGridsOrLeftAndRightGrids)
        {
            for (int i = (int)valueMinX; i < valueMaxX; i++)
            {
                bool inside = false;
                for (int j = (int)valueMinY; j < valueMaxY; j++)
                {
                    if (arrayDatosInsideFA[i - (int)valueMinX, j - (int)valueMinY] == true)
                    {
                        if (inside == false)
                        {
                            inside = true;
                            // The below half-cell covers the upper half of the previous row. Its
                            // result is stored only when that row exists in the grid.
                            bool addedBelow =
                                TryAddBoundedCell(i * gridsSize,
                                (j - 0.5) * gridsSeparation,
                                gridsSize,
                                gridsSeparation / 2,
                                forbiddenArea_v17,
                                offset,
                                Tolerance,
                                existLines_v17,
                                existLines);
                            if (j > (int)valueMinY)
                            {
                                arrayDatosInsideFAWithAuxiliaryMatrixReferencesAboveAndBelowGrids[i - (int)valueMinX, j - (int)valueMinY - 1] = addedBelow;
                            }
                        }
                    }
                    else if (inside == true)
                    {
                        inside = false;
                        arrayDatosInsideFAWithAuxiliaryMatrixReferencesAboveAndBelowGrids[i - (int)valueMinX, j - (int)valueMinY] =
                            TryAddBoundedCell(i * gridsSize,
                            j * gridsSeparation,
                            gridsSize,
                            gridsSeparation / 2,
                            forbiddenArea_v17,
                            offset,
                            Tolerance,
                            existLines_v17,
                            existLines);
                    }
                }
            }
        }
        // Horizontal pass: scans each row, adding half-width cells at the left start and the right
        // end of runs. If the vertical pass was skipped, the auxiliary grid is all false, so every
        // end is tried.
        if (flag == true)
        {
            for (int j = (int)valueMinY; j < valueMaxY; j++)
            {
                bool inside = false;
                for (int i = (int)valueMinX; i < valueMaxX; i++)
                {
                    if (arrayDatosInsideFA[i - (int)valueMinX, j - (int)valueMinY] == true)
                    {
                        if (inside == false)
                        {
                            inside = true;

                            // A run starting at the first column always tries its left half-cell.
                            // Otherwise the try is skipped when the vertical pass marked the
                            // auxiliary cell to the left as true.
                            if (i == (int)valueMinX || arrayDatosInsideFAWithAuxiliaryMatrixReferencesAboveAndBelowGrids[i - (int)valueMinX - 1, j - (int)valueMinY] == false)
                            {
                                TryAddBoundedCell((i - 0.5) * gridsSize,
                                j * gridsSeparation,
                                gridsSize / 2,
                                gridsSeparation,
                                forbiddenArea_v17,
                                offset,
                                Tolerance,
                                existLines_v17,
                                existLines);
                            }
                        }
                    }
                    else if (inside == true)
                    {
                        inside = false;

                        if (arrayDatosInsideFAWithAuxiliaryMatrixReferencesAboveAndBelowGrids[i - (int)valueMinX, j - (int)valueMinY] == false)
                        {
                            TryAddBoundedCell(i * gridsSize,
                            j * gridsSeparation,
                            gridsSize / 2,
                            gridsSeparation,
                            forbiddenArea_v17,
                            offset,
                            Tolerance,
                            existLines_v17,
                            existLines);
                        }
                    }
                }
            }
        }
        // The inverse transforms are applied in reverse order: translate back first, then rotate
        // back.
        var rotation2 = new Rotation(angle, Vector3D.AxisZ, new Point3D(0, 0, 0));
        var translation2 = new Translation(offsetX, offsetY, 0);

        var gridsArray = new List<Segment3D>();
        foreach (var line in existLines)
        {
            // Endpoints are cloned so the line entities in existLines keep their grid-frame
            // coordinates.
            Point3D startPoint = (Point3D)line.StartPoint.Clone();
            Point3D endPoint = (Point3D)line.EndPoint.Clone();
            startPoint.TransformBy(translation2);
            endPoint.TransformBy(translation2);
            startPoint.TransformBy(rotation2);
            endPoint.TransformBy(rotation2);
            gridsArray.Add(new Segment3D(startPoint, endPoint));
        }
        return gridsArray;
    }

    // The capture of FindItem: the storey whose layer is looked for (as FindEntity matches it).
    private sealed class ItemFilter
    {
        public StoryInfo Story;

        /// <summary>
        /// Compares the layer's GetSpec() with Story using ==.
        /// </summary>
        internal bool IsForStory(FrameAnalysis b)
        {
            return b.GetSpec() == this.Story;
        }
    }

    // The outer capture of CollectSections: the displacements of the model, one column per
    // output case.
    private sealed class MatrixContext
    {
        public Matrix<double> Displacements;
    }

    // The capture of one member of CollectSections: its end forces for an output case are its
    // stiffness times its displacements plus its fixed-end loads, in its local axes
    // (FrameElement.ComputeEndForces).
    private sealed class ColumnSolver
    {
        public MatrixContext columnSource;

        public FrameElement solver;

        public Matrix<double> matrix;

        /// <summary>
        /// The matrix field must be set before this runs. The argument b selects the output case
        /// column of the displacements.
        /// </summary>
        internal Vector<double> SolveColumn(int b)
        {
            return this.solver.ComputeEndForces(this.matrix, true, this.columnSource.Displacements, b);
        }
    }

    // The capture of one load case of CollectSections: its output columns are taken relative to
    // its first one.
    private sealed class ColumnDifference
    {
        public ColumnSolver solverContext;

        public int columnIndex;

        /// <summary>
        /// Recomputes the base column on every call. The base column's own result is therefore a
        /// zero vector.
        /// </summary>
        internal Vector<double> SubtractColumn(Vector<double> b)
        {
            return b - this.solverContext.SolveColumn(this.columnIndex);
        }
    }

    // The capture of one load case of a combination and its scale factor.
    private sealed class ForceContext
    {
        /// <summary>
        /// Item1 is the load case, whose Name keys the point-load dictionary. Item2 is the case's
        /// factor in the combination.
        /// </summary>
        public (LoadCase, double) vbm;
    }

    // The capture of one point load of that case: a vector of the case is scaled by the case's
    // factor in the combination and by the load's own factor.
    private sealed class ResultContext
    {
        public ForceContext weights;

        public (string, double) factor;

        /// <summary>
        /// Example: a case factor of 1.2 and a point-load factor of 0.5 scale every component by
        /// 0.6.
        /// </summary>
        internal Vector<double> ScaleVector(Vector<double> b)
        {
            return b * (this.weights.vbm.Item2 * this.factor.Item2);
        }
    }

    // The capture of one vector already combined: each new scaled vector is added to it.
    private sealed class PairContext
    {
        public ResultContext scaler;

        public Vector<double> baseVector;

        /// <summary>
        /// Produces one combined vector per new vector: the stored base plus the new vector scaled
        /// by both factors.
        /// </summary>
        internal Vector<double> AddScaled(Vector<double> b)
        {
            return this.baseVector + this.scaler.ScaleVector(b);
        }
    }
}
