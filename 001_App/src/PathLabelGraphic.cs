/*
 * Draws an annotation in the 3D view: a dash-dot outline of a contour plus two groups of 2D
 * segments lifted to one height. Each segment of one group ends in a circle that carries the area
 * text. The constructor stores the inputs and folds them into HashCode, which, together with
 * Equals, lets equal graphics be recognised. ClassifyItems builds the entities on first use and
 * later reuses those held on layer 0. The annotation flag gives thick lines and a single circle
 * without text. The no-translation flag sets height 0, shrinks sizes by a factor of 100 and takes
 * colors from the layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using Color = System.Drawing.Color;

internal sealed class PathLabelGraphic : EntityBase2
{
    private PointChain _h;
    private SegmentSet _fwdGg;
    private SegmentSet _fwdKg;
    private double _zHght;
    private string _area;
    private Color _color;
    private bool _asAnnot;
    private bool _noTranslation;
    private double _lwScale;
    public PathLabelGraphic(object context, AnalysisContext vis, 
    Point3D[] contour,
     IEnumerable<Segment2D> lf,
     IEnumerable<Segment2D> lb,
     double zHght,
     string area,
     Color hExt,
     bool asAnnot,
    bool noTranslation = false,
    double lwScale=0,
     BuildContext2 indexer = null) :base(1, new object[] { context }, vis, null, indexer) 
    {
        // With noTranslation the height is set to 0 before it is stored and hashed, so the
        // segments, circles and text lie at height 0.
        if(noTranslation == true)
        {
            zHght = 0.000;
        }
        _h = new PointChain(contour, false);
        // lb feeds _fwdGg, whose segments are drawn as plain lines. lf feeds _fwdKg, whose
        // segments each get a circle label at their end point.
        _fwdGg= new SegmentSet(lb);
        _fwdKg = new SegmentSet(lf);
        _zHght = zHght;
        _asAnnot = asAnnot;
        _area = area;
        _color = hExt;
        _noTranslation = noTranslation;
        _lwScale = lwScale;
        // Each value is folded in as hash = hash*23 + valueHash, starting from the value the base
        // constructor left in HashCode.
        HashCode = (HashCode * 23) + zHght.GetHashCode();
        HashCode = (HashCode * 23) + asAnnot.GetHashCode();
        HashCode = (HashCode * 23) + area.GetHashCode();
        HashCode = (HashCode * 23) + hExt.GetHashCode();
        HashCode = (HashCode * 23) + _h.GetHashCode();
        HashCode = (HashCode * 23) + _fwdKg.GetHashCode();
        HashCode = (HashCode * 23) + _fwdGg.GetHashCode();
        HashCode = (HashCode * 23) + lwScale.GetHashCode();

    }
    public override bool Equals(object obj)
    {
        // The base comparison runs first, so graphics whose base state differs are never equal,
        // whatever these fields hold.
        if (!base.Equals(obj))
        {
            return false;
        }

        PathLabelGraphic Other = obj as PathLabelGraphic;
        return Other != null && _lwScale == Other._lwScale &&  _h == Other._h && _fwdGg == Other._fwdGg && _fwdKg == Other._fwdKg && _zHght== Other._zHght && _asAnnot == Other._asAnnot && _area == Other._area && _color == Other._color;
    }
     
    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState visualizedDocument, RegionBuilder2 regionBuilder)
    {
        List<Entity> entities = new List<Entity>();
        var legends = new List<Label>();
        var eentities = new Dictionary<int, IEnumerable<Entity>>();
        eentities[0] = entities;
        var elabels = new Dictionary<int, IEnumerable<Label>>();
        elabels[0] = legends;
        // Without a master selection object nothing is drawn, and the empty lists are still
        // returned through UpdateCollections under key 0.
        if (visualizedDocument.GetMasterSelectObject() == null)
        {
            return UpdateCollections(eentities, elabels);
        }

        var regenable=visualizedDocument.GetMasterSelectObject().CollectAppearance(visualizedDocument, Arguments[0], regionBuilder, Parameter);
        // When the first item of CollectAppearance's result is false, empty collections are
        // returned in the same way.
        if (regenable.Item1 == false)
        {
            return UpdateCollections(eentities, elabels);
        }

        // Entities are built only when none exist yet; otherwise the else branch reuses the ones
        // already on layer 0.
        if (GetEntities().Any() == false)
        {
            // This is the thick line weight used for the outline and segments when _asAnnot is
            // set.
            float lineWeight = 3f;
            LinearPath outline = new LinearPath((ICollection<Point3D>)_h.Points);
            outline.Color = _color;
            outline.ColorMethod = colorMethodType.byEntity;
            outline.Selectable = false;
            if (_asAnnot == true)
            {
                outline.LineWeightMethod = colorMethodType.byEntity;
                outline.LineWeight = lineWeight;
            }
            outline.LineTypeMethod = colorMethodType.byEntity;
            outline.LineTypeName = AnalysisDrawing.DashDotLineType;
            // The dash pattern scale follows the same 100:1 ratio as the label radius below: 0.5
            // against 0.005.
            if (_noTranslation == true)
            {
                outline.LineTypeScale = 0.005f;
            }
            else
            {
                outline.LineTypeScale = 0.5f;
            }
            if (_noTranslation == true)
            {
                outline.ColorMethod = colorMethodType.byLayer;
            }
            entities.Add(outline);
            // procC is both the label circle's radius and the distance from a segment's end to the
            // circle centre, so the circle touches the segment end.
            double procC = _noTranslation ? 0.35: 35;
            if (_fwdKg != null)
            {
                foreach (Segment2D s in _fwdKg.Segments)
                {
                    var dx = s.P1.X - s.P0.X;
                    // theta is the segment's direction, and the centre lies procC further along
                    // it. For example, segment (0,0)-(100,0) with procC 35 gives theta 0 and
                    // centre (135,0), so the circle's near edge is at x = 100, the segment's end.
                    var theta = Math.Atan2(s.P1.Y - s.P0.Y, dx);
                    var x2 = s.P1.X;
                    var y2 = s.P1.Y;

                    var x1 = s.P0.X;
                    var y1 = s.P0.Y;
                    var xDim = s.P1.X + (procC * Math.Cos(theta));
                    var yDim = s.P1.Y + (procC * Math.Sin(theta));
                    var line1 = new Line(x1, y1, _zHght, x2, y2, _zHght);
                    // EntityData on each piece ties it to the graphic's first argument.
                    line1.EntityData = Arguments[0];
                    line1.ColorMethod = colorMethodType.byEntity;
                    line1.Color = _color;
                    // In no-translation style the color comes from the layer, overriding the
                    // byEntity setting made two lines above.
                    if (_noTranslation == true)
                    {
                        line1.ColorMethod = colorMethodType.byLayer;
                    }
                    if (_asAnnot == true)
                    {
                        line1.LineWeightMethod = colorMethodType.byEntity;
                        line1.LineWeight = lineWeight;
                    }
                    entities.Add(line1);
                    // The transparent filled disc appears only in the plain style. It sits 0.01
                    // below the lines, so the circles and text draw over it.
                    if (_asAnnot == false && _noTranslation ==false)
                    {
                        Region fillCir = Region.CreateCircle(Plane.XY, xDim, yDim, procC);
                        fillCir.Translate(0, 0, _zHght - 0.01);
                        fillCir.EntityData = this.Arguments[0];
                        fillCir.Color = Color.Transparent;
                        fillCir.ColorMethod = colorMethodType.byEntity;
                        entities.Add(fillCir);
                    }
                    // Annotation style draws one thick circle. Otherwise two concentric circles of
                    // radius procC and 0.85·procC form a double ring.
                    if (_asAnnot == true)
                    {
                        Circle lineCir = new Circle(xDim, yDim, _zHght, procC);
                        lineCir.EntityData = this.Arguments[0];
                        lineCir.Color = _color;
                        lineCir.ColorMethod = colorMethodType.byEntity;
                        lineCir.LineWeightMethod = colorMethodType.byEntity;
                        lineCir.LineWeight = 3;
                        entities.Add(lineCir);
                    }
                    else
                    {
                        Circle lineCir = new Circle(xDim, yDim, _zHght, procC);
                        lineCir.EntityData = this.Arguments[0];
                        lineCir.Color = _color;
                        lineCir.ColorMethod = colorMethodType.byEntity;
                        if(_noTranslation == true)
                        {
                            lineCir.ColorMethod = colorMethodType.byLayer;
                        }
                        
                        entities.Add(lineCir);
                        Circle lineCir2 = new Circle(xDim, yDim, _zHght, procC * 0.85);
                        lineCir2.EntityData = this.Arguments[0];
                        lineCir2.Color = _color;
                        lineCir2.ColorMethod = colorMethodType.byEntity;
                        if (_noTranslation == true)
                        {
                            lineCir2.ColorMethod = colorMethodType.byLayer;
                        }
                        entities.Add(lineCir2);
                    }
                    if (_asAnnot == false)
                    {
                         // The text is 0.8·procC high and centred on the circle; it is left out in
                         // annotation style.
                         var cTxt = (new Text(xDim, yDim, _zHght, _area, procC * 0.8, Text.alignmentType.MiddleCenter));
                        cTxt.EntityData = this.Arguments[0];
                        cTxt.Color = _color;
                        cTxt.ColorMethod = colorMethodType.byEntity;
                        if (_noTranslation == true)
                        {
                            cTxt.ColorMethod = colorMethodType.byLayer;
                        }                             
                        entities.Add(cTxt);
                    }
                }
            }
      
            if (_fwdGg != null)
            {
                // These segments follow the same color, layer and weight rules as the ones above,
                // but get no circle or text.
                foreach (Segment2D s in _fwdGg.Segments)
                {
                    var x2 = s.P1.X;
                    var y2 = s.P1.Y;

                    var x1 = s.P0.X;
                    var y1 = s.P0.Y;
                    var line1 = new Line(x1, y1, _zHght, x2, y2, _zHght);
                    line1.EntityData = Arguments[0];
                    line1.ColorMethod = colorMethodType.byEntity;
                    line1.Color = _color;
                    if (_noTranslation == true)
                    {
                        line1.ColorMethod = colorMethodType.byLayer;
                    }
                    if (_asAnnot == true)
                    {
                        line1.LineWeightMethod = colorMethodType.byEntity;
                        line1.LineWeight = lineWeight;
                    }
                    entities.Add(line1);
                }
            }
        }
        else
        {
            // The entities built on an earlier call are returned as they are.
            entities.AddRange(EntitiesByLayer[0]);
        }
        return UpdateCollections(eentities, elabels);
       
    }
}
