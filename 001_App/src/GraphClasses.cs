/*
 * Orders items by their text, comparing trailing numbers as numbers, and models graph nodes that
 * hold the segments attached to them. Each GraphNode keeps two segment sets. Most traversals walk
 * the first set through each segment's end node, while TraceSweep also looks at the second set
 * with its directions flipped by π. CollectSweeps hands each attached segment to
 * PipeSegment.Propagate, TraceSweep picks the next segment at a node and continues through
 * PropagateWithBranch, and HasPositiveWinding keeps only counterclockwise cycles. The Sum methods
 * fold per-segment results into running totals, and node identity rests on a static id counter,
 * not on position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

#region -- Sorting ComparableList  --
public sealed class NaturalOrderComparer<T> : IComparer<T>
{
    /// <summary>
    /// Splits both texts into a text prefix and a trailing number. When the prefixes match and both
    /// numbers exist, the numbers decide, so "P2" sorts before "P10": both have prefix "P" and 2
    /// &lt; 10. Plain string comparison would put "P10" first.
    /// </summary>
    public int Compare(T x, T y)
    {
        string s1 = x.ToString();
        string s2 = y.ToString();

        if (s1 != null && s2 != null)
        {
            (string s1Textpart, int s1Numpart) = SplitAlphaNumeric(s1);
            (string s2Textpart, int s2Numpart) = SplitAlphaNumeric(s2);

            // A number of -1 means the text has no usable numeric suffix, so those texts fall back
            // to string comparison.
            if (s1Textpart == s2Textpart && s1Numpart >= 0 && s2Numpart >= 0)
            {
                return s1Numpart.CompareTo(s2Numpart);
            }
            return s1.CompareTo(s2);
        }
        else
        {
            // Reached only when a ToString result is null.
            return System.Collections.Comparer.Default.Compare(x, y);
        }
    }
    /// <summary>
    /// Scans from the end for the last non-digit. For "Node12" it stops at 'e' (index 3), parses
    /// "12" and returns ("Node", 12). Text ending in a non-digit, text made only of digits (such as
    /// "123"), and a suffix too large for int all return (input, -1).
    /// </summary>
    private (string,int) SplitAlphaNumeric(string input)
    {
        for(int ch= input.Length-1;ch >= 0; ch--)
        {
            if(!int.TryParse(input[ch].ToString(), out _))
            {
                if(ch<input.Length-1)
                {
                    if (int.TryParse(input.Substring(ch+1, input.Length -ch -1), out int number))
                    {
                        return (input.Substring(0, ch+1),number);
                    }
                    else
                    {
                        return (input, -1);
                    }
                }
                else
                {
                    return (input, -1);
                }
                
            }
        }
        return (input, -1);
    }      
}
#endregion

#region -- Class GraphNode(Point2d+...)  --
// A Class that extends the Devdept points functionality
internal sealed class GraphNode
{
    #region -- GraphNode Fields --
    /// <summary>
    /// Shared by every GraphNode and incremented on each construction, so ids run 0, 1, 2 and so on
    /// in creation order.
    /// </summary>
    private static int _vertexCounter;
    private int _uniqueId;
    private double _xCoordinate, _yCoordinate;
    /// <summary>
    /// Returned by GetEdges. Traversal, the Sum methods and CollectCurves read only this set.
    /// </summary>
    private HashSet<PipeSegment> _startVertexConnectedLines;
    /// <summary>
    /// Returned by GetPendingEdges. Only the sweep methods read it, and TraceSweep reverses these
    /// segments' angles by π.
    /// </summary>
    private HashSet<PipeSegment> _finalVertexConnectedLines;
    /// <summary>
    /// Stays null until SetParent is called.
    /// </summary>
    private GraphNode _mergedWithVertex;
    private Point2D _cartesianVertex;
    /// <summary>
    /// Stays null until SetPrimaryCurves is called. CollectCurves clones it, so it must be set
    /// first.
    /// </summary>
    private LinearExpression _primaryCurves;
    private LinearExpression _secondaryCurves;
    private LinearExpression _tertiaryCurves;
    internal double Tolerance;
    #endregion

    #region -- Constructor --

    /// <summary>
    /// The coordinates and the Point2D are set only here, so Position, GetX and GetY always agree.
    /// </summary>
    internal GraphNode(double x, double y , double tolerance)
    {
        this._uniqueId = _vertexCounter++;
        this._xCoordinate = x;
        this._yCoordinate = y;
        this.Tolerance = tolerance;
        this._cartesianVertex = new Point2D(x, y);
        _startVertexConnectedLines = new HashSet<PipeSegment>();
        _finalVertexConnectedLines = new HashSet<PipeSegment>();

    }
    #endregion

    #region -- get Functions --
    internal Point2D Position() => _cartesianVertex;
    public LinearExpression GetPrimaryCurves() => _primaryCurves;
    internal void SetPrimaryCurves(LinearExpression curves) => _primaryCurves = curves;
    public LinearExpression GetSecondaryCurves() => _secondaryCurves;
    internal void SetSecondaryCurves(LinearExpression curves) => _secondaryCurves = curves;
    public LinearExpression GetTertiaryCurves() => _tertiaryCurves;
    internal void SetTertiaryCurves(LinearExpression curves) => _tertiaryCurves = curves;
    internal double GetX() => this._xCoordinate;
    internal double GetY() => this._yCoordinate;
    internal HashSet<PipeSegment> GetEdges() => this._startVertexConnectedLines;
    internal HashSet<PipeSegment> GetPendingEdges() => this._finalVertexConnectedLines;
    internal GraphNode GetParent() =>this._mergedWithVertex;
    internal void SetParent(GraphNode vertex) => _mergedWithVertex = vertex;
    #endregion

    #region -- Public Methods --
    /// <summary>
    /// Uses the point's text, which is what NaturalOrderComparer sees when it sorts nodes.
    /// </summary>
    public override string ToString() => _cartesianVertex.ToString();

    /// <summary>
    /// Uses this node's Tolerance, not the other node's, so the result can differ if the two
    /// tolerances differ.
    /// </summary>
    internal bool IsSamePosition(GraphNode anotherVertex) => ContourGraph.NearlyEqual( _xCoordinate, anotherVertex._xCoordinate, Tolerance)
        && ContourGraph.NearlyEqual(_yCoordinate, anotherVertex._yCoordinate, Tolerance);

    /// <summary>
    /// Depth-first search along the first segment set. The visited check stops it from looping on
    /// cycles, and recursion depth grows with path length.
    /// </summary>
    internal void CollectReachable(HashSet<GraphNode> visited)
    {
        if (visited.Contains(this))
        {
            return;
        }
        visited.Add(this);

        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.GetEndNode().CollectReachable(visited);
        }
    }

    /// <summary>
    /// parentLinesList is never cleared between segments, so later sweeps see every (node, segment)
    /// pair recorded by earlier ones. When counterClockWise is false, every traced list is kept.
    /// </summary>
    internal void CollectSweeps(List<List<(PipeSegment, double, GraphNode, GraphNode)>> cyclesList, bool counterClockWise)
    {
        List<(GraphNode, PipeSegment)> parentLinesList = new List<(GraphNode, PipeSegment)>();
        List<(PipeSegment, double, GraphNode, GraphNode)> cycleSoFar;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            cycleSoFar = new List<(PipeSegment, double, GraphNode, GraphNode)>();
            parentLinesList.Add((this, line));
            line.Propagate(this, parentLinesList, cycleSoFar, false, counterClockWise);
            // && binds tighter than ||, so with counterClockWise set a cycle must have more than
            // two entries and a positive winding.
            if (!counterClockWise || cycleSoFar.Count > 2 && HasPositiveWinding(cycleSoFar))
            {
                cyclesList.Add(cycleSoFar);
            }
        }
        // Segments already marked are skipped, and these sweeps start with the flag set to true.
        foreach (PipeSegment line in _finalVertexConnectedLines.Where(line => !line.IsMarked()))
        {
            cycleSoFar = new List<(PipeSegment, double, GraphNode, GraphNode)>();
            parentLinesList.Add((this, line));
            line.Propagate(this, parentLinesList, cycleSoFar, true, counterClockWise);
            if (!counterClockWise || cycleSoFar.Count > 2 && HasPositiveWinding(cycleSoFar))
            {
                cyclesList.Add(cycleSoFar);
            }
        }
    }

    /// <summary>
    /// Adds up the turning of the direction from the first entry's start node to each later end
    /// node. Example square from (0,0): the directions to (1,0), (1,1) and (0,1) are 0, π/4 and
    /// π/2, giving a total of π/2 &gt; 0, so the result is true. The loop leaves out the last
    /// entry, whose end in that square is the start point itself.
    /// </summary>
    internal bool HasPositiveWinding(List<(PipeSegment, double, GraphNode, GraphNode)> __cyclelist)
    {
        double cycleAngle = 0;
        double previousAngle = Math.Atan2(__cyclelist[0].Item4._yCoordinate - __cyclelist[0].Item3._yCoordinate, __cyclelist[0].Item4._xCoordinate - __cyclelist[0].Item3._xCoordinate);
        for (int i = 1; i < __cyclelist.Count - 1; i++)
        {
            double actualAngle = Math.Atan2(__cyclelist[i].Item4._yCoordinate - __cyclelist[0].Item3._yCoordinate, __cyclelist[i].Item4._xCoordinate - __cyclelist[0].Item3._xCoordinate);
            double diff = actualAngle - previousAngle;
            // Wraps each step into [-π, π] so that crossing the ±π seam counts as a small turn,
            // not a jump of 2π.
            if (diff > Math.PI)
            {
                diff -= 2 * Math.PI;
            }
            else if (diff < -Math.PI)
            {
                diff += 2 * Math.PI;
            }
            cycleAngle += diff;
            previousAngle = actualAngle;
        }
        if (cycleAngle > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// With boolean set, reaching finalEndVertex ends the trace. Otherwise the trace ends only when
    /// no untried segment is left, because p defaults to a null segment.
    /// </summary>
    internal void TraceSweep(GraphNode finalEndVertex, List<(GraphNode, PipeSegment)> temporaryList, List<(PipeSegment, double, GraphNode, GraphNode)> res, double lastAngle, bool boolean)
    {
        if (boolean && finalEndVertex == this)
        {
            return;
        }
        // Turns the arrival direction around to point back along the incoming segment. Arriving
        // eastward (0) gives π.
        double reverseAngle = lastAngle <= 0 ? lastAngle + Math.PI : lastAngle - Math.PI;
        if (reverseAngle > Math.PI)
        {
            reverseAngle -= 2 * Math.PI;
        }
        else if (reverseAngle < -Math.PI)
        {
            reverseAngle += 2 * Math.PI;
        }

        // Segments already leaving this node in temporaryList are excluded, so no turn is repeated
        // from here.
        PipeSegment[] searchLines = temporaryList.Where(l1v3 => l1v3.Item1 == this).Select(l1v4 => l1v4.Item2).ToArray();
        // Lifts angles below reverseAngle by 2π so every candidate lies in [reverseAngle,
        // reverseAngle + 2π). The 1e-10 margin keeps a segment pointing straight back at the low
        // end.
        IEnumerable<(PipeSegment, double)> startSearchLines = _startVertexConnectedLines.Except(searchLines).Select(_searchLine => (_searchLine, _searchLine.angle < reverseAngle - 1e-10 ? _searchLine.angle + 2 * Math.PI : _searchLine.angle));

        // Second-set segments have their angles flipped by π first, then get the same lift.
        IEnumerable<(PipeSegment, double)> finalSearchLines = _finalVertexConnectedLines.Except(searchLines)
            .Select(_searchLine => (_searchLine, _searchLine.angle <= 0 ? _searchLine.angle + Math.PI : _searchLine.angle - Math.PI))
            .Select(pair => (pair.Item1, pair.Item2 < reverseAngle - 1e-10 ? pair.Item2 + 2 * Math.PI : pair.Item2));

        (PipeSegment, double) p = (startSearchLines.Concat(finalSearchLines)).OrderBy(@as => @as.Item2).LastOrDefault();
        // Takes the largest lifted angle, which is the leftmost turn. Arriving eastward, north
        // (π/2 lifted to 5π/2) beats east (2π) and south (3π/2). Going straight back is chosen
        // only if nothing else is left.
        if (p.Item1 != null)
        {
            PipeSegment nextSearchLine = p.Item1;
            temporaryList.Add((this, nextSearchLine));
            // Brings the chosen angle back into (-π, π] before passing it on.
            nextSearchLine.PropagateWithBranch(finalEndVertex, temporaryList, res, p.Item2 > Math.PI ? p.Item2 - 2 * Math.PI : p.Item2, boolean);
        }
    }

    /// <summary>
    /// Starts each total at its input and adds each segment's change (part − input). For x = 5 with
    /// parts 7 and 4, sumX = 5 + 2 − 1 = 6. With no segments, the totals equal the inputs. The Sum
    /// methods below follow this same pattern.
    /// </summary>
    internal void SumOffsets(double x, double y, out double sumX, out double sumY, double z, out double sumZ)
    {
        sumX = x;
        sumY = y;
        sumZ = z;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.IntegrateAxial(x, y, out double partX, out double partY, z, out double partZ);
            sumX += partX - x;
            sumY += partY - y;
            sumZ += partZ - z;
        }
    }

    internal void SumScaledOffsets(double a, double b, double x, double y, double z, out double sumX, out double sumY, out double sumZ)
    {
        sumX = x;
        sumY = y;
        sumZ = z;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.IntegrateBending(a, b, x, y, z, out double partX, out double partY, out double partZ);
            sumX += partX - x;
            sumY += partY - y;
            sumZ += partZ - z;
        }
    }

    internal void SumTransformedOffsets(Point2D origin, double a, double b, double x, double y, out double sumX, out double sumY, double u, double v, out double sumU, out double sumV)
    {
        sumX = x;
        sumY = y;
        sumU = u;
        sumV = v;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.IntegrateShear(origin, a, b, x, y, out double partX, out double partY, u, v, out double partU, out double partV);
            sumX += partX - x;
            sumY += partY - y;
            sumU += partU - u;
            sumV += partV - v;
        }
    }

    internal void SumRotatedOffsets(double x, double y, out double sumX, out double sumY, double z, out double sumZ)
    {
        sumX = x;
        sumY = y;
        sumZ = z;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.IntegrateMass(x, y, out double partX, out double partY, z, out double partZ);
            sumX += partX - x;
            sumY += partY - y;
            sumZ += partZ - z;
        }
    }

    internal void SumSkewedOffsets(double x, double y, double z, out double sumX, out double sumY, out double sumZ)
    {
        sumY = y;
        sumZ = z;
        sumX = x;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.IntegrateInertia(x, y, z, out double partX, out double partY, out double partZ);
            sumY += partY - y;
            sumZ += partZ - z;
            sumX += partX - x;
        }
    }

    internal void SumPairedOffsets(double a, double b, Point2D origin, double c, double d, double e, double x, double y, out double sumX, out double sumY, double u, double v, out double sumU, out double sumV)
    {
        sumX = x;
        sumY = y;
        sumU = u;
        sumV = v;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.IntegrateSensitivity(a, b, origin, c, d, e, x, y, out double partX, out double partY, u, v, out double partU, out double partV);
            sumX += partX - x;
            sumY += partY - y;
            sumU += partU - u;
            sumV += partV - v;
        }
    }

    /// <summary>
    /// u and v are passed by ref along the chain, so each segment sees the values left by the one
    /// before. Only x and y are summed.
    /// </summary>
    internal void SumFilteredOffsets(HashSet<PipeSegment> lines, double a, double b, Point2D origin, double c, double d, double e, double x, double y, out double sumX, out double sumY, ref double u, ref double v)
    {
        sumX = x;
        sumY = y;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.ComputeBounds(lines, a, b, origin, c, d, e, x, y, out double partX, out double partY, ref u, ref v);
            sumX += partX - x;
            sumY += partY - y;
        }
    }

    /// <summary>
    /// Both lists start as clones of the primary curves and gain each segment's two expressions.
    /// The first list is stored as the tertiary curves and the second as the secondary curves.
    /// </summary>
    internal void CollectCurves(HashSet<PipeSegment> lines, Point2D inputpoint, double distanceInternalLines, double inputAngle, double attempt, out LinearExpression clist1, out LinearExpression clist2)
    {
        clist1 = GetPrimaryCurves().Clone();
        clist2 = GetPrimaryCurves().Clone();
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.ComputeGradients(lines, inputpoint, distanceInternalLines, inputAngle, attempt, out LinearExpression _clist1, out LinearExpression _clist2);
            clist1.Add(_clist1);
            clist2.Add(_clist2);
        }
        SetTertiaryCurves(clist1.Clone());
        SetSecondaryCurves(clist2.Clone());
    }

    internal void SumMappedOffsets(Point2D origin, double a, double b, double x, double y, out double sumX, out double sumY, double u, double v, out double sumU, out double sumV, double w, out double sumW)
    {
        sumX = x;
        sumY = y;
        sumU = u;
        sumV = v;
        sumW = w;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.IntegrateStress(origin, a, b, x, y, out double partX, out double partY, u, v, out double partU, out double partV, w, out double partW);
            sumX += partX - x;
            sumY += partY - y;
            sumU += partU - u;
            sumV += partV - v;
            sumW += partW - w;
        }
    }

    /// <summary>
    /// Sums a single value the same way, as do the next three methods.
    /// </summary>
    internal void SumDistances(Point2D start, Point2D end, double a, double b, double c, double value, out double sum)
    {
        sum = value;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.IntegrateStrain(start, end, a, b, c, value, out double part);
            sum += part - value;
        }
    }

    internal void SumScaledDistances(Point2D start, Point2D end, double a, double b, double c, double d, double value, out double sum)
    {
        sum = value;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.IntegrateLoad(start, end, a, b, c, d, value, out double part);
            sum += part - value;
        }
    }

    internal void SumPairedDistances(Point2D start, Point2D end, double a, double x, out double sumX, double y, out double sumY)
    {
        sumX = x;
        sumY = y;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.ComputeOffsets(start, end, a, x, out double partX, y, out double partY);
            sumX += partX - x;
            sumY += partY - y;
        }
    }

    internal void SumAngles(double a, double value, out double sum)
    {
        sum = value;
        foreach (PipeSegment line in _startVertexConnectedLines)
        {
            line.ComputeMoment(a, value, out double part);
            sum += part - value;
        }
    }
    #endregion

    /// <summary>
    /// Equality and hashing use only the unique id, so two nodes at the same position stay distinct
    /// in sets. IsSamePosition compares positions instead.
    /// </summary>
    public override bool Equals(object obj)
    {
        var item = obj as GraphNode;

        if (item == null)
        {
            return false;
        }

        return this._uniqueId == item._uniqueId;
    }

    public override int GetHashCode()
    {
        return this._uniqueId;
    }
}
#endregion
