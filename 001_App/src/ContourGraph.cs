/*
 * Builds a graph of thin-walled pieces from beam specs and derives section values from it: a
 * torsion constant in the constructor, and centroid, shear-centre and warping sums in
 * ComputeMetrics. The constructor first bridges near-touching pieces and splits pieces where they
 * cross or meet. It then merges coincident pieces into shared nodes, orients the pieces into one
 * parent tree per connected part, and gives each non-tree edge a slot unknown. It then collects
 * closed loops and solves a cell-flow system. ComputeMetrics reuses the roots, loops and slots
 * built by the constructor, so it must only run after a constructor call that did not return early
 * through skipTorsion. It solves two loop systems, writing each solution into the slot weights
 * before it walks the trees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;
using MathNet.Numerics.LinearAlgebra;

internal sealed class ContourGraph
{
    /// <summary>
    /// One root per connected group of pieces; each root is the top of a tree in which every other
    /// node points to its parent.
    /// </summary>
    private List<GraphNode> rootNodes;

    /// <summary>
    /// Every distinct position met so far; filled only through GetOrCreateNode, so pieces that meet
    /// at a point share one node object.
    /// </summary>
    private List<GraphNode> nodes = new List<GraphNode>();

    /// <summary>
    /// Closed cells; in each entry Item1 is the piece, Item3 the node the walk leaves and Item4 the
    /// node it reaches, so the entries follow each other around the cell.
    /// </summary>
    internal List<List<(PipeSegment, double, GraphNode, GraphNode)>> Loops;

    private List<SlotAssignment> primarySlots;

    private List<SlotAssignment> secondarySlots;

    /// <summary>
    /// One slot per non-tree edge, in the order nodes were created; a slot's index is its column in
    /// every LinearExpression built over this list.
    /// </summary>
    private List<SlotAssignment> slots = new List<SlotAssignment>();

    /// <summary>
    /// Set once at the end of the constructor and returned unchanged by ComputeMetrics.
    /// </summary>
    private double torsionConstant;

    private double tolerance;

    /// <summary>
    /// Tolerance for curve parameters and for the intersection and projection tests; a thousandth
    /// of the position tolerance.
    /// </summary>
    private double parameterTolerance;

    private double angleTolerance;

    /// <summary>
    /// When bridgeGaps is false the input is concatenated with itself; SplitSegments removes the
    /// doubles through its Distinct calls. Passing skipTorsion leaves torsionConstant at zero.
    /// </summary>
    public ContourGraph(IEnumerable<IBeamSpec> segments, IEnumerable<Region> regions = null, bool bridgeGaps = true, bool includeSweeps = true, bool skipTorsion = false, double tolerance = 1E-05)
    {
        this.tolerance = tolerance;
        parameterTolerance = tolerance * 0.001;
        angleTolerance = tolerance * 0.001;
        IEnumerable<IBeamSpec> extraSegments = (bridgeGaps ? CreateGapBridges(segments) : segments);
        List<PipeSegment> pieces = SplitSegments(segments.Concat(extraSegments), regions);
        rootNodes = new List<GraphNode>();
        List<PipeSegment> remaining = new List<PipeSegment>(pieces);
        // Each pass starts at the first unplaced piece, grows one tree from it and then takes in
        // every other unplaced piece connected to that tree.
        while (CollectionHelpers.dnb(remaining))
        {
            PipeSegment current = remaining[0];
            GraphNode root = null;
            // Walks backwards from the current piece, looking for a piece that ends where the
            // current one starts. The walk stops at the first node with no such predecessor, and
            // that node becomes the root.
            do
            {
                root = current.GetStartNode();
                remaining.Remove(current);
                // A piece that starts at the same point qualifies only while it has no neighbours;
                // it is reversed below, so its end meets the current start.
                PipeSegment next = remaining.Where((PipeSegment candidate) => (candidate.GetStartNode().IsSamePosition(current.GetStartNode()) && !candidate.GetNeighbors().Any()) || candidate.GetEndNode().IsSamePosition(current.GetStartNode())).FirstOrDefault();
                if (next != null)
                {
                    if (next.GetStartNode().IsSamePosition(current.GetStartNode()))
                    {
                        next.Reverse();
                    }
                    next.GetNeighbors().Add(current);
                    // The current piece's end gets its start as parent, and its start gets the
                    // predecessor's start as parent, so parent links run back along the chain.
                    current.GetEndNode().SetParent(current.GetStartNode());
                    current.GetStartNode().SetParent(next.GetStartNode());
                    current.GetStartNode().GetEdges().Add(current);
                }
                else
                {
                    current.GetEndNode().SetParent(current.GetStartNode());
                    current.GetStartNode().GetEdges().Add(current);
                }
                current = next;
            }
            while (current != null);
            rootNodes.Add(root);
            // Clears whatever parent the root received during the walk, and its pending list, so
            // the root is the only parentless node of this tree.
            root.SetParent(null);
            root.GetPendingEdges().Clear();
            bool changed = false;
            // Repeats until a full sweep attaches nothing, because a piece attached late can make
            // a piece skipped earlier in the same sweep reachable.
            do
            {
                changed = false;
                foreach (PipeSegment leftover in remaining.ToArray())
                {
                    // A node counts as part of the tree once it has a parent or outgoing edges.
                    // The piece is hung from that node, and its far end gets that node as parent.
                    if (leftover.GetStartNode().GetParent() != null || leftover.GetStartNode().GetEdges().Any())
                    {
                        leftover.GetStartNode().GetEdges().Add(leftover);
                        leftover.GetEndNode().SetParent(leftover.GetStartNode());
                        remaining.Remove(leftover);
                        changed = true;
                    }
                    else if (leftover.GetEndNode().GetParent() != null || leftover.GetEndNode().GetEdges().Any())
                    {
                        leftover.GetEndNode().GetEdges().Add(leftover);
                        // The piece was listed under its end node first; after the reversal that
                        // node is its start, so the edge list and the orientation agree again.
                        leftover.Reverse();
                        leftover.GetEndNode().SetParent(leftover.GetStartNode());
                        remaining.Remove(leftover);
                        changed = true;
                    }
                }
            }
            while (changed);
        }
        // Now that every edge is oriented, each edge is registered as incoming at its end node,
        // and its direction angle from start to end is stored.
        foreach (GraphNode node in nodes)
        {
            foreach (PipeSegment edge in node.GetEdges())
            {
                edge.GetEndNode().GetPendingEdges().Add(edge);
                edge.angle = Math.Atan2(edge.GetEndNode().GetY() - edge.GetStartNode().GetY(), edge.GetEndNode().GetX() - edge.GetStartNode().GetX());
                if (edge.angle > Math.PI)
                {
                    edge.angle -= Math.PI * 2.0;
                }
                else if (edge.angle < -Math.PI)
                {
                    edge.angle += Math.PI * 2.0;
                }
            }
        }
        int slotIndex = 0;
        foreach (GraphNode node in nodes)
        {
            // An incoming edge whose start is not the node's parent is a non-tree edge, one that
            // closes a cycle, and it receives a slot unknown.
            foreach (PipeSegment edge in node.GetPendingEdges().Where((PipeSegment pending) => !object.ReferenceEquals(pending.GetStartNode(), node.GetParent())))
            {
                SlotAssignment slot = new SlotAssignment(slotIndex, edge);
                slots.Add(slot);
                edge.SetExtraData(slot);
                slotIndex++;
            }
        }
        // Visits nodes and filtered edges in the same order as the loop above, so slotIndex lands
        // on the slot just created for this same edge.
        slotIndex = 0;
        foreach (GraphNode node in nodes)
        {
            foreach (PipeSegment edge in node.GetPendingEdges().Where((PipeSegment pending) => !object.ReferenceEquals(pending.GetStartNode(), node.GetParent())))
            {
                if (edge.GetEndNode().GetPrimaryCurves() == null)
                {
                    edge.GetEndNode().SetPrimaryCurves(new LinearExpression(slots));
                }
                // The end node of a non-tree edge gets -1 on that slot, and the edge itself gets
                // +1 in both of its expressions below.
                edge.GetEndNode().GetPrimaryCurves().GetCoefficients()[slotIndex] = -1.0;
                if (edge.GetGradientB() == null)
                {
                    edge.SetGradientB(new LinearExpression(slots));
                }
                edge.GetGradientB().GetCoefficients()[slotIndex] = 1.0;
                if (edge.GetGradientD() == null)
                {
                    edge.SetGradientD(new LinearExpression(slots));
                }
                edge.GetGradientD().GetCoefficients()[slotIndex] = 1.0;
                slotIndex++;
            }
        }
        // Gives every node and edge an all-zero expression where none was set, so later code can
        // read the expressions without null checks.
        foreach (GraphNode node in nodes)
        {
            if (node.GetPrimaryCurves() == null)
            {
                node.SetPrimaryCurves(new LinearExpression(slots));
            }
            if (node.GetSecondaryCurves() == null)
            {
                node.SetSecondaryCurves(new LinearExpression(slots));
            }
            if (node.GetTertiaryCurves() == null)
            {
                node.SetTertiaryCurves(new LinearExpression(slots));
            }
            foreach (PipeSegment edge in node.GetEdges())
            {
                if (edge.GetGradientB() == null)
                {
                    edge.SetGradientB(new LinearExpression(slots));
                }
                if (edge.GetGradientD() == null)
                {
                    edge.SetGradientD(new LinearExpression(slots));
                }
            }
        }
        List<List<(PipeSegment, double, GraphNode, GraphNode)>> sweeps = new List<List<(PipeSegment, double, GraphNode, GraphNode)>>();
        foreach (GraphNode node in nodes)
        {
            node.CollectSweeps(sweeps, includeSweeps);
        }
        List<List<(PipeSegment, double, GraphNode, GraphNode)>> closedLoops = new List<List<(PipeSegment, double, GraphNode, GraphNode)>>();
        foreach (List<(PipeSegment, double, GraphNode, GraphNode)> sweep in sweeps)
        {
            // Keeps a sweep only if it has at least three entries and its first start node
            // coincides with its last end node within 1E-07. It is also dropped if it is a
            // rotation or reversal of a loop already kept.
            if (sweep.Count < 3 || !AnnotationToolCommand.AreEqual2D(sweep.First().Item3.GetX(), sweep.First().Item3.GetY(), sweep.Last().Item4.GetX(), sweep.Last().Item4.GetY(), 1E-07) || closedLoops.Any((List<(PipeSegment, double, GraphNode, GraphNode)> existing) => LoopsMatch(existing, sweep)))
            {
                continue;
            }
            closedLoops.Add(sweep);
        }
        Loops = new List<List<(PipeSegment, double, GraphNode, GraphNode)>>();
        foreach (List<(PipeSegment, double, GraphNode, GraphNode)> closedLoop in closedLoops)
        {
            // Drops closed walks whose enclosed area is no more than tolerance, such as walks that
            // go out and back along the same pieces.
            if (PolygonArea(closedLoop.Select(((PipeSegment, double, GraphNode, GraphNode) entry) => entry.Item3).ToArray()) > tolerance)
            {
                Loops.Add(closedLoop);
            }
        }
        if (skipTorsion)
        {
            return;
        }
        int loopCount = Loops.Count;
        double[] areas = new double[loopCount];
        for (int j = 0; j < loopCount; j++)
        {
            areas[j] = PolygonArea(Loops[j].Select(((PipeSegment, double, GraphNode, GraphNode) entry) => entry.Item3).ToArray());
        }
        // Cell-flow system with one unknown per loop plus a last unknown for the torsion constant.
        // Example: one 10x10 square cell whose four sides each have distance 10 and thickness 1
        // gives row 0 = [40, 0] with right side 200, so the flow is 5. The last row [200, -1] with
        // right side 0 then gives 200*5 = 1000.
        Matrix<double> system = Matrix<double>.Build.Dense(loopCount + 1, loopCount + 1);
        for (int row = 0; row < loopCount; row++)
        {
            double[] coefficients = new double[loopCount + 1];
            for (int column = 0; column < loopCount; column++)
            {
                if (row == column)
                {
                    // The diagonal term sums distance over thickness around the whole loop; pieces
                    // thinner than 1E-10 add nothing, which avoids dividing by zero.
                    coefficients[row] = Loops[row].Where(((PipeSegment, double, GraphNode, GraphNode) entry) => entry.Item1.GetThickness() > 1E-10).Sum(((PipeSegment, double, GraphNode, GraphNode) entry) => entry.Item1.GetDistance() / entry.Item1.GetThickness());
                    continue;
                }
                // Off-diagonal terms use the pieces that the two loops share, compared by
                // reference, with a negative sign.
                IEnumerable<PipeSegment> shared = Loops[row].SelectMany(((PipeSegment, double, GraphNode, GraphNode) own) => Loops[column].Where(((PipeSegment, double, GraphNode, GraphNode) match) => own.Item1 == match.Item1)).Select(((PipeSegment, double, GraphNode, GraphNode) entry) => entry.Item1);
                coefficients[column] = 0.0 - shared.Where((PipeSegment piece) => piece.GetThickness() > 1E-10).Sum((PipeSegment piece) => piece.GetDistance() / piece.GetThickness());
            }
            system.SetRow(row, coefficients);
        }
        double[] lastRow = new double[loopCount + 1];
        for (int k = 0; k < loopCount; k++)
        {
            // The last row states that the sum of 2 * area * flow over all loops minus the torsion
            // unknown is zero. Its right-side entry stays 0.
            lastRow[k] = 2.0 * areas[k];
        }
        lastRow[loopCount] = -1.0;
        system.SetRow(loopCount, lastRow);
        Vector<double> rightSide = Vector<double>.Build.Dense(loopCount + 1, 0.0);
        for (int n = 0; n < loopCount; n++)
        {
            rightSide[n] = 2.0 * areas[n];
        }
        double torsion = system.Solve(rightSide)[loopCount];
        // Each distinct edge that lies in no loop adds distance * thickness^3 / 3 on top of the
        // closed-cell part.
        foreach (PipeSegment openEdge in nodes.SelectMany((GraphNode owner) => owner.GetEdges()).Distinct()
            .Where((PipeSegment candidate) => IsOpenEdge(candidate)))
        {
            torsion += openEdge.GetDistance() * Math.Pow(openEdge.GetThickness(), 3.0) / 3.0;
        }
        torsionConstant = torsion;
    }

    /// <summary>
    /// The incoming centerX and centerY values are not read: both are overwritten below from the
    /// tree sums. Throws on Loops if the constructor returned early through skipTorsion, because
    /// Loops was never assigned then.
    /// </summary>
    internal void ComputeMetrics(double centerX, double centerY, double reserved1, double reserved2, double reserved3, out double shearCenterX, out double shearCenterY, out double warpingSum, out double torsion, out bool hasClosedLoops, out double inverseFactorX, out double inverseFactorY)
    {
        hasClosedLoops = Loops.Count > 0;
        torsion = torsionConstant;
        shearCenterX = 0.0;
        shearCenterY = 0.0;
        warpingSum = 0.0;
        double firstSum = 0.0;
        double secondSum = 0.0;
        double weightSum = 0.0;
        foreach (GraphNode root in rootNodes)
        {
            root.SumOffsets(0.0, 0.0, out var first, out var second, 0.0, out var weight);
            firstSum += first;
            secondSum += second;
            weightSum += weight;
        }
        // The second sum gives X and the first gives Y; a zero weightSum gives NaN or infinity
        // under IEEE division.
        centerX = secondSum / weightSum;
        centerY = firstSum / weightSum;
        Point2D center = new Point2D(centerX, centerY);
        double scaledFirstSum = 0.0;
        double scaledSecondSum = 0.0;
        double scaledWeightSum = 0.0;
        foreach (GraphNode root in rootNodes)
        {
            root.SumScaledOffsets(centerY, centerX, 0.0, 0.0, 0.0, out var first, out var second, out var weight);
            scaledFirstSum += first;
            scaledSecondSum += second;
            scaledWeightSum += weight;
        }
        double shearX = 0.0;
        double shearY = 0.0;
        List<Point2D> shiftedPoints = new List<Point2D>();
        List<Point2D> centroids = new List<Point2D>();
        // One centroid per root, taken as moment over area of that root's own tree; a zero area
        // gives NaN or infinity here.
        foreach (GraphNode root in rootNodes)
        {
            root.SumRotatedOffsets(0.0, 0.0, out var momentX, out var momentY, 0.0, out double area);
            double centroidX = momentX / area;
            double centroidY = momentY / area;
            centroids.Add(new Point2D(centroidX, centroidY));
        }
        List<(double, double, double)> scaledSums = new List<(double, double, double)>();
        int scaledIndex = 0;
        foreach (GraphNode root in rootNodes)
        {
            // Sums for each root about its own centroid; note that the Y coordinate is passed
            // before the X coordinate.
            root.SumScaledOffsets(centroids[scaledIndex].Y, centroids[scaledIndex].X, 0.0, 0.0, 0.0, out var first, out var second, out var weight);
            scaledSums.Add((first, second, weight));
            scaledIndex++;
        }
        List<(double, double, double)> skewedSums = new List<(double, double, double)>();
        foreach (GraphNode root in rootNodes)
        {
            root.SumSkewedOffsets(0.0, 0.0, 0.0, out var first, out var second, out var third);
            skewedSums.Add((first, second, third));
        }
        // Totals over all roots; dividing a root's item by them below gives that root's share, so
        // the shares of several roots weight their contributions.
        double totalSecond = skewedSums.Sum(((double, double, double) entry) => entry.Item2);
        double totalThird = skewedSums.Sum(((double, double, double) entry) => entry.Item3);
        double maxFirst = 0.0;
        double maxSecond = 0.0;
        // Every piece that lies on some closed loop, found by reference; CollectCurves,
        // ComputeWeightedGradients and SumFilteredOffsets take this set.
        HashSet<PipeSegment> loopEdges = new HashSet<PipeSegment>();
        foreach (List<(PipeSegment, double, GraphNode, GraphNode)> loop in Loops)
        {
            foreach (var loopEntry in loop)
            {
                loopEdges.Add(loopEntry.Item1);
            }
        }
        int curveIndex = 0;
        foreach (GraphNode root in rootNodes)
        {
            root.CollectCurves(loopEdges, centroids[curveIndex], scaledSums[curveIndex].Item1, scaledSums[curveIndex].Item2, scaledSums[curveIndex].Item3, out var primary, out var secondary);
            curveIndex++;
        }
        int loopCount = Loops.Count;
        Matrix<double> firstSystem = Matrix<double>.Build.Dense(loopCount, loopCount);
        Vector<double> firstRightSide = Vector<double>.Build.Dense(loopCount, 0.0);
        Matrix<double> secondSystem = Matrix<double>.Build.Dense(loopCount, loopCount);
        Vector<double> secondRightSide = Vector<double>.Build.Dense(loopCount, 0.0);
        int loopIndex = 0;
        // For each loop, the per-piece expressions are summed around the loop. Each row states
        // that the coefficient sum times the slot weights plus the summed constants is zero, so
        // the constants move to the right side with their sign flipped.
        foreach (List<(PipeSegment, double, GraphNode, GraphNode)> loop in Loops)
        {
            double[] firstRow = new double[loopCount];
            double[] secondRow = new double[loopCount];
            foreach (var (segment, _, startNode, _) in loop)
            {
                // Finds the root whose tree contains the loop's first node. If no tree contains
                // it, rootIndex ends at rootNodes.Count and the indexing below throws.
                int rootIndex = 0;
                foreach (GraphNode root in rootNodes)
                {
                    HashSet<GraphNode> reachable = new HashSet<GraphNode>();
                    root.CollectReachable(reachable);
                    if (reachable.Contains(loop[0].Item3))
                    {
                        break;
                    }
                    rootIndex++;
                }
                // A piece walked against its own orientation contributes with sign -1, so every
                // loop is summed in one direction of travel.
                double direction = 1.0;
                if (!object.ReferenceEquals(segment.GetStartNode(), startNode))
                {
                    direction = -1.0;
                }
                segment.ComputeWeightedGradients(loopEdges, direction, centroids[rootIndex], scaledSums[rootIndex].Item1, scaledSums[rootIndex].Item2, scaledSums[rootIndex].Item3, out var gradientA, out var gradientB);
                for (int column = 0; column < loopCount; column++)
                {
                    firstRow[column] += gradientB.GetCoefficients()[column];
                    secondRow[column] += gradientA.GetCoefficients()[column];
                }
                firstRightSide[loopIndex] -= gradientB.GetConstant();
                secondRightSide[loopIndex] -= gradientA.GetConstant();
            }
            firstSystem.SetRow(loopIndex, firstRow);
            secondSystem.SetRow(loopIndex, secondRow);
            loopIndex++;
        }
        // With no loops both systems are empty and stay null; the weight loops below then do not
        // run, because loopCount is zero.
        Vector<double> firstSolution = ((firstSystem.RowCount > 0) ? firstSystem.Solve(firstRightSide) : null);
        Vector<double> secondSolution = ((secondSystem.RowCount > 0) ? secondSystem.Solve(secondRightSide) : null);
        // The first solution is written into the slot weights before the first walk, so
        // SumFilteredOffsets reads those weights through the expressions.
        for (int n = 0; n < loopCount; n++)
        {
            slots[n].SetWeight(firstSolution[n]);
        }
        List<double> shiftedY = new List<double>();
        int firstIndex = 0;
        foreach (GraphNode root in rootNodes)
        {
            double maxFlow = 0.0;
            double otherFlow = 0.0;
            // The two ref variables are passed in the opposite order from the second pass below,
            // so each pass keeps its maximum from a different ref slot.
            root.SumFilteredOffsets(loopEdges, skewedSums[firstIndex].Item2 / totalSecond, skewedSums[firstIndex].Item3 / totalThird, centroids[firstIndex], scaledSums[firstIndex].Item1, scaledSums[firstIndex].Item2, scaledSums[firstIndex].Item3, 0.0, 0.0, out var offsetA, out var offsetB, ref maxFlow, ref otherFlow);
            maxFirst = Math.Max(maxFirst, maxFlow * skewedSums[firstIndex].Item3 / totalThird);
            // Each root adds its offset scaled by its share of the third total, plus its centroid
            // Y.
            double contribution = offsetB * skewedSums[firstIndex].Item3 / totalThird + centroids[firstIndex].Y;
            shearY += contribution;
            shiftedY.Add(offsetB + centroids[firstIndex].Y);
            firstIndex++;
        }
        // The second solution replaces the weights before the X pass, so the two passes must stay
        // in this order.
        for (int n = 0; n < loopCount; n++)
        {
            slots[n].SetWeight(secondSolution[n]);
        }
        List<double> shiftedX = new List<double>();
        int secondIndex = 0;
        foreach (GraphNode root in rootNodes)
        {
            double otherFlow = 0.0;
            double maxFlow = 0.0;
            root.SumFilteredOffsets(loopEdges, skewedSums[secondIndex].Item2 / totalSecond, skewedSums[secondIndex].Item3 / totalThird, centroids[secondIndex], scaledSums[secondIndex].Item1, scaledSums[secondIndex].Item2, scaledSums[secondIndex].Item3, 0.0, 0.0, out var offsetA, out var offsetB, ref otherFlow, ref maxFlow);
            maxSecond = Math.Max(maxSecond, maxFlow * skewedSums[secondIndex].Item2 / totalSecond);
            double contribution = offsetA * skewedSums[secondIndex].Item2 / totalSecond + centroids[secondIndex].X;
            shearX += contribution;
            shiftedX.Add(offsetA + centroids[secondIndex].X);
            secondIndex++;
        }
        for (int pointIndex = 0; pointIndex < rootNodes.Count; pointIndex++)
        {
            shiftedPoints.Add(new Point2D(shiftedX[pointIndex], shiftedY[pointIndex]));
        }
        shearCenterX = shearX;
        shearCenterY = shearY;
        // Reciprocals of the largest scaled flows; a maximum of zero gives positive infinity.
        inverseFactorX = 1.0 / maxFirst;
        inverseFactorY = 1.0 / maxSecond;
        Point2D shearCenter = new Point2D(shearCenterX, shearCenterY);
        int pairIndex = 0;
        warpingSum = 0.0;
        List<double> pairedDistances = new List<double>();
        foreach (GraphNode root in rootNodes)
        {
            // Per-root distance sum taken with the overall centroid and the shear centre just
            // found; it is fed to SumAngles below.
            root.SumPairedDistances(center, shearCenter, skewedSums[pairIndex].Item1, 0.0, out var ignored, 0.0, out var distance);
            pairedDistances.Add(distance);
            pairIndex++;
        }
        pairIndex = 0;
        warpingSum = 0.0;
        foreach (GraphNode root in rootNodes)
        {
            // The warping sum adds up the angle sums of all roots, each using the distance from
            // its own root.
            root.SumAngles(pairedDistances[pairIndex], 0.0, out var angleSum);
            warpingSum += angleSum;
            pairIndex++;
        }
    }

    /// <summary>
    /// A linear search that returns the first node whose X and Y each differ by less than
    /// tolerance, a square test rather than a circle. Otherwise a new node is created, so nodes
    /// within tolerance share one object.
    /// </summary>
    private GraphNode GetOrCreateNode(double x, double y)
    {
        GraphNode node = nodes.Where((GraphNode candidate) => NearlyEqual(candidate.GetX(), x, tolerance) && NearlyEqual(candidate.GetY(), y, tolerance)).FirstOrDefault();
        if (node != null)
        {
            return node;
        }
        node = new GraphNode(x, y, tolerance);
        nodes.Add(node);
        return node;
    }

    internal static bool NearlyEqual(double value, double other, double tolerance)
    {
        // The test is strict, so a difference equal to the tolerance counts as different; NaN
        // never compares as equal.
        return Math.Abs(value - other) < tolerance;
    }

    /// <summary>
    /// Adds a short bridging piece between each pair of pieces where an endpoint of one lies off
    /// the other, but closer to it than the two offsets added together.
    /// </summary>
    private List<IBeamSpec> CreateGapBridges(IEnumerable<IBeamSpec> segments)
    {
        List<IBeamSpec> bridges = new List<IBeamSpec>();
        List<IBeamSpec> visited = new List<IBeamSpec>();
        foreach (IBeamSpec segment in segments)
        {
            // Because the current piece is added to visited before Except, each unordered pair is
            // tested once, and never against itself.
            visited.Add(segment);
            Segment2D line = new Segment2D(segment.GetStartPoint(), segment.GetEndPoint());
            foreach (IBeamSpec other in segments.Except(visited))
            {
                Segment2D otherLine = new Segment2D(other.GetStartPoint(), other.GetEndPoint());
                List<(IBeamSpec, IBeamSpec, double, double)> contacts = new List<(IBeamSpec, IBeamSpec, double, double)>();
                double startGap = segment.GetStartPoint().DistanceTo(otherLine);
                // A gap of 1E-10 or less counts as already touching and gets no bridge; the
                // endpoint must also project within the other piece's parameter range, widened by
                // parameterTolerance.
                if (startGap > 1E-10 && startGap < segment.GetOffset() + other.GetOffset() + 1E-10)
                {
                    double startProjection = otherLine.Project(segment.GetStartPoint());
                    if (!double.IsNaN(startProjection) && !double.IsInfinity(startProjection) && startProjection > 0.0 - parameterTolerance && startProjection < 1.0 + parameterTolerance)
                    {
                        // Each contact holds the parameter on this piece (Item3) and on the other
                        // piece (Item4).
                        contacts.Add((segment, other, 0.0, startProjection));
                    }
                }
                double endGap = segment.GetEndPoint().DistanceTo(otherLine);
                if (endGap > 1E-10 && endGap < segment.GetOffset() + other.GetOffset() + 1E-10)
                {
                    double endProjection = otherLine.Project(segment.GetEndPoint());
                    if (!double.IsNaN(endProjection) && !double.IsInfinity(endProjection) && endProjection > 0.0 - parameterTolerance && endProjection < 1.0 + parameterTolerance)
                    {
                        contacts.Add((segment, other, 1.0, endProjection));
                    }
                }
                double otherStartGap = other.GetStartPoint().DistanceTo(line);
                if (otherStartGap > 1E-10 && otherStartGap < segment.GetOffset() + other.GetOffset() + 1E-10)
                {
                    double otherStartProjection = line.Project(other.GetStartPoint());
                    if (!double.IsNaN(otherStartProjection) && !double.IsInfinity(otherStartProjection) && otherStartProjection > 0.0 - parameterTolerance && otherStartProjection < 1.0 + parameterTolerance)
                    {
                        contacts.Add((segment, other, otherStartProjection, 0.0));
                    }
                }
                double otherEndGap = other.GetEndPoint().DistanceTo(line);
                if (otherEndGap > 1E-10 && otherEndGap < segment.GetOffset() + other.GetOffset() + 1E-10)
                {
                    double otherEndProjection = line.Project(other.GetEndPoint());
                    if (!double.IsNaN(otherEndProjection) && !double.IsInfinity(otherEndProjection) && otherEndProjection > 0.0 - parameterTolerance && otherEndProjection < 1.0 + parameterTolerance)
                    {
                        contacts.Add((segment, other, otherEndProjection, 1.0));
                    }
                }
                // Example: A from (0,0) to (10,0) and B from (0,0.5) to (10,0.5), both with offset
                // 0.3, give gap 0.5 < 0.6 for all four tests. The first two contacts have
                // parameters (0,0) and (1,1), so the bridge runs from (5,0) to (5,0.5).
                if (contacts.Count() == 1)
                {
                    Point2D from = line.PointAt(contacts[0].Item3);
                    Point2D to = otherLine.PointAt(contacts[0].Item4);
                    bridges.Add(new SegmentDimension(from, to, 0.01, segment.GetStyle(), null, false));
                }
                else if (contacts.Count() > 1)
                {
                    Point2D from = line.PointAt((contacts[0].Item3 + contacts[1].Item3) / 2.0);
                    Point2D to = otherLine.PointAt((contacts[0].Item4 + contacts[1].Item4) / 2.0);
                    bridges.Add(new SegmentDimension(from, to, 0.01, segment.GetStyle(), null, false));
                }
            }
        }
        return bridges;
    }

    /// <summary>
    /// Cuts every distinct spec where another spec crosses it or touches its interior, then merges
    /// identical pieces and drops pieces covered by the regions.
    /// </summary>
    private List<PipeSegment> SplitSegments(IEnumerable<IBeamSpec> segments, IEnumerable<Region> regions)
    {
        List<PipeSegment> pieces = new List<PipeSegment>();
        Dictionary<IBeamSpec, HashSet<double>> splitParameters = new Dictionary<IBeamSpec, HashSet<double>>();
        IBeamSpec[] distinctSegments = segments.Distinct().ToArray();
        for (int i = 0; i < distinctSegments.Length; i++)
        {
            IBeamSpec anchor = distinctSegments[i];
            HashSet<double> parameters = null;
            Point2D anchorStart = anchor.GetStartPoint();
            Point2D anchorEnd = anchor.GetEndPoint();
            // Directions within angleTolerance of each other, or opposite to each other, count as
            // parallel and are not intersected.
            double anchorAngle = Math.Atan2(anchorEnd.Y - anchorStart.Y, anchorEnd.X - anchorStart.X);
            foreach (IBeamSpec other in segments.Where((IBeamSpec candidate) => candidate != anchor).Distinct().ToArray())
            {
                Point2D otherStart = other.GetStartPoint();
                Point2D otherEnd = other.GetEndPoint();
                double otherAngle = Math.Atan2(otherEnd.Y - otherStart.Y, otherEnd.X - otherStart.X);
                if (NearlyEqual(anchorAngle, otherAngle, angleTolerance) || NearlyEqual(Math.Abs(anchorAngle - otherAngle), Math.PI, angleTolerance) || NearlyEqual(Math.Abs(anchorAngle - otherAngle), Math.PI * 2.0, angleTolerance))
                {
                    continue;
                }
                double startParameter;
                double endParameter;
                if (Math.Abs(anchorStart.X - anchorEnd.X) > tolerance)
                {
                    // Projects the other spec's endpoints onto the anchor's line using only X, or
                    // only Y when the anchor is vertical. startDistance and endDistance then
                    // measure how far each endpoint is from that point.
                    startParameter = (0.0 - (anchorStart.X - otherStart.X)) * (anchorEnd.X - anchorStart.X) / Math.Pow(anchorEnd.X - anchorStart.X, 2.0);
                    endParameter = (0.0 - (anchorStart.X - otherEnd.X)) * (anchorEnd.X - anchorStart.X) / Math.Pow(anchorEnd.X - anchorStart.X, 2.0);
                }
                else
                {
                    startParameter = (0.0 - (anchorStart.Y - otherStart.Y)) * (anchorEnd.Y - anchorStart.Y) / Math.Pow(anchorEnd.Y - anchorStart.Y, 2.0);
                    endParameter = (0.0 - (anchorStart.Y - otherEnd.Y)) * (anchorEnd.Y - anchorStart.Y) / Math.Pow(anchorEnd.Y - anchorStart.Y, 2.0);
                }
                double startDistance = Math.Sqrt(Math.Pow(anchorStart.X - otherStart.X + (anchorEnd.X - anchorStart.X) * startParameter, 2.0) + Math.Pow(anchorStart.Y - otherStart.Y + (anchorEnd.Y - anchorStart.Y) * startParameter, 2.0));
                double endDistance = Math.Sqrt(Math.Pow(anchorStart.X - otherEnd.X + (anchorEnd.X - anchorStart.X) * endParameter, 2.0) + Math.Pow(anchorStart.Y - otherEnd.Y + (anchorEnd.Y - anchorStart.Y) * endParameter, 2.0));
                // The intersection is skipped only when both endpoints of the other spec lie on
                // the anchor's line.
                if (!(startDistance < tolerance) || !(endDistance < tolerance))
                {
                    // Standard line-line intersection parameters. A zero denominator gives NaN or
                    // infinity, which the test below rejects.
                    double denominator = (anchorStart.X - anchorEnd.X) * (otherStart.Y - otherEnd.Y) - (anchorStart.Y - anchorEnd.Y) * (otherStart.X - otherEnd.X);
                    double anchorParameter = ((anchorStart.X - otherStart.X) * (otherStart.Y - otherEnd.Y) - (anchorStart.Y - otherStart.Y) * (otherStart.X - otherEnd.X)) / denominator;
                    double otherParameter = (0.0 - ((anchorStart.X - anchorEnd.X) * (anchorStart.Y - otherStart.Y) - (anchorStart.Y - anchorEnd.Y) * (anchorStart.X - otherStart.X))) / denominator;
                    // The anchor parameter must lie strictly inside (parameterTolerance, 1 -
                    // parameterTolerance), while the other parameter may reach its ends, so a
                    // T-junction also cuts the anchor.
                    if (!double.IsNaN(anchorParameter) && !double.IsInfinity(anchorParameter) && !double.IsNaN(otherParameter) && !double.IsInfinity(otherParameter) && !(anchorParameter < parameterTolerance) && !(anchorParameter > 1.0 - parameterTolerance) && !(otherParameter < 0.0 - parameterTolerance) && !(otherParameter > 1.0 + parameterTolerance))
                    {
                        if (parameters == null)
                        {
                            parameters = new HashSet<double>();
                            splitParameters[anchor] = parameters;
                        }
                        // A parameter within parameterTolerance of one already stored is not added
                        // again, so nearby cuts collapse into one.
                        if (!parameters.Any((double known) => Math.Abs(known - anchorParameter) < parameterTolerance))
                        {
                            parameters.Add(anchorParameter);
                        }
                    }
                }
            }
            // Also cuts the anchor where any endpoint of another spec lies on its interior, within
            // parameterTolerance of its line.
            foreach (Point2D point in segments.Where((IBeamSpec candidate) => candidate != anchor).Distinct()
                .SelectMany((IBeamSpec neighbor) => new Point2D[2] { neighbor.GetStartPoint(), neighbor.GetEndPoint() })
                .Distinct().ToArray())
            {
                double startX = anchorStart.X;
                double startY = anchorStart.Y;
                double endX = anchorEnd.X;
                double endY = anchorEnd.Y;
                double pointX = point.X;
                double pointY = point.Y;
                double lineDistance = Math.Abs(pointX * (endY - startY) - pointY * (endX - startX) + endX * startY - endY * startX) / Math.Sqrt(Math.Pow(endY - startY, 2.0) + Math.Pow(endX - startX, 2.0));
                double pointParameter = ((anchorEnd.Y - anchorStart.Y) * (point.Y - anchorStart.Y) + (anchorEnd.X - anchorStart.X) * (point.X - anchorStart.X)) / ((anchorEnd.X - anchorStart.X) * (anchorEnd.X - anchorStart.X) + (anchorEnd.Y - anchorStart.Y) * (anchorEnd.Y - anchorStart.Y));
                if (!double.IsNaN(pointParameter) && !(pointParameter < parameterTolerance) && !(pointParameter > 1.0 - parameterTolerance) && !(lineDistance > parameterTolerance))
                {
                    if (parameters == null)
                    {
                        parameters = new HashSet<double>();
                        splitParameters[anchor] = parameters;
                    }
                    if (!parameters.Any((double known) => Math.Abs(known - pointParameter) < parameterTolerance))
                    {
                        parameters.Add(pointParameter);
                    }
                }
            }
        }
        foreach (IBeamSpec segment in segments.Distinct().ToArray())
        {
            if (!splitParameters.ContainsKey(segment))
            {
                // An uncut spec becomes one piece. A piece with the same start and end as an
                // existing one, same direction only, adds its thickness to that piece instead.
                PipeSegment piece = new PipeSegment(GetOrCreateNode(segment.GetStartPoint().X, segment.GetStartPoint().Y), GetOrCreateNode(segment.GetEndPoint().X, segment.GetEndPoint().Y), segment.GetOffset(), segment.GetStyle(), true);
                PipeSegment existing = pieces.Where((PipeSegment candidate) => candidate.GetStartNode().IsSamePosition(piece.GetStartNode()) && candidate.GetEndNode().IsSamePosition(piece.GetEndNode())).FirstOrDefault();
                if (existing != null)
                {
                    existing.SetThickness(existing.GetThickness() + piece.GetThickness());
                    continue;
                }
                Point3D midpoint = new Point3D((piece.GetStartNode().GetX() + piece.GetEndNode().GetX()) / 2.0, (piece.GetStartNode().GetY() + piece.GetEndNode().GetY()) / 2.0, 0.0);
                // A piece is dropped when its midpoint lies on a region's contour (within 0.01) or
                // inside a region.
                if (regions == null || !regions.Where((Region region) => region.IsPointOnContour(midpoint, 0.01) || region.IsPointInside(midpoint)).Any())
                {
                    pieces.Add(piece);
                }
                continue;
            }
            double fromX = segment.GetStartPoint().X;
            double fromY = segment.GetStartPoint().Y;
            double toX = segment.GetEndPoint().X;
            double toY = segment.GetEndPoint().Y;
            double currentX = fromX;
            double currentY = fromY;
            double lastParameter = 0.0;
            // Cuts are applied in ascending order. Example: (0,0) to (10,0) with {0.3, 0.7} gives
            // pieces ending at (3,0) and (7,0), and the last piece below runs to (10,0).
            foreach (double parameter in splitParameters[segment].OrderBy((double value) => value))
            {
                if (!NearlyEqual(lastParameter, parameter, parameterTolerance))
                {
                    PipeSegment piece = new PipeSegment(GetOrCreateNode(currentX, currentY), GetOrCreateNode(fromX + parameter * (toX - fromX), fromY + parameter * (toY - fromY)), segment.GetOffset(), segment.GetStyle(), true);
                    PipeSegment existing = pieces.Where((PipeSegment candidate) => candidate.GetStartNode().IsSamePosition(piece.GetStartNode()) && candidate.GetEndNode().IsSamePosition(piece.GetEndNode())).FirstOrDefault();
                    if (existing != null)
                    {
                        existing.SetThickness(existing.GetThickness() + piece.GetThickness());
                    }
                    else
                    {
                        Point3D midpoint = new Point3D((piece.GetStartNode().GetX() + piece.GetEndNode().GetX()) / 2.0, (piece.GetStartNode().GetY() + piece.GetEndNode().GetY()) / 2.0, 0.0);
                        if (regions == null || !regions.Where((Region region) => region.IsPointOnContour(midpoint, 0.01) || region.IsPointInside(midpoint)).Any())
                        {
                            pieces.Add(piece);
                        }
                    }
                }
                currentX = fromX + parameter * (toX - fromX);
                currentY = fromY + parameter * (toY - fromY);
                lastParameter = parameter;
            }
            PipeSegment lastPiece = new PipeSegment(GetOrCreateNode(currentX, currentY), GetOrCreateNode(toX, toY), segment.GetOffset(), segment.GetStyle(), true);
            PipeSegment lastExisting = pieces.Where((PipeSegment candidate) => candidate.GetStartNode().IsSamePosition(lastPiece.GetStartNode()) && candidate.GetEndNode().IsSamePosition(lastPiece.GetEndNode())).FirstOrDefault();
            if (lastExisting != null)
            {
                lastExisting.SetThickness(lastExisting.GetThickness() + lastPiece.GetThickness());
                continue;
            }
            Point3D lastMidpoint = new Point3D((lastPiece.GetStartNode().GetX() + lastPiece.GetEndNode().GetX()) / 2.0, (lastPiece.GetStartNode().GetY() + lastPiece.GetEndNode().GetY()) / 2.0, 0.0);
            if (regions == null || !regions.Where((Region region) => region.IsPointOnContour(lastMidpoint, 0.01) || region.IsPointInside(lastMidpoint)).Any())
            {
                pieces.Add(lastPiece);
            }
        }
        return pieces;
    }

    /// <summary>
    /// Shoelace area over the nodes in order, with the closing edge from the last node back to the
    /// first. Example: (0,0),(10,0),(10,10),(0,10) sums to -100 and returns 100. The absolute value
    /// makes the result independent of direction; an empty list throws on points[0].
    /// </summary>
    internal static double PolygonArea(IList<GraphNode> points)
    {
        double area = 0.0;
        for (int i = 0; i < points.Count - 1; i++)
        {
            area += (points[i + 1].GetX() - points[i].GetX()) * (points[i + 1].GetY() + points[i].GetY()) / 2.0;
        }
        area += (points[0].GetX() - points[points.Count - 1].GetX()) * (points[0].GetY() + points[points.Count - 1].GetY()) / 2.0;
        return Math.Abs(area);
    }

    /// <summary>
    /// Two loops match when their end nodes coincide by position under some cyclic shift, first in
    /// the same order and then with the first loop read backwards. For example A,B,C matches B,C,A
    /// and C,B,A.
    /// </summary>
    internal bool LoopsMatch(List<(PipeSegment, double, GraphNode, GraphNode)> first, List<(PipeSegment, double, GraphNode, GraphNode)> second)
    {
        if (first.Count != second.Count)
        {
            return false;
        }
        int count = first.Count;
        bool matches = true;
        for (int offset = 0; offset < count; offset++)
        {
            matches = true;
            for (int j = 0; j < count; j++)
            {
                if (!first[j].Item4.IsSamePosition(second[WrapIndex(j + offset, count)].Item4))
                {
                    matches = false;
                    break;
                }
            }
            if (matches)
            {
                return true;
            }
        }
        for (int offset = 0; offset < count; offset++)
        {
            matches = true;
            for (int j = 0; j < count; j++)
            {
                if (!first[count - 1 - j].Item4.IsSamePosition(second[WrapIndex(j + offset, count)].Item4))
                {
                    matches = false;
                    break;
                }
            }
            if (matches)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Subtracts count only once, which is enough here because j + offset never exceeds 2 * count -
    /// 2.
    /// </summary>
    private int WrapIndex(int index, int count)
    {
        if (index >= count)
        {
            return index - count;
        }
        return index;
    }

    private bool IsOpenEdge(PipeSegment edge)
    {
        // A piece is open when no loop contains it, compared with ==; this checks every entry of
        // every loop on each call.
        return !Loops.Any((List<(PipeSegment, double, GraphNode, GraphNode)> loop) => loop.Any(((PipeSegment, double, GraphNode, GraphNode) entry) => entry.Item1 == edge));
    }
}
