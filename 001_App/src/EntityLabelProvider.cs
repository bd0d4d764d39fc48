/*
 * Builds the highlight entities and a text label for one selected object, colouring them by a set
 * of drawing options. The constructor stores the options and folds each one into the inherited
 * HashCode. Equals compares the same fields after the base check, so two providers built with
 * identical options and points match. ClassifyItems asks the master select object for its
 * appearance. On success it recolours the layer-0 entities through GetColorLv3, places a label at
 * the mean of their vertices, and hands both lists to UpdateCollections under key 0.
 */
using App.Views;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

#region EntityLabelProvider
internal sealed class EntityLabelProvider : EntityBase2
{
    private bool _isRectagular = false;
    private bool _isVertical = false;
    private bool _isBreaking = false;
    private double _offsetDistance = 0;
    private PointChain _point2DInputData;
    private bool _capMode = false;
    private bool _doWall = false;
    private bool _doBraceFrame = false;
    private double _width = 0;
    private double _height = 0;

    public EntityLabelProvider(object selectObj, AnalysisContext fi, IEnumerable<devDept.Geometry.Point3D> pointList, bool isRectagular, bool isVertical, double offsetDistance, bool isBreaking, bool capMode, bool doWall, bool doBraceFrame, double width, double height) : base(1, new object[] { selectObj }, fi, null, null)
    {
        _isBreaking = isBreaking;
        _offsetDistance = offsetDistance;
        _isVertical = isVertical;
        _isRectagular = isRectagular;
        _point2DInputData = new PointChain(pointList, false);
        _capMode = capMode;
        _doWall = doWall;
        _doBraceFrame = doBraceFrame;
        _width = width;
        _height = height;

        // Each step multiplies the running value by 23 before adding the next field, so the same
        // values in a different order give a different hash. Every field folded in here is also
        // compared in Equals, which keeps equal providers hashing alike, so a new option must be
        // added in both places.
        this.HashCode =
            this.HashCode * 23 + _point2DInputData.GetHashCode();
        this.HashCode =
            this.HashCode * 23 + isVertical.GetHashCode();
        this.HashCode =
            this.HashCode * 23 + isRectagular.GetHashCode();
        this.HashCode =
            this.HashCode * 23 + offsetDistance.GetHashCode();
        this.HashCode =
            this.HashCode * 23 + isBreaking.GetHashCode();
        this.HashCode =
            this.HashCode * 23 + capMode.GetHashCode();
        this.HashCode =
            this.HashCode * 23 + doWall.GetHashCode();
        this.HashCode =
            this.HashCode * 23 + doBraceFrame.GetHashCode();
        this.HashCode =
            this.HashCode * 23 + width.GetHashCode();
        this.HashCode =
            this.HashCode * 23 + height.GetHashCode();
    }

    #region Object
    public override bool Equals(object other)
    {
        // Base equality is checked first, so fields handled by the base are not compared again
        // below.
        if (!base.Equals(other))
        {
            return false;
        }

        // An object of another type yields null from the cast, which makes the result false.
        var td = other as EntityLabelProvider;
        return td != null
          && this._point2DInputData == td._point2DInputData
          && this._isRectagular == td._isRectagular
          && this._isVertical == td._isVertical
          && this._isBreaking == td._isBreaking
          && this._capMode == td._capMode
          && this._doWall == td._doWall
          && this._doBraceFrame == td._doBraceFrame
          && this._width == td._width
          && this._height == td._height
          && this._offsetDistance == td._offsetDistance;
    }
    #endregion

    #region PageStepCore
    internal override (IEnumerable<devDept.Eyeshot.Entities.Entity>,
      IEnumerable<devDept.Eyeshot.Entities.Entity>,
      IEnumerable<devDept.Eyeshot.Labels.Label>,
      IEnumerable<devDept.Eyeshot.Labels.Label>)
      ClassifyItems(ViewDisplayState spaceCondition, RegionBuilder2 data)
    {
        var highLightList = new List<devDept.Eyeshot.Entities.Entity>();
        var highLabelList = new List<devDept.Eyeshot.Labels.Label>();
        // The dictionaries hold the same list objects that are filled below, so anything added to
        // highLightList and highLabelList shows through highLights[0] and highLabels[0].
        var highLights = new Dictionary<int, IEnumerable<devDept.Eyeshot.Entities.Entity>> {
    [0] = highLightList };
        var highLabels = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>> {
    [0] = highLabelList };

        // Item1 reports whether an appearance was found, Item2 carries the base colour passed to
        // GetColorLv3, and Item3 holds the text lines for the label.
        var result = spaceCondition.GetMasterSelectObject().CollectAppearance
          (spaceCondition, Arguments[0], data, Parameter);
        if (!result.Item1)
        {
            // On failure the collections go out with empty lists under key 0.
            return UpdateCollections(highLights, highLabels);
        }

        if (GetEntities().Any())
        {
            highLightList.AddRange(EntitiesByLayer[0]);
            // The colour is chosen once and applied to every copied entity, and it is assigned
            // only where it differs from the entity's current colour.
            var entityColor = GetColorLv3(result.Item2);

            foreach (var entity in highLightList)
            {
                if (entityColor != entity.Color)
                {
                    entity.Color = entityColor;
                }
            }
        }

        // A separator goes before each line only once the text is non-empty, so a leading empty
        // entry adds none: lines "", "B" give "B", while "A", "B" give A, then the separator, then
        // B.
        var labelContent = string.Empty;
        if ((result.Item3 != null) && (result.Item3.Length > 0))
            foreach (var str in result.Item3)
            {
                if (labelContent != string.Empty) labelContent += StringDecoder.GetString(994830606);
                labelContent += str;
            }

        // The label needs both text and at least one highlighted vertex, because Average throws on
        // an empty sequence.
        if ((result.Item3 != null)
            && (result.Item3.Length > 0) &&
            (highLights[0].Any(p => p.Vertices != null && p.Vertices.Any())))
        {
            // Centre is the mean over all vertices, not over entities: one entity with 4 vertices
            // at X=0 and one with 2 at X=6 give refX=2. Entities with null Vertices add nothing,
            // and the condition above ensures at least one vertex exists.
            var refX = highLights[0].SelectMany(p =>
            {
                if (p.Vertices == null)
                {
                    return new double[0];
                }
                return p.Vertices.Select(v => v.X).ToArray();
            }).Average();
            var refY = highLights[0].SelectMany(p =>
            {
                if (p.Vertices == null)
                {
                    return new double[0];
                }
                return p.Vertices.Select(v => v.Y).ToArray();
            }).Average();
            var refZ = highLights[0].SelectMany(p =>
            {
                if (p.Vertices == null)
                {
                    return new double[0];
                }
                return p.Vertices.Select(v => v.Z).ToArray();
            }).Average();

            var newLabel = CreateTextLabel
              (new devDept.Geometry.Point3D(refX, refY, refZ), labelContent, Color.Red,
                  spaceCondition.GetFontSize());
            // Alpha 150 of 255 gives a partly transparent white backing behind the red text.
            newLabel.FillColor = Color.FromArgb(150, 255, 255, 255);
            highLabelList.Add(newLabel);
        }

        return UpdateCollections(highLights, highLabels);
    }

    /// <summary>
    /// A vertical layout always replaces the incoming colour. Otherwise a non-empty colour is kept,
    /// and only Color.Empty falls back to a fixed colour chosen by the rectangular, brace-frame,
    /// cap and wall flags in that order of precedence. For example, Empty with rectangular and
    /// brace frame set and both cap and wall on gives (0, 100, 0), because cap is checked first.
    /// </summary>
    private Color GetColorLv3(Color selectObjColor)
    {
        if ((selectObjColor == Color.Empty) || (_isVertical))
        {
            if (_isVertical)
            {
                selectObjColor = System.Drawing.Color.FromArgb(255, 230, 128);
            }
            else if (_isRectagular)
            {
                if (_doBraceFrame)
                {
                    if (_capMode)
                    {
                        selectObjColor = System.Drawing.Color.FromArgb(0, 100, 0);
                    }
                    else if (_doWall)
                    {
                        selectObjColor = System.Drawing.Color.FromArgb(20, 20, 20);
                    }
                    else
                    {
                        selectObjColor = System.Drawing.Color.FromArgb(200, 0, 0);
                    }
                }
                else
                {
                    selectObjColor = System.Drawing.Color.FromArgb(153, 51, 0);
                }
            }
            else
            {
                selectObjColor = System.Drawing.Color.FromArgb(179, 255, 255);
            }
        }
        return selectObjColor;
    }
    #endregion
}
#endregion
