/*
 * Defines an entity keyed by one object that stores a region built from a point sequence together
 * with four display options. Each of these is folded into the inherited hash value and compared in
 * Equals. ResolveColor uses the options to choose the fill color.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using Xceed.Wpf.Toolkit;

internal sealed class ColoredEntity : EntityBase2
{
    private bool _isTransparent;

    private bool _fillSelectionColor;

    private bool _useFillForSelectedRegion;

    private double _scale;

    private PointChain _concaveRegion;

    public ColoredEntity(object key, App.Views.AnalysisContext context, System.Collections.Generic.IEnumerable<devDept.Geometry.Point3D> lr, bool a, bool u, double s, bool n, BuildContext2 c)
        : base(1, new object[1] { key }, context, null, c)
    {
        _useFillForSelectedRegion = u;
        _isTransparent = a;
        _scale = s;
        _fillSelectionColor = n;
        _concaveRegion = new PointChain(lr, false);
        // The region and the four options are mixed into the inherited hash with the
        // multiply-by-23 pattern. These are the same fields that Equals compares.
        eoc = (eoc * 23) + _concaveRegion.GetHashCode();
        eoc = (eoc * 23) + u.GetHashCode();
        eoc = (eoc * 23) + a.GetHashCode();
        eoc = (eoc * 23) + s.GetHashCode();
        eoc = (eoc * 23) + n.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
        {
            return false;
        }
        ColoredEntity coloredEntity = obj as ColoredEntity;
        // After base equality, all five stored fields must match for two entities to count as
        // equal.
        if (coloredEntity != null && _concaveRegion == coloredEntity._concaveRegion && _useFillForSelectedRegion == coloredEntity._useFillForSelectedRegion && _isTransparent == coloredEntity._isTransparent && _scale == coloredEntity._scale)
        {
            return _fillSelectionColor == coloredEntity._fillSelectionColor;
        }
        return false;
    }

    private System.Drawing.Color ResolveColor(System.Drawing.Color b)
    {
        // A given color is kept unless it is Empty or the selected-region fill flag is set. For
        // example, with that flag set, even an Empty color with transparency on becomes opaque
        // ARGB(255,255,230,128).
        if (b == System.Drawing.Color.Empty || _useFillForSelectedRegion)
        {
            if (_useFillForSelectedRegion)
            {
                b = System.Drawing.Color.FromArgb(byte.MaxValue, 230, 128);
            }
            else if (_isTransparent)
            {
                // The four-argument FromArgb sets alpha to 120 out of 255, so this fill is partly
                // see-through.
                b = System.Drawing.Color.FromArgb(120, byte.MaxValue, 153, 0);
            }
            else
            {
                b = System.Drawing.Color.FromArgb(120, byte.MaxValue, byte.MaxValue, 200);
            }
        }
        return b;
    }
}
