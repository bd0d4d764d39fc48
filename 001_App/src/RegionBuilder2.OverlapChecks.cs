/*
 * Builds validation notices for coincident or overlapping structural geometry.
 * BuildPointConnections takes weighted points from qualifying members, keeps the lowest point per
 * plan position and skips points near flagged ones. The three Find methods each compare every
 * unordered pair of nodes, segments or polylines once and report both primary keys at a shared
 * location. Only FindNodeConnections uses its parameter b, as the match tolerance; the segment and
 * quad checks pass fixed 100 tolerances to ClipSegment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using devDept.Geometry;
internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper {
    private System.Collections.Generic.IEnumerable<ValidationNotice> BuildPointConnections(double b) {
        System.Collections.Generic.List<ValidationNotice> list = new List<ValidationNotice>();
        // An item qualifies if it is a capped DynamicValue whose finish is a root item, or a
        // FramePlanItem that is a column. CollapseGroups then keeps only plan positions shared by
        // at least two of that item's points, so a lone point at some X, Y is dropped before the
        // grouping below.
        var p = (from x in GetAllItemsWithChildren()
                 where (x is DynamicValue n3 && n3.IsCapped() && n3.GetFinish().IsRootItem()) || (x is FramePlanItem n5 && n5.IsColumn())
                 select x).SelectMany((StructuralMember da) => CollapseGroups(da.WeightedPoints)).ToArray();

        //(Item1, Item2 = 같은 평면좌표, Item3 = 높이좌표, Item4 = 원본 점객체, Item5 = 연결 부재객체)
        List<(Point3D Point, PlacementCalcer OriginalPt)> list2 = new List<(Point3D, PlacementCalcer)>();
        // Groups across all items by exact X, Y with no tolerance and keeps the lowest Z. For
        // example, (0,0,3) from one column and (0,0,0) from another leave only the Z = 0 entry.
        foreach (var grouped in p.GroupBy(df => (df.Item1, df.Item2)))
        {
            var sortedZ = grouped.OrderBy(@do => @do.Item3);
            list2.Add((sortedZ.First().Item4, sortedZ.First().Item5));
        }
        //Item1과 Item2가 같은 (X, Y) 좌표별로 그룹화 진행 = 3D 공간에 화면에 3차원 좌표를 2차원 화면 좌표로 투영했을 때(화면에 보이는 좌표)
        //같은 좌표를 가진 점들을 하나의 그룹으로 묶기 위해서 진행함 이렇게 안할 시 Z좌표 값이 다른 여러개의 점들이 겹르게 출력됨

        //Item3(Z좌표) 값 기준으로 오름차순 정렬
        //정렬 후 첫 번째 요소인 (맨 아래 점)(아직 자르지않은 화면)만 선택
        //c.Item4(원본 point3D)만 추출
        foreach (var e in list2)
        {
            // A point is skipped when AreEqual3D matches it to any entry of flaggedPoints within
            // 0.01.
            if (!flaggedPoints.Any((dx) => AnnotationToolCommand.AreEqual3D(e.Point, dx, 0.01)))
            {
                //원본점 객체 연결선을 따로 유형 설정 후 리스트 추가
                list.Add(new PointInfoItem(e.Point, new PlacementCalcer[] { e.OriginalPt }));
            }
        }

        // The list is empty when no item qualifies or every candidate was flagged.
        return list;
    }
    private System.Collections.Generic.IEnumerable<ValidationNotice> FindNodeConnections(double b) {
        System.Collections.Generic.List<ValidationNotice> list = new System.Collections.Generic.List<ValidationNotice>();
        // Each node is added before its inner loop, and Except removes every processed node. Each
        // pair is therefore compared once and a node is never compared with itself.
        HashSet<ConnectionNode> ProcessedNodes = new HashSet<ConnectionNode>();
        foreach (var a in arcEntities)
        {
            Point3D coordinate1 = a.GetLocation();
            ProcessedNodes.Add(a);

            foreach (
                var b1 in arcEntities.Except(ProcessedNodes)
                .ToArray()
            ) // ProcessedNodes에 포함되지 않은 절점만 대상
            {
                Point3D coordinate2 = b1.GetLocation();

                // X, Y, Z 좌표 비교
                if (AnnotationToolCommand.AreEqual3D(coordinate1, coordinate2, b))
                {
                    // 서로 겹치는 좌표 발견 시 리스트에 추가
                    list.Add(new PointSelectionItem(coordinate1, new SceneObject[] { a.GetPrimaryKey(), b1.GetPrimaryKey() }));
                }
            }
        }

        // A node that matches several others produces one notice per pair, all at the first node's
        // location.
        return list;
    }
    private System.Collections.Generic.IEnumerable<ValidationNotice> FindSegmentCrossings(double b) {
        System.Collections.Generic.List<ValidationNotice> list = new List<ValidationNotice>();
        HashSet<FramePlanItem> ProcessedNodes = new HashSet<FramePlanItem>();
        foreach (var a in segments)
        {
            // Adding a to the set first makes the inner loop visit only pairs not yet compared.
            Point3D point1 = a.GetStartPoint();
            Point3D point2 = a.GetEndPoint();
            ProcessedNodes.Add(a);

            // ProcessedNodes에 포함되지 않은 링크만 대상
            foreach (
                var b1 in segments.Except(ProcessedNodes)
                .ToArray()
            )
            {
                Point3D b2 = b1.GetStartPoint();
                Point3D point4 = b1.GetEndPoint();
                // Item1 of the ClipSegment result decides the overlap. The tolerances are fixed at
                // 100, so the method's b has no effect here.
                var overlapResult = ClipSegment(point1, point2, b2, point4, 100d, 100d);
                if (overlapResult.Item1)
                {
                    // 중심점 계산
                    var center = new Point3D(
                        (point1.X + point2.X + b2.X + point4.X) / 4,
                        (point1.Y + point2.Y + b2.Y + point4.Y) / 4,
                        (point1.Z + point2.Z + b2.Z + point4.Z) / 4
                    );
                    list.Add((ValidationNotice)new PointSelectionItem(center, new SceneObject[] { a.GetPrimaryKey(), b1.GetPrimaryKey() }));
                }
            }
        }
        
        return list;
    }
    private System.Collections.Generic.IEnumerable<ValidationNotice> FindQuadJoints(double b) {
        System.Collections.Generic.List<ValidationNotice> list = new List<ValidationNotice>();
        HashSet<DynamicValue> ProcessedNodes = new HashSet<DynamicValue>();
        foreach (var a in firstPolylines)
        {
            Point3D point1 = null;
            Point3D point2 = null;
            Point3D point3 = null;
            Point3D point4 = null;
            // Needs at least four points. Point1 and point2 become the lower edge and point3 and
            // point4 the opposite edge, with corners 3 and 2 facing 0 and 1. For example, corner Z
            // values 0, 0, 3, 3 make edge 0–1 the bottom.
            if (a.GetPointList()[0].Z < a.GetPointList()[3].Z || a.GetPointList()[1].Z < a.GetPointList()[2].Z)
            {
                point1 = a.GetPointList()[0];
                point2 = a.GetPointList()[1];
                point3 = a.GetPointList()[3];
                point4 = a.GetPointList()[2];
            }
            else
            {
                point1 = a.GetPointList()[3];
                point2 = a.GetPointList()[2];
                point3 = a.GetPointList()[0];
                point4 = a.GetPointList()[1];
            }
            ProcessedNodes.Add(a);
            // ProcessedNodes에 포함되지 않은 판만 대상이며 충돌 방지 임시 코드 .ToArray() 포함
            foreach (var b1 in firstPolylines.Except(ProcessedNodes).ToArray())
            {
                Point3D point5 = null;
                Point3D point6 = null;
                Point3D point7 = null;
                Point3D point8 = null;
                // Applies the same corner ordering to the other polyline, so the edges below are
                // compared bottom with bottom and top with top.
                if (b1.GetPointList()[0].Z < b1.GetPointList()[3].Z || b1.GetPointList()[1].Z < b1.GetPointList()[2].Z)
                {
                    point5 = b1.GetPointList()[0];
                    point6 = b1.GetPointList()[1];
                    point7 = b1.GetPointList()[3];
                    point8 = b1.GetPointList()[2];
                }
                else
                {
                    point5 = b1.GetPointList()[3];
                    point6 = b1.GetPointList()[2];
                    point7 = b1.GetPointList()[0];
                    point8 = b1.GetPointList()[1];
                }
                var overlapResult1 = ClipSegment(point1, point2, point5, point6, 100d, 100d);
                var overlapResult2 = ClipSegment(point3, point4, point7, point8, 100d, 100d);
                // One overlapping edge pair is enough to report. The center below uses only
                // polyline a's corners.
                if (overlapResult1.Item1 || overlapResult2.Item1)
                {
                    // 중심점 계산
                    var center = new Point3D(
                        (point1.X + point2.X + point3.X + point4.X) / 4,
                        (point1.Y + point2.Y + point3.Y + point4.Y) / 4,
                        (point1.Z + point2.Z + point3.Z + point4.Z) / 4
                    );
                    list.Add((ValidationNotice)new PointSelectionItem(center, new SceneObject[] { a.GetPrimaryKey(), b1.GetPrimaryKey() }));
                }
            }
        }
        
        return list;
    }
    private IEnumerable<(double 수평레벨, double 수직레벨, double 높이레벨, Point3D 점, PlacementCalcer 원본점)> CollapseGroups(IEnumerable<(Point3D, PlacementCalcer)> b) {
        List<(double X, double Y, double Z, Point3D Point, PlacementCalcer OriginalPt)> result = new List<(double,double,double,Point3D,PlacementCalcer)>();

        foreach (var grouped in b.GroupBy(df => (df.Item1.X, df.Item1.Y)))
        {
            // Positions holding a single point produce no entry, so callers only see X, Y
            // locations shared by two or more points.
            if (grouped.Count() >= 2)
            {
                var sortedZ = grouped.OrderBy(@do => @do.Item1.Z);

                var lowestPoint = sortedZ.First().Item1;
                var highestPoint = sortedZ.Last().Item1;

                // Stores the group key, the lowest Z, and that lowest point with its original
                // placement object.
                result.Add((
                    grouped.Key.X,
                    grouped.Key.Y,
                    sortedZ.First().Item1.Z,
                    sortedZ.First().Item1,
                    sortedZ.First().Item2
                    
                ));
            }
        }

        return result;
    }
}
