/*
 * Pushes section assignments and bound values from imported records onto the frame, slab and wall
 * items of the main window's building, and reads a model's database unit factors.
 * MatchSegmentBounds pairs each linear record with the first frame item whose axis carries the
 * record's midpoint and runs along the same direction. For that frame it may swap the section and
 * copy the largest matching bound values onto its NodeMerger key. AssignRegionLabels probes each
 * polygon record with a short segment along its normal and gives the named section to the first
 * slab and the first wall whose outline the probe pierces. ReadUnitFactors turns the model's force
 * and length units into scale factors, falling back to 1.0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ETABSv1;
// The unit factors are read from a CSiAPIv1 model (what the main window holds; an ETABSv1 model is one too).
using cSapModel = CSiAPIv1.cSapModel;
using eForce = CSiAPIv1.eForce;
using eLength = CSiAPIv1.eLength;
using eTemperature = CSiAPIv1.eTemperature;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
    /// <summary>
    /// b holds the linear records (key, geometry, section name, ...), e holds bound rows keyed like
    /// the records, i gates the section swap and m gates the bound copy. A null b returns at once;
    /// a null e skips only the bound step.
    /// </summary>
    internal void MatchSegmentBounds(List<(string, Segment3D, string, string, string, double)> b, List<(string, double, double, double)> e, bool i, bool m)
    {
        if (b == null) {
            return;
        }
        // Tolerance passed to PointOnLine next to 1E-07; it is not changed below.
        double num = 1.0;
        (string, Segment3D, SceneObject)[] array = (from pp in Enumerable.Cast<FramePlanItem>(from zp in PrilaFens.WinMain.MBuilding.GetAllItems()
                                                                                           where zp.GetPrimaryKey() is NodeMerger
                                                                                           select zp)
                                                    select (pp.GetLabel(), pp.Axis, pp.GetPrimaryKey())).ToArray<(string, Segment3D, SceneObject)>();
        // Candidate sections come from ConnectionRules, then CalcerSource, so a name present in
        // both resolves to the ConnectionRules entry through FirstOrDefault.
        IEnumerable<NamedItem3> enumerable = Enumerable.Concat<NamedItem3>(
            this.calcModel.ConnectionRules,
            this.calcModel.CalcerSource
        );
        // Every frame key starts with all seven fields at -1.0, so frames with no matching record
        // or no bound rows keep -1.0. Only awwu, awwv and awww are refilled below; the other four
        // stay -1.0 after this call.
        foreach (NodeMerger nodeMerger in from aaa in (from aa in array
                                                       select aa.Item3).Cast<NodeMerger>()
                                          where aaa != null
                                          select aaa)
        {
            nodeMerger.awws = -1.0;
            nodeMerger.awwt = -1.0;
            nodeMerger.awwu = -1.0;
            nodeMerger.awwv = -1.0;
            nodeMerger.awww = -1.0;
            nodeMerger.awwx = -1.0;
            nodeMerger.awwy = -1.0;
        }
        using (List<(string, Segment3D, string, string, string, double)>.Enumerator enumerator2 = b.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                (string, Segment3D, string, string, string, double) segment = enumerator2.Current;
                // Frames are tried in building order. Each path through the parallel branch ends
                // in break, so a record touches at most the first frame that passes both tests. A
                // frame that passes the point test but fails the direction test lets the search go
                // on.
                foreach ((string, Segment3D, SceneObject) frame in array)
                {
                    if (AnnotationToolCommand.PointOnLine(segment.Item2.MidPoint, frame.Item2, 1E-07, num))
                    {
                        Vector3D v = new Vector3D(segment.Item2.P0, segment.Item2.P1);
                        Vector3D v2 = new Vector3D(frame.Item2.P0, frame.Item2.P1);
                        v.Normalize();
                        v2.Normalize();
                        // Direction check on unit vectors with tolerance 0.1 that accepts either
                        // orientation, so a record drawn end to start still matches.
                        if (Vector3D.AreParallel(v, v2, 0.1) || Vector3D.AreOpposite(v, v2, 0.1))
                        {
                            string name = segment.Item3;
                            // An empty name, or one equal to a decoded key when case is ignored,
                            // is replaced by another decoded name. The lookup itself then compares
                            // ReadName exactly.
                            if (name == string.Empty || name.ToLower() == StringDecoder.GetString(994758586).ToLower())
                            {
                                name = StringDecoder.GetString(994825198);
                            }
                            NamedItem3 namedItem = Enumerable.FirstOrDefault<NamedItem3>(Enumerable.Where<NamedItem3>(enumerable, (NamedItem3 sec) => sec.ReadName() == name));
                            NamedItem3 namedItem2 = frame.Item3.GetValue(NodeMerger.SourceProperty);
                            // The section is only replaced when i is true, both sections exist and
                            // their names differ, so an unknown name in the record leaves the
                            // frame's section as it is.
                            if (i && namedItem != null && namedItem2 != null && namedItem.ReadName() != namedItem2.ReadName())
                            {
                                frame.Item3.SetCalcerLiteral(NodeMerger.SourceProperty, false, namedItem);
                            }
                            if (e == null)
                            {
                                break;
                            }
                            List<(string, double, double, double)> source = e;
                            Func<(string, double, double, double), bool> predicate = ((string, double, double, double) bound) => bound.Item1 == segment.Item1;
                            (string, double, double, double)[] array2 = source.Where(predicate).ToArray<(string, double, double, double)>();
                            // Bounds are copied only when m is true and the filtered rows pass
                            // CollectionHelpers.dnc; the section step above stands either way.
                            if (!m || !CollectionHelpers.dnc<(string, double, double, double)>(array2))
                            {
                                break;
                            }
                            // A frame key that is not a NodeMerger drops the bounds for this
                            // record.
                            NodeMerger nodeMerger2 = frame.Item3 as NodeMerger;
                            if (nodeMerger2 == null)
                            {
                                break;
                            }
                            // Each field takes its own column maximum, so the values may come from
                            // different rows. For example, rows (K, 30, 50, 0.2) and (K, 40, 45,
                            // 0.1) give awwu 40, awwv 50 and awww 0.2.
                            double awwu = Enumerable.Max(Enumerable.Select<(string, double, double, double), double>(array2, ((string, double, double, double) aa) => aa.Item2));
                            double awwv = Enumerable.Max(Enumerable.Select<(string, double, double, double), double>(array2, ((string, double, double, double) aa) => aa.Item3));
                            double awww = Enumerable.Max(Enumerable.Select<(string, double, double, double), double>(array2, ((string, double, double, double) aa) => aa.Item4));
                            nodeMerger2.awwu = awwu;
                            nodeMerger2.awwv = awwv;
                            nodeMerger2.awww = awww;
                            break;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// b holds polygon records (key, vertices, section name, ...). Every vertex list, in the
    /// records and in each slab or wall item, needs at least two points because [0] and [1] are
    /// read. A null b returns at once.
    /// </summary>
    internal void AssignRegionLabels(List<(string, List<Point3D>, string, string, string, double)> b)
    {
        if (b == null)
        {
            return;
        }
        // Half-length of the probe segment built for each record.
        double num = 1.0;
        (List<Point3D>, IFlaggedElement)[] array = (from aa in Enumerable.Cast<DynamicValue>(from pp in PrilaFens.WinMain.MBuilding.GetAllItems()
                                                                                        where pp.IsSlabMember()
                                                                                        select pp)
                                                    select (aa.GetPointList(), (IFlaggedElement)aa.GetPrimaryKey())).ToArray<(List<Point3D>, IFlaggedElement)>();
        IEnumerable<RequestHandlerBase> enumerable = Enumerable.Concat<RequestHandlerBase>(
            this.calcModel.RequestHandlers,
            this.calcModel.CalcerOptions
        );
        (List<Point3D>, ArcEntity)[] array2 = (from aa in Enumerable.Cast<DynamicValue>(from pp in PrilaFens.WinMain.MBuilding.GetAllItems()
                                                                                   where pp.IsWallMember()
                                                                                   select pp)
                                               select (aa.GetPointList(), (ArcEntity)aa.GetPrimaryKey())).ToArray<(List<Point3D>, ArcEntity)>();
        // Wall items pair their outline with an ArcEntity key, whose LoadKey value is the section
        // compared below.
        IEnumerable<PersistentBase> enumerable2 = Enumerable.Concat<PersistentBase>(
            this.calcModel.PersistentItems,
            this.calcModel.ChartItemSource
        );
        foreach ((string, List<Point3D>, string, string, string, double) tuple in b)
        {
            Segment3D segment3D = null;
            // The vertex average serves as the centroid. The cross product of the vectors from it
            // to the first two vertices serves as the normal.
            double num2 = Enumerable.Average(Enumerable.Select<Point3D, double>(tuple.Item2, (Point3D ttt) => ((Point2D)ttt).X));
            double num3 = Enumerable.Average(Enumerable.Select<Point3D, double>(tuple.Item2, (Point3D yyy) => ((Point2D)yyy).Y));
            double num4 = Enumerable.Average(Enumerable.Select<Point3D, double>(tuple.Item2, (Point3D uuu) => uuu.Z));
            Point3D origin = new Point3D(num2, num3, num4);
            Vector3D v = new Vector3D(origin, tuple.Item2[0]);
            Vector3D v2 = new Vector3D(origin, tuple.Item2[1]);
            Vector3D v3 = Vector3D.Cross(v, v2);
            v3.Normalize();
            v3 = num * v3;
            Point3D point3D = ((Point2D)origin).Clone() as Point3D;
            ((Point2D)point3D).TransformBy(new Translation(v3));
            Point3D point3D2 = ((Point2D)origin).Clone() as Point3D;
            ((Point2D)point3D2).TransformBy(new Translation(-1.0 * v3));
            // The probe runs num units on each side of the centroid along the normal. A centroid
            // at (0,0,3) with normal (0,0,1) gives a segment from (0,0,4) to (0,0,2).
            segment3D = new Segment3D(point3D, point3D2);
            foreach ((List<Point3D>, IFlaggedElement) tuple2 in array)
            {
                Plane plane = null;
                double num5 = Enumerable.Average(Enumerable.Select<Point3D, double>(tuple2.Item1, (Point3D ppp) => ((Point2D)ppp).X));
                double num6 = Enumerable.Average(Enumerable.Select<Point3D, double>(tuple2.Item1, (Point3D iii) => ((Point2D)iii).Y));
                double num7 = Enumerable.Average(Enumerable.Select<Point3D, double>(tuple2.Item1, (Point3D ooo) => ooo.Z));
                Point3D origin2 = new Point3D(num5, num6, num7);
                Vector3D v4 = new Vector3D(origin2, tuple2.Item1[0]);
                Vector3D v5 = new Vector3D(origin2, tuple2.Item1[1]);
                Vector3D v6 = Vector3D.Cross(v4, v5);
                v6.Normalize();
                // Each slab's plane is rebuilt from its own points the same way, once for every
                // record.
                plane = new Plane(origin2, v6);
                Point3D point3D3;
                bool result = segment3D.IntersectWith(plane, out point3D3);
                if (result)
                {
                    List<Point3D> list = new List<Point3D>(tuple2.Item1);
                    // Repeating the first vertex closes the outline before it becomes a Region, so
                    // the inside test also covers the last edge.
                    list.Add(list[0]);
                    Region region = new Region(new LinearPath(list), plane);
                    // A crossing only counts when the point lies inside the slab's outline, so
                    // slabs that share the plane but lie elsewhere do not match.
                    result = (result && region.IsPointInside(point3D3));
                }
                if (result)
                {
                    string obj = tuple.Item3;
                    // Two decoded keys map to replacement names here, checked in order and
                    // ignoring case. The second pair is the same one used for frames.
                    if (obj == string.Empty || obj.ToLower() == StringDecoder.GetString(994759218).ToLower())
                    {
                        obj = StringDecoder.GetString(994825215);
                    }
                    else if (obj.ToLower() == StringDecoder.GetString(994758586).ToLower())
                    {
                        obj = StringDecoder.GetString(994825198);
                    }
                    RequestHandlerBase section = Enumerable.FirstOrDefault<RequestHandlerBase>(Enumerable.Where<RequestHandlerBase>(enumerable, (RequestHandlerBase sec) => sec.GetName() == obj));
                    RequestHandlerBase section2 = tuple2.Item2.GetValue(IFlaggedElement.StartPointDescriptor);
                    if (section != null && section2 != null && section.GetName() != section2.GetName())
                    {
                        tuple2.Item2.SetCalcerLiteral(IFlaggedElement.StartPointDescriptor, false, section);
                    }
                    // Stop at the first slab hit. The wall loop below still runs, so one record
                    // can set both a slab and a wall.
                    break;
                }
            }
            foreach ((List<Point3D>, ArcEntity) tuple3 in array2)
            {
                Plane plane2 = null;
                double num8 = Enumerable.Average(Enumerable.Select<Point3D, double>(tuple3.Item1, (Point3D ggg) => ((Point2D)ggg).X));
                double num9 = Enumerable.Average(Enumerable.Select<Point3D, double>(tuple3.Item1, (Point3D yio) => ((Point2D)yio).Y));
                double num10 = Enumerable.Average(Enumerable.Select<Point3D, double>(tuple3.Item1, (Point3D ihg) => ihg.Z));
                Point3D origin3 = new Point3D(num8, num9, num10);
                Vector3D v7 = new Vector3D(origin3, tuple3.Item1[0]);
                Vector3D v8 = new Vector3D(origin3, tuple3.Item1[1]);
                Vector3D v9 = Vector3D.Cross(v7, v8);
                v9.Normalize();
                plane2 = new Plane(origin3, v9);
                Point3D point3D4;
                bool result = segment3D.IntersectWith(plane2, out point3D4);
                if (result)
                {
                    List<Point3D> list2 = new List<Point3D>(tuple3.Item1);
                    list2.Add(list2[0]);
                    Region region2 = new Region(new LinearPath(list2), plane2);
                    result = (result && region2.IsPointInside(point3D4));
                }
                if (result)
                {
                    string obj2 = tuple.Item3;
                    if (obj2 == string.Empty || obj2.ToLower() == StringDecoder.GetString(994759218).ToLower())
                    {
                        obj2 = StringDecoder.GetString(994825215);
                    }
                    else if (obj2.ToLower() == StringDecoder.GetString(994758586).ToLower())
                    {
                        obj2 = StringDecoder.GetString(994825198);
                    }
                    // Unlike the slab lookup, names here are matched ignoring case.
                    PersistentBase persistent = Enumerable.FirstOrDefault<PersistentBase>(Enumerable.Where<PersistentBase>(enumerable2, (PersistentBase seg) => seg.GetName().ToLower() == obj2.ToLower()));
                    EntityRecord entityRecord = tuple3.Item2.GetValue(ArcEntity.LoadKey);
                    if (persistent != null && entityRecord != null && persistent.GetName() != entityRecord.GetName())
                    {
                        tuple3.Item2.SetCalcerLiteral(ArcEntity.LoadKey, false, persistent);
                    }
                    // Only the first wall hit is updated.
                    break;
                }
            }
        }
    }

    // The same factors read from a model alone (the main window asks for them with no helper at hand).
    internal static bool GetUnitConversionFactors(cSapModel i, out double m, out double p) => ReadUnitFactors(null, null, i, out m, out p);

    /// <summary>
    /// Gives m as a length factor and p as a force factor. Success depends on the model reporting
    /// its database units.
    /// </summary>
    private static bool ReadUnitFactors(cOAPI b, cHelper e, cSapModel i, out double m, out double p)
    {
        // Only the kN and N cases divide by num. kN gives 100000 / 980.665 ≈ 101.97 and N gives
        // about 0.102, in line with kgf as the unit with factor 1.0.
        double num = 980.665;
        // A unit outside the listed cases leaves its factor at 1.0 while result stays true.
        m = 1.0;
        p = 1.0;
        bool result = true;
        try
        {
            // These starting values are passed by ref and replaced by the API's answer.
            eForce eForce = eForce.kgf;
            eLength eLength = eLength.m;
            eTemperature eTemperature = eTemperature.C;
            // A nonzero return from the API means the units could not be read. The throw is caught
            // below, so both factors stay at 1.0 and the method returns false.
            if (i.GetDatabaseUnits_2(ref eForce, ref eLength, ref eTemperature) != 0)
            {
                throw new Exception(StringDecoder.GetString(994759360));
            }
            // p scales a force to kgf, e.g. lb gives 0.45359, kip 453.59 and tonf 1000.
            switch (eForce)
            {
                case eForce.kgf:
                    p = 1.0;
                    break;
                case eForce.lb:
                    p = 0.45359;
                    break;
                case eForce.kip:
                    p = 453.59;
                    break;
                case eForce.kN:
                    p = 100000.0 / num;
                    break;
                case eForce.N:
                    p = 100.0 / num;
                    break;
                case eForce.tonf:
                    p = 1000.0;
                    break;
            }
            // m scales a length to centimetres, e.g. m gives 100, ft 30.48 and mm 0.1.
            switch (eLength)
            {
                case eLength.m:
                    m = 100.0;
                    break;
                case eLength.inch:
                    m = 2.54;
                    break;
                case eLength.ft:
                    m = 30.48;
                    break;
                case eLength.mm:
                    m = 0.1;
                    break;
                case eLength.cm:
                    m = 1.0;
                    break;
                case eLength.micron:
                    m = 0.0001;
                    break;
            }
        }
        catch
        {
            // Any exception inside the try ends here with false, not just the one thrown on a
            // nonzero return.
            result = false;
        }
        return result;
    }
}
