using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class FloorLoadCalcItem
{
    /// <summary>
    /// The lambdas of the other calculation items that share this selector cache (their files name
    /// it DelegateCache, see GlobalUsings.cs), each built once and reused like the ones above.
    /// </summary>
    internal sealed partial class DelegateCache
    {
        /// <summary>The same single instance as Selectors, under the name DynamicValue, FrameAnalysis use.</summary>
        public static readonly FloorLoadCalcItem.DelegateCache Instance = Selectors;

        public static Func<(double POS, List<(int, ColumnSection, double, string)> ENUM), bool> alij;

        internal double GetZ(Point3D b)
        {
            return b.Z;
        }

        internal double PointZOf(Point3D b)
        {
            return b.Z;
        }

        internal double PointZOfAlt(Point3D b)
        {
            return b.Z;
        }

        /// <summary>A missing point (DynamicValue's other constructor spells the same IsValidated test out: point == null).</summary>
        internal bool IsEmptyPoint(Point3D b)
        {
            return b == null;
        }

        internal bool IsEmptyPointAlt(Point3D b)
        {
            return b == null;
        }

        /// <summary>A segment-profile member (Program.ApplyContactIntersections casts each pick to SegmentProfile; ItemRegistry spells the same filter out).</summary>
        internal bool IsAssemblyNode(StructuralMember b)
        {
            return b is SegmentProfile;
        }

        /// <summary>Both end points of a contour segment, start first.</summary>
        internal IEnumerable<Point3D> SegmentEndpoints(Segment3D b)
        {
            return new[] { b.P0, b.P1 };
        }

        internal Node2 ItemValue(KeyValuePair<PointKey, Node2> b)
        {
            return b.Value;
        }

        /// <summary>True for a position that carries no list of sections.</summary>
        internal bool HasNoList((double POS, List<(int, ColumnSection, double, string)> ENUM) b)
        {
            return b.ENUM == null;
        }

        /// <summary>A group of entries with the sum of their weights (Item1), to order groups by it.</summary>
        internal (List<(double, string, List<int>)>, double) SumWeights(List<(double, string, List<int>)> b)
        {
            return (b, b.Sum(entry => entry.Item1));
        }

        /// <summary>The label (Item2) of the first entry of a summary.</summary>
        internal string FirstLabel((double, string, int)[] b)
        {
            return b.First().Item2;
        }

        internal bool IsPositiveWeight((double, string, List<int>) b)
        {
            return b.Item1 > 0d;
        }

        internal bool IsZeroWeight((double, string, List<int>) b)
        {
            return b.Item1 == 0d;
        }

        internal bool HasNoWeight((double, string, List<int>) b)
        {
            return b.Item1 == 0d;
        }

        /// <summary>The group a member is anchored to (anchors map each group index to its anchor).</summary>
        internal int ValueOf(KeyValuePair<int, int> b)
        {
            return b.Value;
        }

        /// <summary>The group indices of one anchor's cluster.</summary>
        internal int[] KeysOf(IGrouping<int, KeyValuePair<int, int>> b)
        {
            return b.Select(pair => pair.Key).ToArray();
        }

        /// <summary>A cluster of one group.</summary>
        internal int[] Singleton(int b)
        {
            return new[] { b };
        }

        /// <summary>The group index of a pick, to put the picks back in group order.</summary>
        internal int IdOf((int, (double, List<(int, ColumnSection, double, string)>)) b)
        {
            return b.Item1;
        }

        /// <summary>The pick itself (its cost and its sections), without the group index.</summary>
        internal (double, List<(int, ColumnSection, double, string)>) PagesOf((int, (double, List<(int, ColumnSection, double, string)>)) b)
        {
            return b.Item2;
        }

        /// <summary>
        /// The members a symmetric segment profile holds (its boundaries, then its vertices), as the
        /// model's spelled-out item list takes them (RegionBuilder2.GetAllItemsWithChildren).
        /// </summary>
        internal IEnumerable<StructuralMember> SourceChildren(StructuralMember b)
        {
            SegmentProfile profile = (SegmentProfile)b;
            return (profile.Boundaries ?? new List<DynamicValue>()).Cast<StructuralMember>()
                .Concat((profile.Vertices ?? new List<ConnectionNode>()).Cast<StructuralMember>());
        }

        /// <summary>A symmetric blended surface (the flagged group whose faces the item lists take).</summary>
        internal bool IsGroupWithFlag(StructuralMember b)
        {
            return b is BlendedSurfaceBuilder group && group.IsSymmetric;
        }

        /// <summary>The faces of a blended surface, as RegionBuilder2.GetAllItemsWithChildren takes them.</summary>
        internal IEnumerable<StructuralMember> GroupItems(StructuralMember b)
        {
            return ((BlendedSurfaceBuilder)b).Faces ?? new List<DynamicValue>();
        }

        /// <summary>A connection node of the storey itself (GetFragments casts every pick to ConnectionNode).</summary>
        internal bool IsPartNode(StructuralMember b)
        {
            return b is ConnectionNode;
        }

        /// <summary>The connection nodes (vertices) of a segment profile.</summary>
        internal IEnumerable<StructuralMember> PartComponents(StructuralMember b)
        {
            return ((SegmentProfile)b).Vertices ?? new List<ConnectionNode>();
        }

        /// <summary>A drawn body (a DynamicValue), in the form of RegionBuilder2's IsQuEntity, which the same foreach casts the same way.</summary>
        internal bool IsDrawingBody(StructuralMember b)
        {
            return b is DynamicValue;
        }

        /// <summary>The key a mapped quad corner is told apart by: its node's index (FramePlanItem tests two nodes the same way).</summary>
        internal int GetKey(Node2 b)
        {
            return b.Index;
        }

        /// <summary>A missing point, the third copy of IsEmptyPoint (DynamicValue.HasInteriorPoint).</summary>
        internal bool IsEmptyPointOther(Point3D b)
        {
            return b == null;
        }

        /// <summary>
        /// A parameter range that is still a piece of the member: longer than the 1E-05 the same
        /// class takes as zero for its quads, so a cut leaving a sliver drops it.
        /// </summary>
        internal bool IsBelowThreshold((double, double) b)
        {
            return b.Item2 - b.Item1 > 1E-05;
        }
    }
}
