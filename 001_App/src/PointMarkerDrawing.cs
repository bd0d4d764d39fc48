/*
 * Draws one point marker in an Eyeshot view: a point entity plus a scaled block reference at (X,
 * Y, Z), coloured from the appearance that the master select object reports, with an optional text
 * label built from value strings. The constructor folds every drawing parameter into HashCode, and
 * Equals compares the same fields, so markers built from equal arguments compare equal.
 * ClassifyItems builds the entities on the first call and on later calls reuses those returned by
 * GetEntities, only recolouring them. Ck settles the final colour from the reported one and the
 * emphasis and link flags.
 */
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using App.Views;

internal sealed class PointMarkerDrawing : EntityBase2
{
    private readonly bool _directLink;
    private readonly bool _emphasis;
    private readonly double _X, _Y, _Z;
    private readonly double _size;

    private readonly BracingKind cM;
    private readonly BracingKind cR;

    /// <summary>
    /// Picks the cross block over the axis-line block in ClassifyItems and, for linked markers,
    /// chooses the fallback colour in Ck.
    /// </summary>
    private readonly bool _massVisible;
    public PointMarkerDrawing(object model, AnalysisContext luaEntity,
     double X, double Y, double Z,
     double size,
     bool visible,
     BracingKind CM, BracingKind CR,
     bool directLink, bool emphasis)
     : base(1, new object[] { model }, luaEntity, null, null)
    {
        _emphasis = emphasis;
        _directLink = directLink;
        _X = X; _Y = Y; _Z = Z;
        _size = size;
        _massVisible = visible;

        cM = CM;
        cR = CR;

        // Each parameter is mixed into the base HashCode with the multiply-by-23 pattern; Equals
        // checks the same nine values, so equal markers also share a hash code.
        HashCode = (HashCode * 23) + emphasis.GetHashCode();
        HashCode = (HashCode * 23) + directLink.GetHashCode();
        HashCode = (HashCode * 23) + visible.GetHashCode();
        HashCode = (HashCode * 23) + size.GetHashCode();
        HashCode = (HashCode * 23) + X.GetHashCode();
        HashCode = (HashCode * 23) + Y.GetHashCode();
        HashCode = (HashCode * 23) + Z.GetHashCode();
        HashCode = (HashCode * 23) + CM.GetHashCode();
        HashCode = (HashCode * 23) + CR.GetHashCode();
    }
    public override bool Equals(object obj)
    {
        // The base comparison runs first; for any other type the as-cast yields null, which the
        // null check turns into false.
        if (!base.Equals(obj)) return false;
        PointMarkerDrawing o = obj as PointMarkerDrawing;
       
        return ((object)o != null) && _emphasis == o._emphasis &&
        _directLink == o._directLink &&
            _massVisible == o._massVisible &&
            _size == o._size &&
        _X == o._X &&
            _Y == o._Y &&
            _Z == o._Z &&
            cM == o.cM &&
            cR == o.cR;
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<devDept.Eyeshot.Labels.Label>, IEnumerable<devDept.Eyeshot.Labels.Label>) ClassifyItems(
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

        // When Item1 is false the empty collections are returned and nothing is drawn; Item2 feeds
        // Ck and Item3 supplies the label strings.
        var prop = model.GetMasterSelectObject().CollectAppearance(model, Arguments[0], luaApp, Parameter);
        if (!prop.Item1)
        {
            return UpdateCollections(selentities, sellabels);
        }

        // With no entities yet, the point and its block marker are built from scratch; otherwise
        // the existing ones are only recoloured.
        if (!GetEntities().Any())
        {
            // Point
            var loadPoint = new devDept.Eyeshot.Entities.Point(_X, _Y, _Z);
            // Emphasised markers leave EntityData unset, so only a normal marker carries
            // Arguments[0].
            if (!_emphasis)
            {
                loadPoint.EntityData = Arguments[0];
            }
            entites.Add(loadPoint);

            if (_massVisible)
            {
                var referencePoint = new BlockReference(AnalysisDrawing.SmallCrossBlock);
                // The block is scaled about the origin while its insertion point is still unset,
                // and is then placed at (X, Y, Z).
                referencePoint.Scale(new Point3D(0, 0, 0), _size);
                referencePoint.InsertionPoint = new Point3D(_X, _Y, _Z);
                referencePoint.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                referencePoint.Color = Ck(prop.Item2);
                entites.Add(referencePoint);
            }
            else
            {
                var referencePoint = new BlockReference(AnalysisDrawing.AxisLineBlock);
                referencePoint.Scale(new Point3D(0, 0, 0), _size);
                referencePoint.InsertionPoint = new Point3D(_X, _Y, _Z);
                referencePoint.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                referencePoint.Color = Ck(prop.Item2);
                entites.Add(referencePoint);
            }
        }
        else
        {
            entites.AddRange(GetEntities());
            var color = Ck(prop.Item2);
            foreach (var e in entites)
            {
                // Only entities whose colour differs are reassigned.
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
                // empty Item3 leaves the text empty and no label is made.
                if (combinedVariables != "") combinedVariables += "    ";
                combinedVariables += value;
            }
        }

        if ((val != null) && (val.Length > 0) && selentities[0].Any())
        {
            // The label sits at the mean of all vertex coordinates of the drawn entities, and
            // entities with null Vertices add nothing; vertices at (2,4,0) and (4,4,0) give
            // (3,4,0).
            var centerX = selentities[0].SelectMany(en => en.Vertices == null ? new double[0] : en.Vertices.Select(v => v.X)).Average();
            var centerY = selentities[0].SelectMany(en => en.Vertices == null ? new double[0] : en.Vertices.Select(v => v.Y)).Average();
            var centerZ = selentities[0].SelectMany(en => en.Vertices == null ? new double[0] : en.Vertices.Select(v => v.Z)).Average();
            var textPt = new Point3D(centerX, centerY, centerZ);
            var label = CreateTextLabel(textPt, combinedVariables, Color.Red, model.GetFontSize());
            // Alpha 150 gives the red label text a partly transparent backing.
            label.FillColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
            labels.Add(label);
        }

        return UpdateCollections(selentities, sellabels);
    }

    private Color Ck(Color color)
    {
        // A reported colour is kept unless it is Empty or the marker is emphasised, and emphasis
        // overrides even a set colour. Otherwise a linked marker gets Black when _massVisible and
        // a fixed ARGB colour when not, and an unlinked marker gets a third fixed colour.
        if (color == System.Drawing.Color.Empty || _emphasis)
        {
            if (_emphasis)
            {
                color = System.Drawing.Color.FromArgb(255, 230, 128);
            }
            else if (_directLink)
            {
                if (_massVisible)
                {
                    color = System.Drawing.Color.Black;
                }
                else
                {
                    color = System.Drawing.Color.FromArgb(255, 0, 130, 255);
                }
            }
            else
            {
                color = System.Drawing.Color.FromArgb(179, 255, 255);
            }
        }
        return color;
    }
}
