/*
 * Builds the view entities and an optional text label for regions placed between two 3D points,
 * for one object being added. The constructor stores the regions, endpoints and options and folds
 * them all into HashCode, and Equals compares the same values. ClassifyItems gets an appearance
 * from the selection object. When drawing is allowed, it either creates geometry (one line, or one
 * block reference per region through CreateBlockReferece) or recolours entities that already
 * exist. GetColor supplies the fallback colour for both paths.
 */
using App.Views;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class RegionEntityBuilder : EntityBase2
{
    /// <summary>
    /// This is a lazy LINQ query, so each enumeration (the hash loop, SequenceEqual, ClassifyItems)
    /// builds fresh RegionWrapper objects from the captured region sequence.
    /// </summary>
    private IEnumerable<RegionWrapper> AllEntities;
    private Bucket _FirstPoint;
    private Bucket _SecondPoint;

    private bool _soilwall = false;
    private bool _removewall = false;
    private double _basez = 0;
    private double _topz = 0;
    private double _speed = 0;
    private bool _reset = false;

    public RegionEntityBuilder(object obj, AnalysisContext data, IEnumerable<Region> points, Point3D bp, Point3D tp, bool removewall, bool soilwall, double basez, double topz, double speed, bool reset, BuildContext2 session) :
        base(EN_DataChangeType.Add, new[] { obj }, data, null, session)
    {
        AllEntities = from jj in points select new RegionWrapper(jj);
        _FirstPoint = new Bucket(bp);
        _SecondPoint = new Bucket(tp);

        _removewall = removewall;
        _soilwall = soilwall;
        _basez = basez;
        _topz = topz;
        _speed = speed;
        _reset = reset;

        // Each field that Equals compares is mixed into HashCode with the multiply-by-23 pattern,
        // and overflow wraps in the default unchecked context.
        foreach (var item in AllEntities)
        {
            HashCode = (HashCode * 23) + item.GetHashCode();
        }
        HashCode = (HashCode * 23) + bp.GetHashCode();
        HashCode = (HashCode * 23) + tp.GetHashCode();
        HashCode = (HashCode * 23) + soilwall.GetHashCode();
        HashCode = (HashCode * 23) + removewall.GetHashCode();
        HashCode = (HashCode * 23) + basez.GetHashCode();
        HashCode = (HashCode * 23) + topz.GetHashCode();
        HashCode = (HashCode * 23) + speed.GetHashCode();
        HashCode = (HashCode * 23) + reset.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (!base.Equals(obj)) { return false; }
        var other = obj as RegionEntityBuilder;
        return other != null
            && AllEntities.SequenceEqual(other.AllEntities)
            && _FirstPoint == other._FirstPoint
            && _SecondPoint == other._SecondPoint
            && _soilwall == other._soilwall
            && _removewall == other._removewall
            && _basez == other._basez
            && _topz == other._topz
            && _speed == other._speed
            && _reset == other._reset;
    }



    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState b, RegionBuilder2 e)
    {
        List<Entity> ens = new List<Entity>();

        Dictionary<int, IEnumerable<Entity>> dic = new Dictionary<int, IEnumerable<Entity>>();
        dic[0] = ens;

        Dictionary<int, IEnumerable<Label>> dicText = new Dictionary<int, IEnumerable<Label>>();
        List<Label> alltxt = new List<Label>();
        dicText[0] = alltxt;


        // t.Item1 decides whether to draw, t.Item2 is the colour passed through GetColor, and
        // t.Item3 holds the label text entries.
        var t = b.GetMasterSelectObject().CollectAppearance(b, Arguments[0], PrilaFens.WinMain.MBuilding, Parameter);
        // When nothing should be drawn, both collections are returned empty under key 0.
        if (t.Item1 != true) { return UpdateCollections(dic, dicText); }


        if (!GetEntities().Any())
        {
            // Reset mode draws a single line from the first point to the second, both lifted by
            // _basez, instead of one block per region.
            if (_reset)
            {

                Line l = new Line(new Point3D(_FirstPoint.Point.X, _FirstPoint.Point.Y, _FirstPoint.Point.Z + _basez), new Point3D(_SecondPoint.Point.X, _SecondPoint.Point.Y, _SecondPoint.Point.Z + _basez));
                l.ColorMethod = colorMethodType.byLayer;
                l.LineWeightMethod = colorMethodType.byLayer;
                l.LineWeight = 3;
                l.EntityData = Arguments[0];
                l.ColorMethod = colorMethodType.byLayer;
                l.Color = GetColor(t.Item2);
                ens.Add(l);

            }
            else
            {
                foreach (RegionWrapper p in AllEntities)
                {
                    // A region whose block cannot be built is left out, and the remaining regions
                    // are still added.
                    try
                    {
                        BlockReference blockReference = CreateBlockReferece(Source, p, _FirstPoint.Point, _SecondPoint.Point, _soilwall, _basez, _topz, _speed);
                        blockReference.EntityData = Arguments[0];
                        blockReference.ColorMethod = colorMethodType.byLayer;
                        blockReference.Color = GetColor(t.Item2);
                        ens.Add(blockReference);
                    }
                    catch { }

                }
            }
        }
        else
        {
            // The entities already exist, so their geometry is kept and only their colour is
            // brought in line with the current appearance.
            ens.AddRange(GetEntities());
            var color1 = GetColor(t.Item2);

            //只修改颜色 外观
            foreach (var item in ens)
            {
                if (color1 != item.Color) { item.Color = color1; }
            }
        }




        var drawTextEntity = t.Item3;
        string txt = string.Empty;

        if (drawTextEntity != null && drawTextEntity.Length > 0)
        {

            // The entries are joined with "; ", so ["A", "B"] becomes "A; B".
            foreach (var item in drawTextEntity)
            {
                if (txt != string.Empty) { txt += "; "; }
                txt += item;
            }
        }

        if (drawTextEntity != null && drawTextEntity.Length > 0 && txt != string.Empty)
        {

            // The label is added only when some entity was produced. It sits at the midpoint of
            // the two points on a white fill at alpha 150; for example, (0,0,0) and (4,2,6) give
            // (2,1,3).
            if (dic[0].Any())
            {
                double X = (_FirstPoint.Point.X + _SecondPoint.Point.X) / 2;
                double Y = (_FirstPoint.Point.Y + _SecondPoint.Point.Y) / 2;
                double Z = (_FirstPoint.Point.Z + _SecondPoint.Point.Z) / 2;
                var  t2 = CreateTextLabel(new Point3D(X, Y, Z), txt, System.Drawing.Color.Red, b.GetFontSize());
                t2.FillColor = System.Drawing.Color.FromArgb(alpha: 150, red: 255, green: 255, blue: 255);
                alltxt.Add(t2);

            }
        }
        return UpdateCollections(dic, dicText);
    }

    /// <summary>
    /// Returns c unchanged unless it is Color.Empty. In that case removewall without soilwall gives
    /// grey (180,180,180), removewall with soilwall gives dark green (0,100,0), and otherwise a
    /// cyan tint at alpha 100 is used.
    /// </summary>
    private System.Drawing.Color GetColor(System.Drawing.Color c)
    {
        if (c == System.Drawing.Color.Empty)
        {
            if (_removewall)
            {
                if (!_soilwall)
                {
                    c = System.Drawing.Color.FromArgb(180, 180, 180);
                }
                else { c = System.Drawing.Color.FromArgb(0, 100, 0); }
            }
            else
            {
                c = System.Drawing.Color.FromArgb(100, 179, 255, 255);
            }
        }

        return c;
    }

    /// <summary>
    /// The caller passes _soilwall as reset, _topz as topz and _speed as height. The block is
    /// stretched along Z to the segment length, offset, turned and tilted onto the segment, then
    /// moved to the start point raised by basez.
    /// </summary>
    private BlockReference CreateBlockReferece(AnalysisContext _buildingInfo, RegionWrapper polygon, Point3D startPt, Point3D endPt, bool reset, double basez, double topz, double height)
    {
        // The 0.001 nudge in X keeps the direction vector non-zero when both points coincide, so
        // len and the Acos below stay defined.
        endPt = new Point3D(endPt.X + 0.001, endPt.Y, endPt.Z);

        BlockReference blockReference = new BlockReference(_buildingInfo.GetParameterorPileCapInBlockOrAddIt(polygon, reset));

        devDept.Geometry.Vector3D vector3D = devDept.Geometry.Vector3D.AxisZ;
        devDept.Geometry.Vector3D vector = new devDept.Geometry.Vector3D(startPt, endPt);

        // 计算长度
        double len = endPt.DistanceTo(startPt);
        // 缩放
        blockReference.Scale(new Point3D(0, 0, 0), 1, 1, len);

        // 移动
        if (height != 0)
        {
            // The offset is applied before any rotation, so it turns together with the block.
            blockReference.Translate(0, height, 0);
        }

        // 旋转 顺序不能乱
        if (topz != 0)
        {
            blockReference.Rotate(topz, devDept.Geometry.Vector3D.AxisZ);
        }


        // 起点和终点不在一条竖直线上
        if (endPt.X != startPt.X || endPt.Y != startPt.Y)
        {
            // 计算旋转角度
            double topzs = Math.Atan2((endPt.Y - startPt.Y), (endPt.X - startPt.X));
            // This is the heading in the XY plane. For example, start (0,0,0) and end (3,4,0),
            // nudged to (3.001,4,0), give about 0.927 rad. The tilt that follows is the angle
            // between Z and the segment (π/2 for this flat one), taken about their cross product.
            if (topzs != 0) { blockReference.Rotate(topzs, devDept.Geometry.Vector3D.AxisZ); }
            // 计算垂直角度
            blockReference.Rotate(Math.Acos(devDept.Geometry.Vector3D.Dot(vector3D, vector) / (vector3D.Length * vector.Length)), devDept.Geometry.Vector3D.Cross(vector3D, vector));

        }
        else
        {
            //起点和终点 z 不一致
            if (endPt.Z < startPt.Z)
            {
                blockReference.Translate(0, 0, startPt.Z - endPt.Z);
            }
        }

        // 移动
        blockReference.Translate(startPt.X, startPt.Y, startPt.Z + basez);
        return blockReference;
    }

}
