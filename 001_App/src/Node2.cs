using System;
using System.Collections.Generic;
using System.Threading;

using devDept.Geometry;
using MathNet.Numerics.LinearAlgebra;

/// <summary>
/// A node of the finite-element model with six degrees of freedom in the order UX, UY, UZ, RX,
/// RY, RZ (Z is vertical). A degree of freedom whose flag is false is held (an empty
/// WeightedNode, always zero); a free one becomes a column of the global matrix in SplitDofs,
/// unless a tie constraint made it follow other degrees of freedom. Loads are kept per load
/// column and degree of freedom and added to the global load matrix in Reduce.
/// </summary>
internal sealed class Node2 : SolverBase
{
    private static int lastIndex;

    internal readonly PointKey Key;

    /// <summary>A number unique to the node (two nodes share it only when they are the same node).</summary>
    internal readonly int Index;

    internal readonly double[] Values;

    internal ElementGroup2 Group;

    internal double Weight;

    internal double selfMass;

    internal object Support;

    internal bool IsClosed;

    internal double BaseAngle;

    internal double BaseOffset;

    private readonly Dictionary<(int Column, int Dof), double> loads = new Dictionary<(int Column, int Dof), double>();

    internal Node2(PointKey key, bool ux, bool uy, bool uz, bool rx, bool ry, bool rz, int loadCount, double[] values)
    {
        Key = key;
        Index = Interlocked.Increment(ref lastIndex);
        Values = values ?? new double[0];
        bool[] free = { ux, uy, uz, rx, ry, rz };
        members = new WeightedNode[6];
        for (int i = 0; i < 6; i++)
        {
            members[i] = new WeightedNode(!free[i], false, i);
        }
        for (int column = 0; column < loadCount; column++)
        {
            for (int dof = 0; dof < 6; dof++)
            {
                loads[(column, dof)] = 0.0;
            }
        }
        isDirty = true;
    }

    internal WeightedNode[] Dofs => members;

    internal double X => Key.GetX();

    internal double Y => Key.GetY();

    internal double Z => Key.GetZ();

    internal double por => X;

    internal double pos => Y;

    internal double pot => Z;

    internal Point3D Position => new Point3D(X, Y, Z);

    internal Place Location => new Place(Z);

    internal WeightedNode DofRX => members[3];

    internal WeightedNode DofRY => members[4];

    internal WeightedNode DofUX => members[0];

    internal WeightedNode DofUY => members[1];

    internal WeightedNode VerticalDof => members[2];

    internal WeightedNode DofRZ => members[5];

    /// <summary>The rotation about the vertical axis, read against the loads on the node.</summary>
    internal WeightedNode Weights => members[5];

    internal Response Load_FX => new Response(members[0]);

    internal Response Load_FY => new Response(members[1]);

    internal Response Load_FZ => new Response(members[2]);

    /// <summary>Plan distance from the node to a point (the lever of a rotation about the vertical axis).</summary>
    internal double PlanDistanceTo(Point3D point)
    {
        double dx = point.X - X;
        double dy = point.Y - Y;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>Sets the load of one degree of freedom in one load column.</summary>
    internal void SetLoad(int column, int dof, double value)
    {
        loads[(column, dof)] = value;
    }

    /// <summary>Adds to the load of one degree of freedom in one load column.</summary>
    internal void ApplyLoad(int column, int dof, double value)
    {
        loads.TryGetValue((column, dof), out double current);
        loads[(column, dof)] = current + value;
    }

    internal double GetLoad(int column, int dof)
    {
        loads.TryGetValue((column, dof), out double value);
        return value;
    }

    internal override void Assemble(Matrix<double> q)
    {
    }

    internal override void Reduce(Matrix<double> q)
    {
        foreach (KeyValuePair<(int Column, int Dof), double> load in loads)
        {
            if (load.Value == 0.0 || load.Key.Column >= q.ColumnCount)
            {
                continue;
            }
            foreach ((double factor, int index, bool _) in members[load.Key.Dof].GetWeightedLeaves(1.0))
            {
                q[index, load.Key.Column] += factor * load.Value;
            }
        }
    }

    internal override void SplitDofs(List<WeightedNode> first, List<WeightedNode> second)
    {
        foreach (WeightedNode dof in members)
        {
            dof.AssignIndex(first, second);
        }
    }

    internal override void Finish()
    {
    }

    internal override void ApplyConstraints(Matrix<double> q, IDictionary<PointKey, double> prescribed, bool apply)
    {
    }

    internal override void Register(Dictionary<string, List<int>> typeFD, int count)
    {
    }

    internal override Node2[] GetTargets()
    {
        return new[] { this };
    }

    internal override double GetTolerance()
    {
        return Z;
    }

    /// <summary>Where a node stands: its level and height are its elevation.</summary>
    internal readonly struct Place
    {
        private readonly double elevation;

        internal Place(double elevation)
        {
            this.elevation = elevation;
        }

        internal double GetLevel() => elevation;

        internal double GetHeight() => elevation;
    }

    /// <summary>One translation of the node read out of a solution, per load column.</summary>
    internal readonly struct Response
    {
        private readonly WeightedNode dof;

        internal Response(WeightedNode dof)
        {
            this.dof = dof;
        }

        internal double GetValue(Matrix<double> solution, int column)
        {
            return column < solution.ColumnCount ? dof.Evaluate(solution, column) : 0.0;
        }
    }
}
