using System.Collections.Generic;

using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

/// <summary>
/// One part of the finite-element model that the deflection solve assembles: a node (Node2), a
/// frame (FrameElement) or a shell (QuadShellElement). Each part reaches the global matrices only
/// through its members, the weighted degrees of freedom it acts on: row i of the part's own
/// matrices belongs to members[i].
/// </summary>
internal abstract class SolverBase
{
    /// <summary>Set by a constructor when the part came out usable (and is added to the model).</summary>
    internal bool isDirty;

    /// <summary>The member the part was cut from (its caches carry results between passes).</summary>
    internal StructuralMember solverSettings;

    internal WeightedNode[] members = new WeightedNode[0];

    /// <summary>Elastic stiffness in global axes, one row and column per member.</summary>
    internal DenseMatrix denseCache;

    /// <summary>Geometric stiffness of the last pass, when one applies.</summary>
    internal Matrix<double> stiffness;

    /// <summary>Equivalent nodal loads in global axes, one row per member and one column per load case.</summary>
    internal Matrix<double> mass;

    /// <summary>Adds the part's stiffness to the global matrix (free degrees of freedom only).</summary>
    internal abstract void Assemble(Matrix<double> q);

    /// <summary>Adds the part's loads to the global load matrix, one column per load case.</summary>
    internal abstract void Reduce(Matrix<double> q);

    /// <summary>Numbers the part's own degrees of freedom: free leaves into the first list, the others into the second.</summary>
    internal abstract void SplitDofs(List<WeightedNode> first, List<WeightedNode> second);

    internal abstract void Finish();

    internal abstract void ApplyConstraints(Matrix<double> q, IDictionary<PointKey, double> prescribed, bool apply);

    /// <summary>Builds the part's load matrix for the named load cases (case name to its columns) out of count columns.</summary>
    internal abstract void Register(Dictionary<string, List<int>> typeFD, int count);

    /// <summary>The nodes the part connects.</summary>
    internal abstract Node2[] GetTargets();

    /// <summary>The highest elevation the part reaches.</summary>
    internal abstract double GetTolerance();

    /// <summary>Takes the axial force of a solved pass for the next assembly (frames only).</summary>
    internal virtual void UpdateAxialForce(Matrix<double> model)
    {
    }

    /// <summary>Builds the geometric stiffness from a solved pass (walls only).</summary>
    internal virtual void BuildGeometricStiffness(Matrix<double> solution)
    {
    }
}
