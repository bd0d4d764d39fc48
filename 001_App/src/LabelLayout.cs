/*
 * Draws elevation-view tags for a wall and the plates attached to it. For each position along the
 * wall it draws a leader line, a circle with the wall key, and a stack of circles with each plate
 * key. The constructor records the wall, the positioned plates and the heights, and Equals
 * compares those inputs. ClassifyItems builds the entities once and reuses them after that. Each
 * circle, region and text gets the owning contour as EntityData, which ties what is drawn back to
 * its wall or plate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed class LabelLayout : EntityBase2
{
    int _hashCode = 0;
    ContourPath _wall;
    /// <summary>
    /// Each pair holds a position along the X axis and a plate; plates that share one position are
    /// stacked in the same tag column.
    /// </summary>
    List<(double, ContourPath)> _plates;
    double _elevation;
    double _strechHight;

    public LabelLayout(object baseObject, AnalysisContext layerIndex, ContourPath wall, List<(double, ContourPath)> plates,
        double elevationAddition, double strechHight, BuildContext2 onUnchanged)
        : base(1, new[] { baseObject }, layerIndex, null, onUnchanged)
    {
        _wall=wall;
        _plates = plates;
        _elevation = elevationAddition;
        _strechHight= strechHight;

        // Combines the wall contour, each plate contour in list order, the elevation and the
        // stretch height by multiplying by 23 and adding; plate positions are not part of it.
        _hashCode = _hashCode * 23 + wall.GetContour().GetHashCode();
        foreach((double, ContourPath) spr in plates)
        {
            _hashCode = _hashCode * 23 + spr.Item2.GetContour().GetHashCode();
        }

        _hashCode = _hashCode * 23 + elevationAddition.GetHashCode();
        _hashCode = _hashCode * 23 + strechHight.GetHashCode();

    }

    public override bool Equals(object obj)
    {
        if (!(base.Equals(obj)))
        {
            return false;
        }
        var plane = obj as LabelLayout;

        // Layouts match only when the base comparison passes and the plates agree in count, in
        // position order and in contour order, with the same wall contour, elevation and stretch
        // height.
        if (plane != null && _plates.Count == plane._plates.Count)
        {
            if (_plates.Select(x => x.Item1).SequenceEqual(plane._plates.Select(x => x.Item1)))
            {
                if (_plates.Select(x => x.Item2.GetContour()).SequenceEqual(plane._plates.Select(x => x.Item2.GetContour())) &&
                    _wall.GetContour() == plane._wall.GetContour() && _elevation == plane._elevation)
                {
                    return (_strechHight == plane._strechHight);
                }
            }
        }

        return false;
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<devDept.Eyeshot.Labels.Label>, IEnumerable<devDept.Eyeshot.Labels.Label>) ClassifyItems(ViewDisplayState layerStatus, RegionBuilder2 layerIndex)
    {
        List<Entity> entities = new List<Entity>();
        Dictionary<int, IEnumerable<Entity>> mDictionary = new Dictionary<int, IEnumerable<Entity>>();
        mDictionary[0] = entities;
        List<devDept.Eyeshot.Labels.Label> labels = new List<devDept.Eyeshot.Labels.Label>();
        Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>> mDictionary1 = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>>();
        mDictionary1[0] = labels;


        // Builds the tag geometry only while the base holds no entities; once it has some, those
        // are reused as they are.
        if (!GetEntities().Any())
        {
            // The circle radius which located at the end of the line
            double R = 50;

            // height added to wall 250mm
            double h = 250;
            // The wall plane
            devDept.Geometry.Plane plane = devDept.Geometry.Plane.XZ;

            // One tag column per distinct position. For stretch height 30 and R = 50, the line
            // runs from z 280 down to 230, the wall circle is centred at 330, and plate i is
            // centred at 330 + i*110, so plate circles sit 10 apart.
            foreach (var item in _plates.GroupBy(x => x.Item1))
            {
                // the point at the ground
                double y = item.Key;
                // Distinct drops repeated plates at the same position so each plate gets one
                // circle.
                var plates = item.Select(x => x.Item2).Distinct().ToArray();

                // The line from end of the circle to the ground 
                var line = new LinearPath(new Point3D(y, 0D, _strechHight + h), new Point3D(y, 0D, _strechHight + h - R));

                // assign the line to entity
                entities.Add(line);

                // draw circle
                var circle = new Circle(plane, new Point3D(y, 0D, _strechHight + h + R), R);

                // assign data to circle
                circle.EntityData = _wall.GetContour();

                // set color
                circle.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;

                // assign color form wall
                circle.Color = _wall.GetColor().Value;

                // set line weigth to the circle 
                circle.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;

                // set line with value
                circle.LineWeight = 3;

                entities.Add(circle);

                // draw the region by circle
                var region = devDept.Eyeshot.Entities.Region.CreateCircle(plane, new Point3D(y, _strechHight + h + R, 0D), R);
                region.Translate(0D, 5, 0);
                region.EntityData = _wall.GetContour();
                region.Color = System.Drawing.Color.Transparent;
                region.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;

                entities.Add(region);

                // draw and assgn text 'Wall
                var text = new Text(plane, new Point3D(y, 0D, _strechHight + h + R), _wall.GetKey(), R, devDept.Eyeshot.Entities.Text.alignmentType.MiddleCenter);
                text.EntityData = _wall.GetContour();
                text.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
                text.Color = _wall.GetColor().Value;

                // Add the text to entity
                entities.Add(text);

                // The counter restarts for every position, so the first plate of each column sits
                // just above the wall circle.
                int i = 0;
                // asignation process for each deail, like 1,2,...
                foreach (var plate in plates)
                {
                    i = i + 1;
                    circle = new Circle(plane, new Point3D(y, 0D, _strechHight + h + R + i * (2 * R + 10)), R);
                    circle.EntityData = plate.GetContour();
                    circle.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
                    circle.Color = plate.GetColor().Value;

                    entities.Add(circle);

                    region = devDept.Eyeshot.Entities.Region.CreateCircle(plane, new Point3D(y, _strechHight + h + R + i * (2 * R + 10), 0D), R);
                    region.Translate(0D, 5, 0);
                    region.EntityData = plate.GetContour();

                    region.Color = System.Drawing.Color.Transparent;
                    region.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;

                    entities.Add(region);

                    text = new Text(plane, new Point3D(y, 0D, _strechHight + h + R + i * (2 * R + 10)), plate.GetKey(), R, devDept.Eyeshot.Entities.Text.alignmentType.MiddleCenter);
                    text.EntityData = plate.GetContour();
                    text.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
                    text.Color = plate.GetColor().Value;

                    entities.Add(text);
                }
            }
        }
        else
        {
            entities.AddRange(GetEntities());
        }

        // Only the entity list under key 0 is filled; the label list stays empty, and both are
        // passed to UpdateCollections to form the result.
        return UpdateCollections(mDictionary, mDictionary1);
    }
}
