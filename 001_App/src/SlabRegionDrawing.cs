/*
 * Draws a slot-shaped region for a slab in an Eyeshot view, shifted along Z, with an optional
 * label built from the value strings in the appearance that the master select object reports. The
 * constructor hashes every parameter, and Equals compares the matching fields, so equal arguments
 * give equal drawings. ClassifyItems creates the region on the first call and on later calls
 * reuses the entities of layer 0, recolouring them through Cl.
 */
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using App.Views;

internal sealed class SlabRegionDrawing : EntityBase2
{
    private readonly CoordinateTriple _Pt;
    private readonly double _L;
    private readonly double _H;
    private readonly double _Rot;
    private readonly double _Offset;

    private readonly bool _add;
    private readonly bool _directLink;
    private readonly Color _Color;
    private readonly bool _Emphasis;
    public SlabRegionDrawing(object model, AnalysisContext luaEntity,
        bool directLink, bool emphasis, bool add,
        double ptX, double ptY, double ptZ, double l, double h, double rot, Color color, BuildContext2 coords)
        : base(1, new object[] { model }, luaEntity, null, coords)
    {

        _add = add;
        _Color = color;
        _directLink = directLink;
        _Pt = new CoordinateTriple(ptX, ptY, ptZ);
        _L = l;
        _H = h;
        _Rot = rot;
        _Emphasis = emphasis;
        // _Offset holds the same value as _Pt.Z; both are hashed and compared, and _Offset alone
        // sets the height shift in ClassifyItems.
        _Offset = ptZ;

        HashCode = (HashCode * 23) + emphasis.GetHashCode();
        HashCode = (HashCode * 23) + directLink.GetHashCode();
        HashCode = (HashCode * 23) + color.GetHashCode();
        HashCode = (HashCode * 23) + add.GetHashCode();
        HashCode = (HashCode * 23) + _Pt.GetHashCode();
        HashCode = (HashCode * 23) + l.GetHashCode();
        HashCode = (HashCode * 23) + h.GetHashCode();
        HashCode = (HashCode * 23) + rot.GetHashCode();
        HashCode = (HashCode * 23) + ptZ.GetHashCode();
    }
    public override bool Equals(Object obj)
    {
        if (!base.Equals(obj)) return false;
        SlabRegionDrawing o = obj as SlabRegionDrawing;
        return ((object)o != null) && _Pt == o._Pt &&
            _L == o._L &&
            _H == o._H &&
            _Rot == o._Rot &&
            _Offset == o._Offset &&
            _add == o._add &&
            _directLink == o._directLink &&
            _Color == o._Color &&
            _Emphasis == o._Emphasis;
    }

    internal override
    (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<devDept.Eyeshot.Labels.Label>, IEnumerable<devDept.Eyeshot.Labels.Label>) ClassifyItems(
        ViewDisplayState model, RegionBuilder2 luaApp)
    {

        var entites = new List<Entity>();
        var selentities = new Dictionary<int, IEnumerable<Entity>>
        {
            [0] = entites,
        };
        var labels = new List<devDept.Eyeshot.Labels.Label>();
        var sellabels = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>>
        {
            [0] = labels,
        };

        // When Item1 is false the empty collections are returned and nothing is drawn.
        var prop = model.GetMasterSelectObject().CollectAppearance(model, Arguments[0], luaApp, Parameter);
        if (!prop.Item1)
        {
            return UpdateCollections(selentities, sellabels);
        }

        if (!GetEntities().Any())
        {
            // The slot outline is built from _Pt.X, _Pt.Y, _L, _H and _Rot; _Pt.Z is not passed
            // here.
            var mainEnt = devDept.Eyeshot.Entities.Region.CreateSlot(_Pt.X, _Pt.Y, _L, _H, _Rot, true);
            // The region is moved up by 2000 plus _Offset, so ptZ = 300 adds 2300 to its Z.
            mainEnt.Translate(0, 0, 2000 + _Offset);
            mainEnt.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
            mainEnt.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
            // A newly built region takes _Color directly; Cl is applied only when existing
            // entities are reused.
            mainEnt.Color = _Color;
            if (!_Emphasis)
            {
                // Emphasised regions leave EntityData unset, so only a normal region carries
                // Arguments[0].
                mainEnt.EntityData = Arguments[0];
            }
            entites.Add(mainEnt);
        }
        else
        {
            // Whether entities exist is tested with GetEntities, but the entities reused here come
            // from EntitiesByLayer[0].
            entites.AddRange(EntitiesByLayer[0]);
            var color = Cl(prop.Item2);
            foreach (var e in entites)
            {
                if (color != e.Color)
                {
                    e.Color = color;
                }
            }
        }

        string combinedVariables = "";
        var val = prop.Item3;

        if ((val != null) && (val.Length > 0))
        {
            foreach (var value in val)
            {
                // Values are joined with four spaces, so {"a", "b"} becomes "a    b"; a null or
                // empty Item3 makes no label.
                if (combinedVariables != "") combinedVariables += "    ";
                combinedVariables += value;
            }
        }

        if (((val != null) && (val.Length > 0)) && selentities[0].Any())
        {
            // The label is anchored at _Pt itself, not at the shifted height of the region.
            var textPt = new Point3D(_Pt.X, _Pt.Y, _Pt.Z);

            var label = CreateTextLabel(textPt, combinedVariables, Color.Red, model.GetFontSize());
            // Alpha 150 gives the red label text a partly transparent backing.
            label.FillColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
            labels.Add(label);
        }

        return UpdateCollections(selentities, sellabels);
    }

    private Color Cl(Color color)
    {
        // A reported colour is kept unless it is Empty or the region is emphasised, and emphasis
        // overrides even a set colour. Otherwise a linked region gets one fixed colour and an
        // unlinked region another; unlike Ck, _add plays no part.
        if (color == System.Drawing.Color.Empty || _Emphasis)
        {
            if (_Emphasis)
            {
                color = System.Drawing.Color.FromArgb(255, 230, 128);
            }
            else if (_directLink)
            {
                color = System.Drawing.Color.FromArgb(255, 140, 102);
            }
            else
            {
                color = System.Drawing.Color.FromArgb(179, 255, 255);
            }
        }
        return color;
    }
}
