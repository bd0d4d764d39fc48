/*
 * Groups nodes so that every node after the first can be tied to the first through weighted links
 * between their DOFs, either one to one or as a rigid planar link.
 */
using devDept.Eyeshot.Entities;
using System;

internal sealed class ElementGroup2
{
    internal Node2[] Elements;
    internal Node2 Anchor;
    internal FrameAnalysis Definition;
    internal string Label;
    internal ElementGroup2(FrameAnalysis analysis, params Node2[] nodes)
    {
        // Each node's Group is pointed back at this group, so a node put into a second group ends
        // up pointing at the later one.
        Elements = nodes;
        Definition = analysis;
        foreach (Node2 node in nodes)
        {
            node.Group = this;
        }
    }
    internal void ApplyTieConstraints(double tolerance)
    {
        // Each non-first node has DOFs 0, 1 and 5 rewritten as weighted sums of the first node's
        // DOFs; within tolerance they copy it one to one, otherwise DOFs 0 and 1 also take DOF 5
        // times a lever arm.
        if (Elements.Length>1)
        {
            Node2 master = Elements[0];
            foreach (Node2 node in Elements)
            {
                if (node!=master)
                {
                    double distance = Math.Sqrt(Math.Pow(node.X - master.X, 2) + Math.Pow(node.Y - master.Y, 2));
                    if (distance<tolerance)
                    {
                        node.Dofs[0].Children = new WeightedNode[] { master.Dofs[0] };
                        node.Dofs[0].Weights = new double[] { 1 };
                        node.Dofs[1].Children = new WeightedNode[] { master.Dofs[1] };
                        node.Dofs[1].Weights = new double[] { 1 };
                        node.Dofs[5].Children = new WeightedNode[] { master.Dofs[5] };
                        node.Dofs[5].Weights = new double[] { 1 };
                    }
                    else
                    {
                        double angle = Math.Atan2(node.Y - master.Y, node.X - master.X);
                        node.Dofs[0].Children = new WeightedNode[] { master.Dofs[0], master.Dofs[5] };
                        // The weights reduce to minus dy and dx: a node at offset (3, 4) has
                        // distance 5, sin 0.8 and cos 0.6, giving weight -4 on DOF 0 and 3 on DOF
                        // 1.
                        node.Dofs[0].Weights = new double[] { 1, -distance * Math.Sin(angle) };
                        node.Dofs[1].Children = new WeightedNode[] { master.Dofs[1], master.Dofs[5] };
                        node.Dofs[1].Weights = new double[] { 1, distance * Math.Cos(angle) };
                        node.Dofs[5].Children = new WeightedNode[] { master.Dofs[5] };
                        node.Dofs[5].Weights = new double[] { 1 };
                    }
                }
            }
        }
    }
}
