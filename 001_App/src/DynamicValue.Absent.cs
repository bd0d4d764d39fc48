using System;
using System.Collections.Generic;
using devDept.Geometry;

internal sealed partial class DynamicValue
{
    /// <summary>
    /// What ApplyDesignLoads hands its corner mapping: the member, the analysis's node table and
    /// element list, the floor index, the tolerance and the floor heights. A corner is mapped to
    /// the node at it as FramePlanItem.ApplyDesignLoads maps its stations (GetOrCreateVertex).
    /// </summary>
    private sealed class EvaluationContext
    {
        public DynamicValue Owner;
        public Dictionary<PointKey, Node2> Cache;
        public List<SolverBase> Elements;
        public int Depth;
        public double Tolerance;
        public double[] Weights;

        internal Node2 ComputeValue(Point3D point)
        {
            return Owner.GetOwnerModel().GetOrCreateVertex(Cache, Elements, point, Depth, Tolerance, Weights);
        }
    }
}
