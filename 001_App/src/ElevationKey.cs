using System;
using devDept.Geometry;

/// <summary>
/// The key the drift readers (FrameAnalysis.GetPrimaryResponse, ComputeResponse) order the model's
/// nodes by, to find the node nearest a point: first the height from the point's level, then the
/// plan distance to the point.
/// </summary>
internal sealed class ElevationKey
{
    internal Point3D Origin;

    internal (Node2, double, double) ToElevationKey(Node2 node)
    {
        return (node, Math.Abs(node.Z - Origin.Z), node.PlanDistanceTo(Origin));
    }
}
