/*
 * Draws one rectangular mat as a display item and keeps its placement values so that equal items
 * can be matched. The constructor stores these values and folds them into a hash, and Equals
 * compares the same values after the base comparison. ClassifyItems builds the mesh the first time
 * it runs and later only recolors the existing entities. It also adds a label at the mesh's vertex
 * centroid when the appearance supplies names. GetFillColor supplies a default color whenever the
 * appearance returns none.
 */
using MathNet.Symbolics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;

internal sealed class MaterialPreviewItem : EntityBase2
{
    private int hash;

    private bool fill;

    /// <summary>
    /// Placement and size values read by ClassifyItems when it builds the mesh, and compared field
    /// by field in Equals.
    /// </summary>
    private double positionX, positionY, thickness, sizeX, sizeY, offsetX, offsetY, angle, elevation;

    public MaterialPreviewItem(object _Lis, App.Views.AnalysisContext _Par, bool _Fill,
        (double, double) W, double _Thic, double ResX, double ResY, double Anghe, double ElevBottom, double ElevTop, double _Strength, BuildContext2 _Hos) :
        base(1, new object[] { _Lis }, _Par, null, _Hos)
    {
        fill = _Fill;
        positionX = W.Item1;
        positionY = W.Item2;

        thickness = _Thic;
        sizeX = ResX;
        sizeY = ResY;

        // Parameters are stored by position, not by name: the eighth argument becomes offsetX, the
        // ninth offsetY, the tenth angle and the eleventh elevation.
        offsetX = Anghe;
        offsetY = ElevBottom;
        angle = ElevTop;

        elevation = _Strength;

        // hash starts at 0 and each value is folded in as hash * 23 + value hash, so the same
        // inputs in the same order give the same result.
        hash = hash * 23 + _Fill.GetHashCode();
        hash = hash * 23 + positionX.GetHashCode();
        hash = hash * 23 + positionY.GetHashCode();

        hash = hash * 23 + _Thic.GetHashCode();
        hash = hash * 23 + ResX.GetHashCode();
        hash = hash * 23 + ResY.GetHashCode();

        hash = hash * 23 + Anghe.GetHashCode();
        hash = hash * 23 + ElevBottom.GetHashCode();
        hash = hash * 23 + ElevTop.GetHashCode();

        hash = hash * 23 + _Strength.GetHashCode();
    }

    public override bool Equals(object b)
    {
        if (!(base.Equals(b)))
        {
            return false;
        }

        MaterialPreviewItem _t = b as MaterialPreviewItem;

        return _t != null && fill == _t.fill
         && positionX == _t.positionX && positionY == _t.positionY && thickness == _t.thickness && sizeX == _t.sizeX && sizeY == _t.sizeY
        && offsetX == _t.offsetX && offsetY == _t.offsetY && angle == _t.angle
         && elevation == _t.elevation;
    }

    internal override ValueTuple<IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>> ClassifyItems(ViewDisplayState _Eq, RegionBuilder2 _Dix)
    {
        // Item2 of the result supplies the color and Item3 supplies the label entries.
        var Fig = _Eq.GetMasterSelectObject().CollectAppearance(_Eq, Arguments[0], PrilaFens.WinMain.MBuilding, Parameter);

        List<Entity> WHTemp = new List<Entity>();
        List<Label> LOTemp = new List<Label>();

        Dictionary<int, IEnumerable<Entity>> LISTEn = new Dictionary<int, IEnumerable<Entity>>();

        LISTEn[0] = WHTemp;

        Dictionary<int, IEnumerable<Label>> LISTLa = new Dictionary<int, IEnumerable<Label>>();
        LISTLa[0] = LOTemp;

        // The mesh is created only when the item holds no entities yet; later calls reuse those
        // entities and only update their color.
        if (!(GetEntities().Any()))
        {
            // Order matters: the offset is applied before rotating about the origin, and the
            // position is applied last, so the offset turns with the angle. For example, with
            // angle 90 and offset (100, 0), the rectangle's center ends up at position plus (0,
            // 100).
            Mesh Ent = Region.CreateRectangle(sizeX, sizeY, true).ExtrudeAsMesh(new Vector3D(0, 0, 2), 0.001, Mesh.natureType.Smooth);
            Ent.Translate(offsetX, offsetY, thickness + elevation);
            Ent.Rotate(angle * Math.PI / 180, Vector3D.AxisZ);
            Ent.Translate(positionX, positionY, 0);
            // Tags the mesh with the first argument of the item.
            Ent.EntityData = Arguments[0];

            Ent.EdgeStyle = Mesh.edgeStyleType.Free;
            Ent.ColorMethod = colorMethodType.byEntity;
            Ent.Color = GetFillColor(Fig.Item2);

            WHTemp.Add(Ent);
        }
        else
        {
            WHTemp.AddRange(GetEntities());

            var C = GetFillColor(Fig.Item2);

            foreach (var ie in WHTemp)
            {
                // Assigns the color only where it differs from the current one.
                if (C != ie.Color)
                {
                    ie.Color = C;
                }
            }
        }

        // Joins the Item3 entries with a separator string. The separator is added only after a
        // non-empty result, so none appears before the first entry.
        string Name = string.Empty;

        if (Fig.Item3 != null && Fig.Item3.Length != 0)
        {
            foreach (var io in Fig.Item3)
            {
                if (Name != string.Empty)
                {
                    Name += StringDecoder.GetString(994830606);
                }

                Name += io;
            }
        }

        // ラベルを付ける
        if (Fig.Item3 != null && Fig.Item3.Length != 0 && LISTEn[0].Any())
        {


            // Textをゲット
            double X = LISTEn[0].SelectMany(a => a.Vertices == null ? new double[0] : a.Vertices.Select(j => j.X)).Average();

            double Y = LISTEn[0].SelectMany(a => a.Vertices == null ? new double[0] : a.Vertices.Select(i => i.Y)).Average();
            double Z = LISTEn[0].SelectMany(a => a.Vertices == null ? new double[0] : a.Vertices.Select(s => s.Z)).Average();

            var Het = EntityBase2.CreateTextLabel(new Point3D(X, Y, Z), Name, System.Drawing.Color.Red, _Eq.GetFontSize());
            Het.FillColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
            LOTemp.Add(Het);
        }

        // The entities and the label both go under key 0 in their dictionaries.
        return UpdateCollections(LISTEn, LISTLa);
    }

    /// <summary>
    /// 色付けが無ければ、初めの色を付ける。
    /// </summary>
    private System.Drawing.Color GetFillColor(System.Drawing.Color _Eq)
    {

        // An Empty color from the appearance is replaced with opaque gray (180,180,180) when fill
        // is set; otherwise it becomes a translucent color with alpha 100.
        if (_Eq == System.Drawing.Color.Empty)
        {
            if (fill)
            {
                _Eq = System.Drawing.Color.FromArgb(180, 180, 180);
            }
            else
            {
                _Eq = System.Drawing.Color.FromArgb(100, 179, 255, 255);
            }
        }

        return _Eq;
    }
}
