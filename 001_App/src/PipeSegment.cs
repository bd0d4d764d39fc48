/*
 * Models a straight segment of given thickness between two GraphNode ends and computes section
 * quantities over a tree of such segments. Most Integrate/Compute methods add this segment's share
 * to running totals, either in closed form or by a midpoint sum over steps equal slices. When
 * endNode's parent is startNode, they then hand the totals to a matching method on endNode, which
 * continues into the subtree below and returns new totals. Propagate and PropagateWithBranch
 * instead walk the graph through GraphNode.TraceSweep, recording visited members as (segment,
 * heading, from, to) tuples. ComputeOffsets stores offsets that ComputeMoment later reads, and
 * ComputeGradients sets the gradient fields that ComputeBounds and ComputeWeightedGradients read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed class PipeSegment
{
    private bool marked;
    /// <summary>
    /// Heading of the segment in radians, read by Propagate and PropagateWithBranch; neither method
    /// changes it.
    /// </summary>
    internal double angle;
    /// <summary>
    /// Offsets at the start and end of the segment as last set by ComputeOffsets; ComputeMoment
    /// reads both, so it sees zeros or old values if it runs first.
    /// </summary>
    internal double prevOffset;
    internal double curOffset;
    private GraphNode startNode;
    private GraphNode endNode;
    private double thickness;
    /// <summary>
    /// Cached once in the constructor and used as the slice total by the integrations;
    /// SetStartNode, SetEndNode and Reverse do not recompute it, whereas GetDistance measures the
    /// current nodes.
    /// </summary>
    private double length;
    /// <summary>
    /// devDept copy of the end points, built by the constructor and rebuilt by Reverse; the side
    /// and distance tests use it, while the slice loops read the nodes directly.
    /// </summary>
    internal Segment2D Line;
    /// <summary>
    /// Object supplied by the caller and only handed back through GetOwner.
    /// </summary>
    private readonly object owner;
    private HashSet<PipeSegment> neighbors;
    /// <summary>
    /// gradientD and gradientB hold the X and Y expressions handed up from the subtree below
    /// endNode; gradientC and gradientA hold the same after this segment's own term is added (see
    /// ComputeGradients).
    /// </summary>
    private LinearExpression gradientA;
    private LinearExpression gradientB;
    private LinearExpression gradientC;
    private LinearExpression gradientD;
    private SlotAssignment extraData;

    // number of integration steps along the segment
    private static double steps = 100;

    /// <summary>
    /// Unless normalChecks is false, swaps the ends so start has the smaller X, or the smaller Y
    /// when X ties. For example, start (3, 1) and end (1, 2) become start (1, 2) and end (3, 1),
    /// with length √5. X is compared exactly, so nearly equal X values are ordered by X alone.
    /// </summary>
    public PipeSegment(GraphNode start, GraphNode end, double thickness, object owner, bool normalChecks = true)
    {
        // order the end points by X, then by Y
        if (normalChecks)
        {
            if (end.GetX() < start.GetX() || (end.GetX() == start.GetX() && end.GetY() < start.GetY()))
            {
                GraphNode node = start;
                start = end;
                end = node;
            }
        }

        startNode = start;
        endNode = end;
        this.thickness = thickness;
        // Computed from the possibly swapped nodes and stored, not recomputed later.
        length = Math.Sqrt(Math.Pow(end.GetY() - GetStartNode().GetY(), 2) + Math.Pow(GetEndNode().GetX() - GetStartNode().GetX(), 2));
        Line = new Segment2D(startNode.GetX(), startNode.GetY(), endNode.GetX(), endNode.GetY());
        this.owner = owner;
        neighbors = new HashSet<PipeSegment>();
    }

    internal object GetOwner()
    {
        return owner;
    }

    public LinearExpression GetGradientA()
    {
        return gradientA;
    }

    internal void SetGradientA(LinearExpression value)
    {
        gradientA = value;
    }

    public LinearExpression GetGradientB()
    {
        return gradientB;
    }

    internal void SetGradientB(LinearExpression value)
    {
        gradientB = value;
    }

    public LinearExpression GetGradientC()
    {
        return gradientC;
    }

    internal void SetGradientC(LinearExpression value)
    {
        gradientC = value;
    }

    public LinearExpression GetGradientD()
    {
        return gradientD;
    }

    internal void SetGradientD(LinearExpression value)
    {
        gradientD = value;
    }

    internal bool IsMarked()
    {
        return marked;
    }

    public SlotAssignment GetExtraData()
    {
        return extraData;
    }

    internal void SetExtraData(SlotAssignment value)
    {
        extraData = value;
    }

    /// <summary>
    /// Measured from the nodes' current positions on each call, so it follows later
    /// SetStartNode/SetEndNode calls, unlike the cached length.
    /// </summary>
    public double GetDistance()
    {
        return startNode.Position().DistanceTo(endNode.Position());
    }

    public double GetThickness()
    {
        return thickness;
    }

    /// <summary>
    /// Changes only the thickness; length and Line stay as they are.
    /// </summary>
    public void SetThickness(double t)
    {
        thickness = t;
    }

    internal GraphNode GetStartNode()
    {
        return startNode;
    }

    internal void SetStartNode(GraphNode node)
    {
        startNode = node;
    }

    internal GraphNode GetEndNode()
    {
        return endNode;
    }

    internal void SetEndNode(GraphNode node)
    {
        endNode = node;
    }

    internal HashSet<PipeSegment> GetNeighbors()
    {
        return neighbors;
    }

    /// <summary>
    /// Stores the given set reference itself, so the caller and this segment share one set.
    /// </summary>
    internal void SetNeighbors(HashSet<PipeSegment> set)
    {
        neighbors = set;
    }

    public override string ToString()
    {
        return Line.ToString();
    }

    internal void Propagate(GraphNode origin, List<(GraphNode, PipeSegment)> visitedJoints, List<(PipeSegment, double, GraphNode, GraphNode)> visitedMembers, bool fromStart, bool firstCall)
    {
        // With fromStart, the member is walked from endNode to startNode, so the heading is turned
        // by π and lands in (-π, π]. For example, π/2 becomes -π/2 and -π/4 becomes 3π/4.
        double sum = angle;
        if (fromStart)
        {
            sum = angle <= 0 ? angle + Math.PI : angle - Math.PI;
            // Each record is (member, heading, from node, to node); the next TraceSweep starts at
            // the to node.
            visitedMembers.Add((this, sum, GetEndNode(), GetStartNode()));
        }
        else
        {
            visitedMembers.Add((this, angle, GetStartNode(), GetEndNode()));
        }
        (fromStart ? GetStartNode() : GetEndNode()).TraceSweep(origin, visitedJoints, visitedMembers, sum, firstCall);
    }

    /// <summary>
    /// If angle differs from prevAngle by more than 1e-10, the member is walked end to start with
    /// heading angle + π; otherwise it is walked start to end with heading angle. The reached node
    /// is then swept through TraceSweep unless this from/to pair is already recorded.
    /// </summary>
    internal void PropagateWithBranch(GraphNode origin, List<(GraphNode, PipeSegment)> visitedJoints, List<(PipeSegment, double, GraphNode, GraphNode)> visitedMembers, double prevAngle, bool firstCall)
    {
        bool reversed = Math.Abs(angle - prevAngle) > 1e-10;
        double sum;
        int index;
        GraphNode branchPt;
        bool sameMember = false;
        GraphNode baseOther = reversed ? GetEndNode() : GetStartNode();
        branchPt = reversed ? GetStartNode() : GetEndNode();
        // Wrapped back into [-π, π]; for example, angle 3π/4 reversed gives 7π/4, which becomes
        // -π/4.
        sum = reversed ? angle + Math.PI : angle;
        if (sum > Math.PI)
        {
            sum -= 2 * Math.PI;
        }
        else if (sum < -Math.PI)
        {
            sum += 2 * Math.PI;
        }

        // if we've come back to a visited point, drop the members after it
        if (visitedMembers.Select(temp => temp.Item4).Contains(branchPt) && firstCall)
        {
            int memberCount = visitedMembers.Count();
            index = 0;
            while (index < memberCount && visitedMembers[index].Item3 != branchPt)
            {
                index++;
            }
            visitedMembers.RemoveRange(index, memberCount - index);
        }
        else if (!visitedMembers.Select(temp => (temp.Item3, temp.Item4)).Contains((baseOther, branchPt)))
        {
            // Recorded with prevAngle, not with the wrapped sum that is passed on to TraceSweep.
            visitedMembers.Add((this, prevAngle, baseOther, branchPt));
        }
        else
        {
            // A member already walked in this direction ends the recursion here, so the same pair
            // is not swept again around a cycle.
            sameMember = true;
        }
        if (!sameMember)
        {
            branchPt.TraceSweep(origin, visitedJoints, visitedMembers, sum, firstCall);
        }
    }

    /// <summary>
    /// Swaps the ends and rebuilds Line to match; length, angle and the stored offsets are left
    /// unchanged.
    /// </summary>
    internal void Reverse()
    {
        GraphNode b = startNode;
        startNode = GetEndNode();
        SetEndNode(b);

        Line = new Segment2D(startNode.GetX(), startNode.GetY(), endNode.GetX(), endNode.GetY());
    }

    /// <summary>
    /// Calculates first moment of area wrt global axes
    /// </summary>
    internal void IntegrateAxial(double momentXIn, double momentYIn, out double momentX, out double momentY, double areaIn, out double area)
    {
        momentX = momentXIn;
        momentY = momentYIn;
        area = areaIn;
        // Midpoint rule over steps equal slices of width mult. For a straight segment it gives
        // exactly area += t·L, momentX += t·L·(y0 + y1)/2 and momentY likewise with x. For
        // example, (0,0)–(2,0) with t = 0.5 adds area 1, momentX 0 and momentY 1.
        double mult = length / steps;
        for (double i = 0; i < steps; i++)
        {
            double fract = (i + 0.5) / steps;
            double xDist = GetStartNode().GetX() + fract * (GetEndNode().GetX() - GetStartNode().GetX());
            double yDist = GetStartNode().GetY() + fract * (GetEndNode().GetY() - GetStartNode().GetY());

            area = area + thickness * mult;
            momentX = momentX + yDist * thickness * mult;
            momentY = momentY + xDist * thickness * mult;
        }
        // Descends only when this segment is the tree edge into endNode, that is, endNode's parent
        // is startNode. The running totals go down and the child's totals come back; x + (child −
        // x) simply replaces x with the child's result, as in each recursive method below.
        if (endNode.GetParent() == GetStartNode())
        {
            double childMomentX, childMomentY, childArea;
            endNode.SumOffsets(momentX, momentY, out childMomentX, out childMomentY, area, out childArea);
            momentX = momentX + (childMomentX - momentX);
            momentY = momentY + (childMomentY - momentY);
            area = area + (childArea - area);
        }
    }

    /// <summary>
    /// Takes centroidY before centroidX. It adds second moments about that centroid, with ixx
    /// summing Δy², iyy summing Δx² and ixy summing Δx·Δy, each weighted by t·mult over the same
    /// midpoint slices, then continues into the subtree.
    /// </summary>
    internal void IntegrateBending(double centroidY, double centroidX, double ixxIn, double iyyIn, double ixyIn, out double ixx, out double iyy, out double ixy)
    {
        ixx = ixxIn;
        iyy = iyyIn;
        ixy = ixyIn;
        double i;
        double mult = length / steps;
        for (i = 0; i < steps; i++)
        {
            double deltaX, deltaY;
            double fract = (i + 0.5) / steps;
            deltaX = GetStartNode().GetX() + fract * (GetEndNode().GetX() - GetStartNode().GetX()) - centroidX;
            deltaY = GetStartNode().GetY() + fract * (GetEndNode().GetY() - GetStartNode().GetY()) - centroidY;
            ixx = ixx + deltaY * deltaY * thickness * mult;
            iyy = iyy + deltaX * deltaX * thickness * mult;
            ixy = ixy + deltaX * deltaY * thickness * mult;
        }
        if (endNode.GetParent() == GetStartNode())
        {
            double childIxx, childIyy, childIxy;
            endNode.SumScaledOffsets(centroidY, centroidX, ixx, iyy, ixy, out childIxx, out childIyy, out childIxy);
            ixx = ixx + (childIxx - ixx);
            iyy = iyy + (childIyy - iyy);
            ixy = ixy + (childIxy - ixy);
        }
    }

    /// <summary>
    /// Closed-form shear sums with distances taken from the global origin; reference, inertiaX and
    /// inertiaY are also passed on to endNode.
    /// </summary>
    internal void IntegrateShear(Point2D reference, double inertiaX, double inertiaY, double firstMomentXIn, double firstMomentYIn, out double firstMomentX, out double firstMomentY, double shearXIn, double shearYIn, out double shearX, out double shearY)
    {
        firstMomentX = firstMomentXIn;
        firstMomentY = firstMomentYIn;
        shearX = shearXIn;
        shearY = shearYIn;
        double area = length * thickness;
        double signX, signY;
        // Distance from the origin to the line through the segment: for (1,0)–(1,2) it is |1·2 −
        // 1·0| / 2 = 1, the line x = 1.
        double distX = 1.0 / length * Math.Abs(startNode.GetX() * endNode.GetY() - endNode.GetX() * startNode.GetY());
        firstMomentX = firstMomentX + area / 2 * (startNode.GetY() + endNode.GetY());
        signX = 0;
        // signX is the sign of x0·y1 − x1·y0, the side of the origin relative to the segment
        // direction. It is 0 within 1e-10, as when the line passes through the origin, and then
        // the shearX term vanishes. For (1,0)–(1,2) the value is 2, so signX = 1.
        if (startNode.GetY() * (endNode.GetX() - startNode.GetX()) < startNode.GetX() * (endNode.GetY() - startNode.GetY()) - 1e-10)
        {
            signX = 1;
        }
        else if (startNode.GetY() * (endNode.GetX() - startNode.GetX()) > startNode.GetX() * (endNode.GetY() - startNode.GetY()) + 1e-10)
        {
            signX = -1;
        }
        // Uses firstMomentXIn, the moment before this segment's own area was added, plus
        // area/6·(y1 + 2·y0).
        shearX = shearX + -1.0 / inertiaX * signX * distX * length * (firstMomentXIn + 1.0 / 6.0 * area * (endNode.GetY() + 2 * startNode.GetY()));

        // distY equals distX, and firstMomentY is decreased rather than increased by the segment's
        // x moment.
        double distY = 1.0 / length * Math.Abs(endNode.GetY() * startNode.GetX() - startNode.GetY() * endNode.GetX());
        firstMomentY = firstMomentY + -area / 2 * (startNode.GetX() + endNode.GetX());
        signY = 0;
        // signY is always the opposite of signX; for (1,0)–(1,2) it is −1.
        if (startNode.GetX() * (endNode.GetY() - startNode.GetY()) < startNode.GetY() * (endNode.GetX() - startNode.GetX()) - 1e-10)
        {
            signY = 1;
        }
        else if (startNode.GetX() * (endNode.GetY() - startNode.GetY()) > startNode.GetY() * (endNode.GetX() - startNode.GetX()) + 1e-10)
        {
            signY = -1;
        }
        shearY = shearY + -1.0 / inertiaY * signY * distY * length * (firstMomentYIn - 1.0 / 6.0 * area * (endNode.GetX() + 2 * startNode.GetX()));

        if (endNode.GetParent() == GetStartNode())
        {
            double childMomentX, childMomentY, childShearX, childShearY;
            endNode.SumTransformedOffsets(reference, inertiaX, inertiaY, firstMomentX, firstMomentY, out childMomentX, out childMomentY, shearX, shearY, out childShearX, out childShearY);
            firstMomentX = firstMomentX + (childMomentX - firstMomentX);
            firstMomentY = firstMomentY + (childMomentY - firstMomentY);
            shearX = shearX + (childShearX - shearX);
            shearY = shearY + (childShearY - shearY);
        }
    }

    /// <summary>
    /// Sums the subtree first, then this segment; the child receives massIn while mass still equals
    /// it, so the order does not change the totals. Unlike IntegrateAxial, momentX here sums X
    /// midpoints and momentY sums Y midpoints, and the length comes from GetDistance.
    /// </summary>
    internal void IntegrateMass(double momentXIn, double momentYIn, out double momentX, out double momentY, double massIn, out double mass)
    {
        momentX = momentXIn;
        momentY = momentYIn;
        mass = massIn;
        if (endNode.GetParent() == GetStartNode())
        {
            double childMomentX, childMomentY, childMass;
            endNode.SumRotatedOffsets(momentX, momentY, out childMomentX, out childMomentY, massIn, out childMass);
            momentX = momentX + (childMomentX - momentX);
            momentY = momentY + (childMomentY - momentY);
            mass = mass + (childMass - mass);
        }
        // Exact for a uniform straight segment: t·L times its midpoint coordinate.
        momentX = momentX + GetDistance() * thickness * (startNode.GetX() + endNode.GetX()) / 2;
        momentY = momentY + GetDistance() * thickness * (startNode.GetY() + endNode.GetY()) / 2;
        mass = mass + GetDistance() * thickness;
    }

    /// <summary>
    /// Accumulates, subtree first, the thickness-weighted length and its projections onto the two
    /// axes.
    /// </summary>
    internal void IntegrateInertia(double totalIn, double verticalIn, double horizontalIn, out double total, out double vertical, out double horizontal)
    {
        vertical = verticalIn;
        horizontal = horizontalIn;
        total = totalIn;
        double segmentAngle;
        if (endNode.GetParent() == GetStartNode())
        {
            double childTotal, childVertical, childHorizontal;
            endNode.SumSkewedOffsets(total, vertical, horizontal, out childTotal, out childVertical, out childHorizontal);
            vertical = vertical + (childVertical - vertical);
            horizontal = horizontal + (childHorizontal - horizontal);
            total = total + (childTotal - total);
        }
        // L·|sin θ| and L·|cos θ| are the projected lengths |Δy| and |Δx|, so the direction of
        // Line does not matter. A 45° segment of length √2 with t = 1 adds 1 to vertical, 1 to
        // horizontal and √2 to total.
        segmentAngle = new Vector2D(Line.P0, Line.P1).Angle;
        vertical = vertical + GetDistance() * thickness * Math.Abs(Math.Sin(segmentAngle));
        horizontal = horizontal + GetDistance() * thickness * Math.Abs(Math.Cos(segmentAngle));
        total = total + GetDistance() * thickness;
    }

    /// <summary>
    /// Accumulates first moments about reference and two flow sums; scaleX and scaleY are only
    /// passed on to endNode. The subtree runs first, so the moments entering this segment's slices
    /// already include it.
    /// </summary>
    internal void IntegrateSensitivity(double scaleX, double scaleY, Point2D reference, double ixx, double iyy, double ixy, double firstMomentXIn, double firstMomentYIn, out double firstMomentX, out double firstMomentY, double flowXIn, double flowYIn, out double flowX, out double flowY)
    {
        firstMomentX = firstMomentXIn;
        firstMomentY = firstMomentYIn;
        flowX = flowXIn;
        flowY = flowYIn;
        double side, mult, distOfPoint, i, lineAngle, pointAngle, fract, deltaX, deltaY;
        if (endNode.GetParent() == GetStartNode())
        {
            double childMomentX, childMomentY, childFlowX, childFlowY;
            endNode.SumPairedOffsets(scaleX, scaleY, reference, ixx, iyy, ixy, firstMomentX, firstMomentY, out childMomentX, out childMomentY, flowX, flowY, out childFlowX, out childFlowY);
            firstMomentX = firstMomentX + (childMomentX - firstMomentX);
            firstMomentY = firstMomentY + (childMomentY - firstMomentY);
            flowX = flowX + (childFlowX - flowX);
            flowY = flowY + (childFlowY - flowY);
        }
        // distOfPoint is the distance from reference to Line. side is +1 when reference lies where
        // sin(pointAngle − lineAngle) > 0 and −1 when it is negative. A NaN angle or a reference
        // exactly on the line gives side = 1.
        distOfPoint = reference.DistanceTo(Line);
        mult = length / steps;
        lineAngle = new Vector2D(Line.P0, Line.P1).Angle;
        pointAngle = new Vector2D(Line.P0, reference).Angle;
        side = 1;
        if (!double.IsNaN(lineAngle) && !double.IsNaN(pointAngle))
        {
            side = Math.Sign(Math.Sin(pointAngle - lineAngle));
        }
        if (side == 0)
        {
            side = 1;
        }
        // Segments of thickness ≤ 1e-10 add nothing, not even to the moments. Slices run from the
        // end back toward the start, and each flow step uses the moment including that slice.
        if (thickness > 1e-10)
        {
            for (i = steps - 1; i >= 0; i--)
            {
                fract = (i + 0.5) / steps;
                deltaX = GetStartNode().GetX() + fract * (GetEndNode().GetX() - GetStartNode().GetX()) - reference.X;
                deltaY = GetStartNode().GetY() + fract * (GetEndNode().GetY() - GetStartNode().GetY()) - reference.Y;
                firstMomentX = firstMomentX + deltaY * thickness * mult;
                firstMomentY = firstMomentY + deltaX * thickness * mult;
                // With |ixy| below 1e-4 the X and Y terms are decoupled, and each is skipped when
                // its own inertia is below 1e-4. Otherwise the coupled form divides by ixx·iyy −
                // ixy²; when that is also below 1e-4, only the moments grow.
                if (Math.Abs(ixy) < 0.0001)
                {
                    if (Math.Abs(ixx) > 0.0001)
                    {
                        flowX = flowX + -side * distOfPoint / ixx * -firstMomentX * mult;
                    }
                    if (Math.Abs(iyy) > 0.0001)
                    {
                        flowY = flowY + side * distOfPoint / iyy * -firstMomentY * mult;
                    }
                }
                else if (Math.Abs(ixx * iyy - ixy * ixy) > 0.0001)
                {
                    flowX = flowX + -side * distOfPoint / (ixx * iyy - ixy * ixy) * (ixy * firstMomentY - iyy * firstMomentX) * mult;
                    flowY = flowY + side * distOfPoint / (ixx * iyy - ixy * ixy) * (ixy * firstMomentX - ixx * firstMomentY) * mult;
                }
            }
        }
    }

    /// <summary>
    /// If endNode is this segment's child, its CollectCurves result is cloned into gradientD (X)
    /// and gradientB (Y). Otherwise those fields must already be set, since both are cloned
    /// unconditionally. The returned expressions and the stored gradientC/gradientA are separate
    /// clones, so callers may change the outputs without touching the fields.
    /// </summary>
    internal void ComputeGradients(HashSet<PipeSegment> segments, Point2D reference, double ixx, double iyy, double ixy, out LinearExpression gradientX, out LinearExpression gradientY)
    {
        LinearExpression childX, childY;
        if (endNode.GetParent() == GetStartNode())
        {
            endNode.CollectCurves(segments, reference, ixx, iyy, ixy, out childX, out childY);
            SetGradientD(childX.Clone());
            SetGradientB(childY.Clone());
        }
        gradientX = GetGradientD().Clone();
        gradientY = GetGradientB().Clone();
        double deltaX = (GetStartNode().GetX() + GetEndNode().GetX()) / 2 - reference.X;
        // momentX uses the midpoint's Y offset and momentY its X offset; for example, a midpoint 3
        // above reference with t = 0.5 and L = 4 gives momentX = 6.
        double momentX = ((GetStartNode().GetY() + GetEndNode().GetY()) / 2 - reference.Y) * thickness * length;
        double momentY = deltaX * thickness * length;
        // Same inverse-inertia combination as the coupled branch of IntegrateSensitivity, applied
        // once to the whole segment's moment.
        gradientX.SetConstant(gradientX.GetConstant() + 1.0 / (ixx * iyy - ixy * ixy) * (ixy * momentY - iyy * momentX));
        gradientY.SetConstant(gradientY.GetConstant() + 1.0 / (ixx * iyy - ixy * ixy) * (ixy * momentX - ixx * momentY));
        SetGradientC(gradientX.Clone());
        SetGradientA(gradientY.Clone());
    }

    /// <summary>
    /// Builds new X and Y expressions from gradientD and gradientB without storing them or visiting
    /// endNode. Both are scaled by factor·distance/thickness when thickness exceeds 1e-10.
    /// </summary>
    internal void ComputeWeightedGradients(HashSet<PipeSegment> segments, double factor, Point2D reference, double ixx, double iyy, double ixy, out LinearExpression gradientX, out LinearExpression gradientY)
    {
        gradientX = GetGradientD().Clone();
        gradientY = GetGradientB().Clone();
        if (thickness > 1e-10)
        {
            gradientX.Scale(factor * GetDistance() / thickness);
            gradientY.Scale(factor * GetDistance() / thickness);
        }
        double mult = length / steps;
        double momentX, momentY, i;
        momentX = 0;
        momentY = 0;
        // Only membership of this segment in segments is checked. The slice moments about
        // reference are then added to the constant from the end toward the start, each step
        // weighted by factor·mult/thickness.
        if (thickness > 1e-10 && segments.Contains(this))
        {
            for (i = steps - 1; i >= 0; i--)
            {
                double fract = (i + 0.5) / steps;
                double deltaX = GetStartNode().GetX() + fract * (GetEndNode().GetX() - GetStartNode().GetX()) - reference.X;
                double deltaY = GetStartNode().GetY() + fract * (GetEndNode().GetY() - GetStartNode().GetY()) - reference.Y;
                momentX += deltaY * thickness * mult;
                momentY += deltaX * thickness * mult;
                gradientX.SetConstant(gradientX.GetConstant() + factor / (ixx * iyy - ixy * ixy) * (ixy * momentY - iyy * momentX) * mult / thickness);
                gradientY.SetConstant(gradientY.GetConstant() + factor / (ixx * iyy - ixy * ixy) * (ixy * momentX - ixx * momentY) * mult / thickness);
            }
        }
    }

    /// <summary>
    /// Evaluates gradientD and gradientB to constants before recursing; SumFilteredOffsets also
    /// updates the two maxima. maxStressY comes before maxStressX in the parameters.
    /// </summary>
    internal void ComputeBounds(HashSet<PipeSegment> segments, double scaleX, double scaleY, Point2D reference, double ixx, double iyy, double ixy, double flowXIn, double flowYIn, out double flowX, out double flowY, ref double maxStressY, ref double maxStressX)
    {
        double momentX, momentY, side, mult, stressY, stressX;
        double constantX = GetGradientD().Evaluate();
        double constantY = GetGradientB().Evaluate();
        flowX = flowXIn;
        flowY = flowYIn;
        double distOfPoint, i, lineAngle, pointAngle, fract, deltaX, deltaY;
        if (endNode.GetParent() == GetStartNode())
        {
            double childFlowX, childFlowY;
            endNode.SumFilteredOffsets(segments, scaleX, scaleY, reference, ixx, iyy, ixy, flowX, flowY, out childFlowX, out childFlowY, ref maxStressY, ref maxStressX);
            flowX = flowX + (childFlowX - flowX);
            flowY = flowY + (childFlowY - flowY);
        }
        distOfPoint = reference.DistanceTo(Line);
        mult = length / steps;
        lineAngle = new Vector2D(Line.P0, Line.P1).Angle;
        pointAngle = new Vector2D(Line.P0, reference).Angle;
        side = 1;
        if (!double.IsNaN(lineAngle) && !double.IsNaN(pointAngle))
        {
            side = Math.Sign(Math.Sin(pointAngle - lineAngle));
        }
        if (side == 0)
        {
            side = 1;
        }
        // Moments restart at zero for this segment, so a slice's stress counts only the part from
        // this segment's end back to that slice, added to the evaluated constant.
        momentX = 0;
        momentY = 0;
        stressY = 0;
        stressX = 0;
        for (i = steps - 1; i >= 0; i--)
        {
            fract = (i + 0.5) / steps;
            deltaX = GetStartNode().GetX() + fract * (GetEndNode().GetX() - GetStartNode().GetX()) - reference.X;
            deltaY = GetStartNode().GetY() + fract * (GetEndNode().GetY() - GetStartNode().GetY()) - reference.Y;
            momentX += deltaY * thickness * mult;
            momentY += deltaX * thickness * mult;
            // Stresses are only taken for thickness above 0.1. The maxima are only raised, never
            // reset, so the caller's starting values act as floors.
            if (thickness > 0.1)
            {
                if (Math.Abs(ixy) < 0.0001)
                {
                    if (Math.Abs(ixx) > 0.0001)
                    {
                        stressX = Math.Abs((constantX + 1.0 / ixx * -momentX) / thickness);
                    }
                    else
                    {
                        stressX = 0;
                    }
                    if (Math.Abs(iyy) > 0.0001)
                    {
                        stressY = Math.Abs((constantY + 1.0 / iyy * -momentY) / thickness);
                    }
                    else
                    {
                        stressY = 0;
                    }
                }
                else if (Math.Abs(ixx * iyy - ixy * ixy) > 0.0001)
                {
                    stressX = Math.Abs((constantX + 1.0 / (ixx * iyy - ixy * ixy) * (ixy * momentY - iyy * momentX)) / thickness);
                    stressY = Math.Abs((constantY + 1.0 / (ixx * iyy - ixy * ixy) * (ixy * momentX - ixx * momentY)) / thickness);
                }
                if (maxStressY < stressY)
                {
                    maxStressY = stressY;
                }
                if (maxStressX < stressX)
                {
                    maxStressX = stressX;
                }
            }
            // The flow sum runs for any thickness, using the same shear-flow value as the stress,
            // not divided by thickness, weighted by side·distOfPoint·mult.
            if (Math.Abs(ixy) < 0.0001)
            {
                if (Math.Abs(ixx) > 0.0001)
                {
                    flowX = flowX + -side * distOfPoint * (constantX + 1.0 / ixx * -momentX) * mult;
                }
                if (Math.Abs(iyy) > 0.0001)
                {
                    flowY = flowY + side * distOfPoint * (constantY + 1.0 / iyy * -momentY) * mult;
                }
            }
            else if (Math.Abs(ixx * iyy - ixy * ixy) > 0.0001)
            {
                flowX = flowX + -side * distOfPoint * (constantX + 1.0 / (ixx * iyy - ixy * ixy) * (ixy * momentY - iyy * momentX)) * mult;
                flowY = flowY + side * distOfPoint * (constantY + 1.0 / (ixx * iyy - ixy * ixy) * (ixy * momentX - ixx * momentY)) * mult;
            }
        }
    }

    /// <summary>
    /// Walks the slices from start to end and visits the subtree afterwards, so endNode receives
    /// the moments at its own position. secondMoment sums Δy² about reference.
    /// </summary>
    internal void IntegrateStress(Point2D reference, double inertiaX, double inertiaY, double firstMomentXIn, double firstMomentYIn, out double firstMomentX, out double firstMomentY, double shearXIn, double shearYIn, out double shearX, out double shearY, double secondMomentIn, out double secondMoment)
    {
        firstMomentX = firstMomentXIn;
        firstMomentY = firstMomentYIn;
        shearX = shearXIn;
        shearY = shearYIn;
        secondMoment = secondMomentIn;
        double mult, side, i, deltaY;
        double distOfPoint = reference.DistanceTo(Line);
        mult = length / steps;
        double lineAngle = new Vector2D(Line.P0, Line.P1).Angle;
        double pointAngle = new Vector2D(Line.P0, reference).Angle;
        side = 1;
        if (!double.IsNaN(lineAngle) && !double.IsNaN(pointAngle))
        {
            side = Math.Sign(Math.Sin(pointAngle - lineAngle));
        }
        if (side == 0)
        {
            side = 1;
        }
        for (i = 0; i < steps; i++)
        {
            double fract = (i + 0.5) / steps;
            double deltaX = GetStartNode().GetX() + fract * (GetEndNode().GetX() - GetStartNode().GetX()) - reference.X;
            deltaY = GetStartNode().GetY() + fract * (GetEndNode().GetY() - GetStartNode().GetY()) - reference.Y;
            // Shear is updated before the moments, so each slice uses the moment of everything
            // before it, including the incoming totals, but not its own.
            shearX = shearX + -side / inertiaX * distOfPoint * firstMomentX * mult;
            shearY = shearY + side / inertiaY * distOfPoint * firstMomentY * mult;
            firstMomentX = firstMomentX + deltaY * thickness * mult;
            firstMomentY = firstMomentY + deltaX * thickness * mult;
            secondMoment = secondMoment + deltaY * deltaY * thickness * mult;
        }
        if (endNode.GetParent() == GetStartNode())
        {
            double childMomentX, childMomentY, childShearX, childShearY, childSecondMoment;
            endNode.SumMappedOffsets(reference, inertiaX, inertiaY, firstMomentX, firstMomentY, out childMomentX, out childMomentY, shearX, shearY, out childShearX, out childShearY, secondMoment, out childSecondMoment);
            firstMomentX = firstMomentX + (childMomentX - firstMomentX);
            firstMomentY = firstMomentY + (childMomentY - firstMomentY);
            shearX = shearX + (childShearX - shearX);
            shearY = shearY + (childShearY - shearY);
            secondMoment = secondMoment + (childSecondMoment - secondMoment);
        }
    }

    /// <summary>
    /// Adds side·distOfPoint·length measured to probe, over steps slices of mult each. For example,
    /// a probe 2 units to the side where side is −1 of a length-3 segment adds −6. reference and
    /// the three values are only passed on to endNode.
    /// </summary>
    internal void IntegrateStrain(Point2D reference, Point2D probe, double valueA, double valueB, double valueC, double totalIn, out double total)
    {
        total = totalIn;
        double side, i, lineAngle, pointAngle;
        double distOfPoint = probe.DistanceTo(Line);
        double mult = length / steps;
        lineAngle = new Vector2D(Line.P0, Line.P1).Angle;
        pointAngle = new Vector2D(Line.P0, probe).Angle;
        side = 1;
        if (!double.IsNaN(lineAngle) && !double.IsNaN(pointAngle))
        {
            side = Math.Sign(Math.Sin(pointAngle - lineAngle));
        }
        if (side == 0)
        {
            side = 1;
        }
        for (i = 0; i < steps; i++)
        {
            total = total + side * distOfPoint * mult;
        }
        if (endNode.GetParent() == GetStartNode())
        {
            double childTotal;
            endNode.SumDistances(reference, probe, valueA, valueB, valueC, total, out childTotal);
            total = total + (childTotal - total);
        }
    }

    /// <summary>
    /// Each of the steps slices adds load·t·mult/divisor − load, so the segment adds
    /// load·t·L/divisor − steps·load. With load 2, t 1, L 10, divisor 5 and steps 100 that is 4 −
    /// 200 = −196. reference, probe, valueB and valueC only go to endNode.
    /// </summary>
    internal void IntegrateLoad(Point2D reference, Point2D probe, double divisor, double valueB, double valueC, double load, double totalIn, out double total)
    {
        total = totalIn;
        double i;
        double mult = length / steps;
        for (i = 0; i < steps; i++)
        {
            total = total + (1.0 / divisor * load * thickness * mult - load);
        }
        if (endNode.GetParent() == GetStartNode())
        {
            double childTotal;
            endNode.SumScaledDistances(reference, probe, divisor, valueB, valueC, load, total, out childTotal);
            total = total + (childTotal - total);
        }
    }

    /// <summary>
    /// Closed form of the IntegrateStrain sum: the offset grows by side·distOfPoint·L, and total
    /// gains the trapezoid (offsetIn + offset)/2·t·L/divisor. For example, offsetIn 0, side 1,
    /// distance 1, L 4, t 1 and divisor 2 give offset 4 and a total increase of 4.
    /// </summary>
    internal void ComputeOffsets(Point2D reference, Point2D probe, double divisor, double offsetIn, out double offset, double totalIn, out double total)
    {
        offset = offsetIn;
        total = totalIn;
        double distOfPoint = probe.DistanceTo(Line);
        double lineAngle = new Vector2D(Line.P0, Line.P1).Angle;
        double pointAngle = new Vector2D(Line.P0, probe).Angle;
        double side = 1;
        if (!double.IsNaN(lineAngle) && !double.IsNaN(pointAngle))
        {
            side = Math.Sign(Math.Sin(pointAngle - lineAngle));
        }
        if (side == 0)
        {
            side = 1;
        }
        offset = offset + side * distOfPoint * length;
        total = total + 1.0 / (2 * divisor) * (offsetIn + offset) * thickness * length;
        // Saved for ComputeMoment, which must run after this on the same tree.
        prevOffset = offsetIn;
        curOffset = offset;
        if (endNode.GetParent() == GetStartNode())
        {
            double childOffset, childTotal;
            endNode.SumPairedDistances(reference, probe, divisor, offset, out childOffset, total, out childTotal);
            offset = offset + (childOffset - offset);
            total = total + (childTotal - total);
        }
    }

    /// <summary>
    /// Sums, over this segment and its subtree, the thickness-weighted squared deviation of the
    /// stored offsets from mean.
    /// </summary>
    internal void ComputeMoment(double mean, double totalIn, out double total)
    {
        total = totalIn;
        double startDelta = mean - prevOffset;
        double endDelta = mean - curOffset;
        // With the offset linear between prevOffset and curOffset, (a² + ab + b²)/3·L is the exact
        // integral of its squared deviation. For example, a = 1, b = 2, t = 1 and L = 3 add 7.
        total = total + 1.0 / 3.0 * (startDelta * startDelta + startDelta * endDelta + endDelta * endDelta) * thickness * length;
        if (endNode.GetParent() == GetStartNode())
        {
            double childTotal;
            endNode.SumAngles(mean, total, out childTotal);
            total = total + (childTotal - total);
        }
    }
}
