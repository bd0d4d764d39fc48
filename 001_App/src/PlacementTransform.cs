/*
 * Builds one fixed 2D placement matrix from rotation, scaling, mirroring and offset values, then
 * applies it to body sets, beam specs, reinforcing areas and points. The first constructor also
 * turns and moves oldPC onto newPC; the second works about the origin. Every Xform overload reuses
 * the same matrix set at construction.
 */
using System;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class PlacementTransform
{
    private Transformation xformMat;

    internal PlacementTransform(Point2D oldPC, Point2D oldRefV, Point2D newPC, Point2D newRefV, double thetaDeg, double scale, bool isCounter, bool isProcess, double XD, double YD, double @as)
    {
        var theta = thetaDeg * Math.PI / 180d;
        var ass = @as * Math.PI / 180d;
        // With both reference points given, scale is multiplied by the new-to-old distance ratio;
        // distances 5 and 10 double it.
        if (isProcess & oldRefV != null & newRefV != null )
        {   
            var oldDistance = oldPC.DistanceTo(oldRefV);
            var newDistance = newPC.DistanceTo(newRefV);
            scale = scale * newDistance / oldDistance;
        }

        double newScale = scale;
        // A negative Y factor mirrors the shape across the horizontal line through the scaling
        // centre.
        if (isCounter)
        {
            newScale = -newScale;
        }
        Vector2D oldDirVec;
        if (oldRefV != null)
        {
            oldDirVec = new Vector2D(oldPC, oldRefV);
        }
        else
        {
            // Without a reference point, a point 10 units along +X gives a direction with zero
            // angle.
            oldDirVec = new Vector2D(oldPC, new Point2D(oldPC.X + 10, oldPC.Y));
        }
        Vector2D dirVec;
        if (newRefV != null)
        {
            dirVec = new Vector2D(newPC, newRefV);
        }
        else
        {
            dirVec = new Vector2D(newPC, new Point2D(newPC.X + 10, newPC.Y));
        }
        var oldAngle = Math.Atan2(oldDirVec.Y, oldDirVec.X);
        // Angle from the old direction to the new one; old along +X and new along +Y gives π/2.
        var dirAngle = Math.Atan2(dirVec.Y, dirVec.X) - oldAngle;
        var sca = new Scaling(new Point3D(oldPC.X, oldPC.Y), scale, newScale, 1);
        // Moves oldPC onto newPC, plus the extra XD, YD offset.
        var trans = new Translation(XD + newPC.X - oldPC.X, YD + newPC.Y - oldPC.Y, 0);
        var rot = new Rotation(dirAngle + theta, Vector3D.AxisZ, new Point3D(newPC.X, newPC.Y));
        var rot1 = new Rotation(ass, Vector3D.AxisZ, new Point3D(0, 0));
        // The order of the factors decides which step applies first, so reordering changes the
        // placement.
        xformMat = rot * trans * sca * rot1;
    }
    internal PlacementTransform(double thetaDeg, double scale, bool isCounter, double XD, double YD, double @as)
    {
        var theta = thetaDeg * Math.PI / 180d;
        var ass = @as * Math.PI / 180d;
        double newScale = scale;
        if (isCounter)
        {
            newScale = -newScale;
        }
      
        var sca = new Scaling(new Point3D(0, 0), scale, newScale, 1);
        var trans = new Translation(XD , YD , 0);
        var rot = new Rotation(theta, devDept.Geometry.Vector3D.AxisZ, new Point3D(0, 0));
        var rot1 = new Rotation(ass, devDept.Geometry.Vector3D.AxisZ, new Point3D(0, 0));
        xformMat = rot * trans * sca * rot1;
    }

    internal BodySet Xform(BodySet area)
    {
        return area.Transform(xformMat);
    }
    internal IBeamSpec Xform(IBeamSpec area)
    {
        return area.TransformBy(xformMat);
    }
    internal RectangularReinforcingArea Xform(RectangularReinforcingArea area)
    {
        return area.TransformBy(xformMat);
    }
    internal Point2D Xform(Point2D p)
    {
        // Works on a clone so the caller's point stays unchanged.
        Point2D rpt = p.Clone() as Point2D;
        rpt.TransformBy(xformMat);
        return rpt;
    }
}
