using System;

using devDept.Geometry;

namespace PrilaFens
{
    public partial class WinMain
    {
        /// <summary>
        /// One joint of the joint-shear check: the two plan directions it is checked in (AngleA,
        /// the lower column's angle, and AngleB at right angles to it). ProjectSegmentA/B turn a
        /// measured beam into the record CalcJointShear reads: whether the beam starts at the joint
        /// (then its start areas apply), the frame, its axis, section data, the checked direction
        /// and the beam's plan angle from that direction (in -π..π, pointing away from the joint),
        /// and its end steel areas.
        /// </summary>
        private sealed class JointWorkItem
        {
            public JointShearContext Owner;

            public double AngleA;

            public double AngleB;

            internal (bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)) ProjectSegmentA((((FramePlanItem, NodeMerger), bool, (double, double, double)), (SectionProperty, double, double, (double, double, double)), (double, double, double, double)) beam)
            {
                return Project(beam, AngleA);
            }

            internal (bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)) ProjectSegmentB((((FramePlanItem, NodeMerger), bool, (double, double, double)), (SectionProperty, double, double, (double, double, double)), (double, double, double, double)) beam)
            {
                return Project(beam, AngleB);
            }

            private static (bool, FramePlanItem, Segment3D, (SectionProperty, double, double, (double, double, double)), double, double, (double, double, double, double)) Project((((FramePlanItem, NodeMerger), bool, (double, double, double)), (SectionProperty, double, double, (double, double, double)), (double, double, double, double)) beam, double direction)
            {
                FramePlanItem frame = beam.Item1.Item1.Item1;
                bool startsAtJoint = beam.Item1.Item2;
                Segment3D axis = frame.Axis;
                // The beam points away from the joint: from P0 when it starts there, else from P1.
                Point3D from = startsAtJoint ? axis.P0 : axis.P1;
                Point3D to = startsAtJoint ? axis.P1 : axis.P0;
                double angle = Math.Atan2(to.Y - from.Y, to.X - from.X) - direction;
                while (angle > Math.PI)
                {
                    angle -= 2 * Math.PI;
                }
                while (angle <= -Math.PI)
                {
                    angle += 2 * Math.PI;
                }
                return (startsAtJoint, frame, axis, beam.Item2, direction, angle, beam.Item3);
            }
        }
    }
}
