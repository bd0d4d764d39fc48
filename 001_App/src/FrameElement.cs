/*
 * Builds the 12-by-12 global stiffness of one straight beam segment between two nodes, and adds it
 * into a shared matrix through each node's weighted leaves. The constructor does most of the work
 * once: it scales section properties by the plan's factors and forms a shear-flexible local
 * matrix. It then condenses released ends, applies rigid end offsets and rotates into global axes,
 * storing the result in denseCache. Register turns uniform, linear, distributed and point loads
 * into fixed-end forces per load column, and Reduce adds them into the right-hand side.
 * UpdateAxialForce writes the member's axial force into the plan's DoubleCache under
 * StartFraction; a later constructor with the same fraction reads it back, and Assemble then adds
 * a compression term. ComputeEndForces and ComputeDisplacementResponse recover end forces from
 * solved values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

/// <summary>
/// State set by the constructor is reused by Assemble, Register and the force recovery methods, so
/// the constructor must finish before any of them runs.
/// </summary>
internal sealed class FrameElement : SolverBase
{
    internal Node2 StartNode;
    internal Node2 EndNode;
    internal Node2[] Nodes;

    /// <summary>
    /// Unit local axes set by RotationMatrix: e1 runs from start node to end node, and e2 and e3
    /// complete a right-handed set. Load methods project load directions onto them.
    /// </summary>
    private Vector<double> e1;
    private Vector<double> e2;
    private Vector<double> e3;

    private double L0;
    /// <summary>
    /// Len is the clear length between the two offsets and drives the bending and geometric terms.
    /// Length is the full node-to-node distance and drives the axial and torsion terms.
    /// </summary>
    private double Len;
    internal double Length;
    /// <summary>
    /// A negative value means compression, and only then does Assemble add the geometric term. It
    /// comes from DoubleCache or from UpdateAxialForce.
    /// </summary>
    private double axialForce;

    /// <summary>
    /// Block-diagonal 12-by-12 matrix whose 3-by-3 blocks have e1, e2 and e3 as rows, so
    /// multiplying by it maps global components to local ones.
    /// </summary>
    internal DenseMatrix Transformation;
    private double E;
    private double A;
    /// <summary>
    /// Sum of the two bending inertias. The geometric matrix uses it as J/A for its torsion rows.
    /// </summary>
    private double J;

    /// <summary>
    /// Rigid-link transform built from StartOffset and EndOffset. It is applied to both the elastic
    /// and the geometric matrix.
    /// </summary>
    private Matrix<double> TM_transOffset;

    private double cosX;
    private double cosY;
    private double cosZ;

    /// <summary>
    /// Offset lengths equal the plan's Spacing times the given factors. They are reset to zero when
    /// the elastic modulus is zero.
    /// </summary>
    internal double StartOffset;
    internal double EndOffset;

    /// <summary>
    /// Eight factors taken from ExtentsA or ExtentsB. Items 1 to 6 multiply area, the two shear
    /// areas, torsion constant, inertia22 and inertia33; items 7 and 8 are never read as factors
    /// here.
    /// </summary>
    private (
        double, double, double, double,
        double, double,
        double,
        double) segConstant;

    /// <summary>
    /// Segment start and end as fractions along the plan member. They choose which end releases
    /// apply, serve as the DoubleCache key, and clip loads to this segment.
    /// </summary>
    internal double StartFraction;
    internal double EndFraction;
    internal bool IsShearFlexible;

    private List<int> releaseIind;
    private List<int> releaseJind;
    /// <summary>
    /// pFrameOrtho holds the local DOF indices condensed out. pFrameNDOF holds the remaining
    /// indices in ascending order, and BuildLoadMatrix relies on the same split.
    /// </summary>
    private List<int> pFrameOrtho;
    private List<int> pFrameNDOF;

    /// <summary>
    /// Blocks of the uncondensed matrix, split by retained and released DOFs. CondenseStiffness
    /// keeps them so BuildLoadMatrix can condense load vectors with the same KrrInv.
    /// </summary>
    private Matrix<double> Kii;
    private Matrix<double> Kir;
    private Matrix<double> Kri;
    private Matrix<double> Krr;
    private Matrix<double> KrrInv;

    /// <summary>
    /// True when the elastic modulus is zero. The element then adds nothing in Assemble and takes
    /// no fixed-end moments in BuildLoadMatrix.
    /// </summary>
    private bool zeroStiffness;

    internal FrameElement(double elasticModulus, double shearModulus, double area,
                          double shearArea2, double shearArea3,
                          double inertia22, double inertia33,
                          double torsionConstant,
                          Node2 startNode, Node2 endNode,
                          double angle,
                          FramePlanItem framePlan,
                          double startOffsetFactor, double endOffsetFactor,
                          double startFraction, double endFraction,
                          List<int> releaseIind, List<int> releaseJind,
                          bool isShearFlexible,
                          bool useExtentsB, bool ignoreModifiers)
    {
        // When the nodes lie within 1e-5 of each other, the constructor returns before any field
        // of this class is set.
        if (startNode.Position.DistanceTo(endNode.Position) < 1e-5) return;

        isDirty = true;

        this.StartOffset = framePlan.Spacing * startOffsetFactor;
        this.EndOffset = framePlan.Spacing * endOffsetFactor;

        segConstant = useExtentsB
                    ? framePlan.ExtentsB
                    : framePlan.ExtentsA;

        if (ignoreModifiers)
        {
            // Ignoring modifiers sets all six property factors to 1 and keeps items 7 and 8
            // unchanged.
            segConstant = (1, 1, 1, 1, 1, 1, segConstant.Item7, segConstant.Item8);
        }

        this.releaseIind = releaseIind;
        this.releaseJind = releaseJind;
        this.StartFraction = startFraction;
        this.EndFraction = endFraction;
        this.IsShearFlexible = isShearFlexible;

        area *= segConstant.Item1; inertia22 *= segConstant.Item5; inertia33 *= segConstant.Item6;
        shearArea2 *= segConstant.Item2; shearArea3 *= segConstant.Item3; torsionConstant *= segConstant.Item4;

        // Reuses an axial force stored by an earlier UpdateAxialForce for the same start fraction,
        // so a rebuilt element carries the previous solve's compression into Assemble.
        if (framePlan != null && framePlan.DoubleCache.ContainsKey(startFraction))
        {
            axialForce = framePlan.DoubleCache[startFraction];
        }

        // BuildLoadMatrix casts solverSettings back to FramePlanItem to find the loads.
        solverSettings = framePlan;

        this.E = elasticModulus;
        this.A = area;
        this.J = inertia22 + inertia33;

        this.StartNode = startNode; this.EndNode = endNode;

        double dx = endNode.X - startNode.X;
        double dy = endNode.Y - startNode.Y;
        double dz = endNode.Z - startNode.Z;
        // For example, a node difference of (3, 0, 4) gives Length 5 and cosines 0.6, 0 and 0.8.
        this.Length = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
        this.cosX = dx / Length;
        this.cosY = dy / Length;
        this.cosZ = dz / Length;

        // With Length 5 and offsets 0.2 and 0.3, Len is 4.5. Offsets are cleared below only after
        // Len is fixed, so Len keeps the clear length even when the modulus is zero.
        this.Len = Length - StartOffset - EndOffset;
        this.L0 = Length - framePlan.StartCap - framePlan.EndCap;

        zeroStiffness = elasticModulus == 0;
        if (zeroStiffness)
        {
            StartOffset = 0;
            EndOffset = 0;
        }

        // Shear deformation ratios of the form 12 E I / (G As Len²). Inertia22 pairs with shear
        // area 3 and inertia33 with shear area 2. A ratio of 0 gives the plain bending terms
        // below.
        double compConstXI = 12 * elasticModulus * inertia22 / (shearModulus * shearArea3 * Len * Len);
        double compConstYI = 12 * elasticModulus * inertia33 / (shearModulus * shearArea2 * Len * Len);

        // Torsion GJ/L and axial EA/L use the full Length, while bending uses Len.
        double mConstXI = shearModulus * torsionConstant / Length;

        // Translational bending stiffness 12EI / (Len³ (1 + ratio)). With ratio 0, E 200, I 1 and
        // Len 2, this gives 12·200/8 = 300.
        double NomegaJ = 12 * elasticModulus * inertia33 / (System.Math.Pow(Len, 3) + compConstYI * System.Math.Pow(Len, 3));
        double NomegaI = 12 * elasticModulus * inertia22 / (System.Math.Pow(Len, 3) + compConstXI * System.Math.Pow(Len, 3));

        double MomegaJ = area * elasticModulus / Length;

        // Near-end rotational stiffness (4 + ratio) EI / (Len (1 + ratio)), which is 4EI/Len at
        // ratio 0. The aa terms below give the far-end value (2 − ratio) EI / (Len (1 + ratio)),
        // which is 2EI/Len at ratio 0.
        double m_ijI = ((4 + compConstXI) * elasticModulus * inertia22) / (Len + compConstXI * Len);
        double m_ijJ = ((4 + compConstYI) * elasticModulus * inertia33) / (Len + compConstYI * Len);

        double m_NjJ = 6 * elasticModulus * inertia22 / (System.Math.Pow(Len, 2) + compConstXI * System.Math.Pow(Len, 2));
        double m_NiJ = 6 * elasticModulus * inertia33 / (System.Math.Pow(Len, 2) + compConstYI * System.Math.Pow(Len, 2));

        double aaI = ((2 - compConstXI) * elasticModulus * inertia22) / (Len + compConstXI * Len);
        double aaJ = ((2 - compConstYI) * elasticModulus * inertia33) / (Len + compConstYI * Len);

        DenseMatrix k0;

        if (!zeroStiffness)
        {
            // Local DOF order: 0 to 2 are start translations along e1, e2 and e3, and 3 to 5 are
            // start rotations. 6 to 11 repeat this for the end. Bending about the e2 axis (rows 2,
            // 4, 8, 10) has coupling signs opposite to bending about e3 (rows 1, 5, 7, 11).
            double[,] k0_ = new double[12, 12];
            k0_[0, 0] = MomegaJ;
            k0_[0, 6] = -MomegaJ;

            k0_[1, 1] = NomegaJ;
            k0_[1, 5] = m_NiJ;
            k0_[1, 7] = -NomegaJ;
            k0_[1, 11] = m_NiJ;

            k0_[2, 2] = NomegaI;
            k0_[2, 4] = -m_NjJ;
            k0_[2, 8] = -NomegaI;
            k0_[2, 10] = -m_NjJ;

            k0_[3, 3] = mConstXI;
            k0_[3, 9] = -mConstXI;

            k0_[4, 2] = -m_NjJ;
            k0_[4, 4] = m_ijI;
            k0_[4, 8] = m_NjJ;
            k0_[4, 10] = aaI;

            k0_[5, 1] = m_NiJ;
            k0_[5, 5] = m_ijJ;
            k0_[5, 7] = -m_NiJ;
            k0_[5, 11] = aaJ;

            k0_[6, 0] = -MomegaJ;
            k0_[6, 6] = MomegaJ;

            k0_[7, 1] = -NomegaJ;
            k0_[7, 5] = -m_NiJ;
            k0_[7, 7] = NomegaJ;
            k0_[7, 11] = -m_NiJ;

            k0_[8, 2] = -NomegaI;
            k0_[8, 4] = m_NjJ;
            k0_[8, 8] = NomegaI;
            k0_[8, 10] = m_NjJ;

            k0_[9, 3] = -mConstXI;
            k0_[9, 9] = mConstXI;

            k0_[10, 2] = -m_NjJ;
            k0_[10, 4] = aaI;
            k0_[10, 8] = m_NjJ;
            k0_[10, 10] = m_ijI;

            k0_[11, 1] = m_NiJ;
            k0_[11, 5] = aaJ;
            k0_[11, 7] = -m_NiJ;
            k0_[11, 11] = m_ijJ;

            k0 = DenseMatrix.OfArray(k0_);
        }
        else
        {
            // With zero modulus the local matrix stays all zero and is stored uncondensed and
            // untransformed.
            k0 = (DenseMatrix)Matrix<double>.Build.Dense(12, 12);
        }

        this.Transformation = RotationMatrix(cosX, cosY, cosZ, angle);

        if (TM_transOffset == null)
        {
            // The start link reaches StartOffset along +e1 from the node, and the end link reaches
            // EndOffset along −e1.
            TM_transOffset = TransOffsetMatrix(this.StartOffset, 0.0, 0.0, -this.EndOffset, 0.0, 0.0);
        }

        // Releases apply only at true member ends: start releases when startFraction is about 0,
        // end releases when endFraction is about 1. An inner segment keeps all 12 DOFs.
        pFrameOrtho = new List<int>();
        if (System.Math.Abs(startFraction) < 1e-5)
        {
            pFrameOrtho.AddRange(releaseIind);
        }

        if (System.Math.Abs(endFraction - 1.0) < 1e-5)
        {
            pFrameOrtho.AddRange(releaseJind);
        }

        if (zeroStiffness)
        {
            denseCache = k0;
        }
        else
        {
            // For example, start releases {4, 5} leave pFrameNDOF as the other ten indices in
            // ascending order.
            var ind = Enumerable.Range(0, 12).ToList();

            pFrameNDOF = ind.Except(pFrameOrtho).ToList();

            if (CollectionHelpers.HasItems(pFrameOrtho))
            {
                k0 = CondenseStiffness(k0, pFrameOrtho, pFrameNDOF);
            }

            // Global matrix is Tᵀ (Oᵀ k O) T: the offsets act in local axes, then the rotation
            // takes the result to global axes.
            var middleMat = TM_transOffset.Transpose() * k0 * TM_transOffset;
            var stiffnessMat = Transformation.TransposeThisAndMultiply(middleMat * Transformation);

            denseCache = DenseMatrix.OfMatrix(stiffnessMat);
        }

        // Local DOF i is matched to members[i] by position, so this array must list the start
        // node's entries before the end node's.
        members = startNode.members.Concat(endNode.members).ToArray();
    }

    /// <summary>
    /// Rigid-link transform that adds rotation times lever arm to translation. With X = d, entry
    /// [1,5] = d means a rotation about axis 3 moves the far point d times that rotation along axis
    /// 2.
    /// </summary>
    private static Matrix<double> OffsetMatrix(double X, double Y, double Z)
    {
        var m = DenseMatrix.CreateIdentity(6);
        m[0, 4] = Z;
        m[0, 5] = -Y;
        m[1, 3] = -Z;
        m[1, 5] = X;
        m[2, 3] = Y;
        m[2, 4] = -X;

        return m;
    }

    /// <summary>
    /// Places the start link's 6-by-6 block on the upper diagonal and the end link's on the lower,
    /// with zeros between them.
    /// </summary>
    private static Matrix<double> TransOffsetMatrix(double b0I, double neI, double timeI, double b0J, double dev, double instant)
    {
        var ret = DenseMatrix.CreateIdentity(12);

        var iMatrix = OffsetMatrix(b0I, neI, timeI);
        var jMatrix = OffsetMatrix(b0J, dev, instant);

        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                ret[i, j] = iMatrix[i, j];
            }
        }

        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                ret[6 + i, 6 + j] = jMatrix[i, j];
            }
        }

        return ret;
    }

    private DenseMatrix RotationMatrix(double l, double m, double n, double alpha)
    {
        e1 = Vector<double>.Build.DenseOfArray(new[] { l, m, n });

        // A member nearly parallel to global Z uses (0, −1, 0) as its trial vector. Any other
        // member crosses e1 with downward Z.
        Vector<double> trial;
        if (Math.Abs(l) < 1e-8 && Math.Abs(m) < 1e-8)
        {
            trial = Vector<double>.Build.DenseOfArray(new[] { 0.0, -1.0, 0.0 });
        }
        else
        {
            var reff = -Vector<double>.Build.DenseOfArray(new[] { 0.0, 0.0, 1.0 });
            trial = CrossProductFunc(e1, reff);
        }

        // For a member along global X: e1 = (1,0,0), trial = (0,1,0) and e2 = (0,0,1), so e3 =
        // (0,−1,0). For a vertical member: e1 = (0,0,1), e2 = (1,0,0) and e3 = (0,1,0).
        e2 = CrossProductFunc(e1, trial);

        // Falls back to crossing e1 with global Y if the first cross product almost vanishes.
        if (e2.L2Norm() < 1e-12)
        {
            e2 = CrossProductFunc(e1, Vector<double>.Build.DenseOfArray(new[] { 0.0, 1.0, 0.0 }));
        }

        // Rolls e2 about the member axis by alpha, in radians, before both axes are normalised.
        e2 = RotateVector(e2, e1, alpha);

        e2 = e2.Divide(e2.L2Norm());
        e3 = CrossProductFunc(e1, e2);
        e3 = e3.Divide(e3.L2Norm());

        var m2 = DenseMatrix.OfArray(new[,] { { e1[0], e1[1], e1[2] }, { e2[0], e2[1], e2[2] }, { e3[0], e3[1], e3[2] } });

        var rotMatrix = DenseMatrix.CreateIdentity(12);

        // Copies the same 3-by-3 rotation into the four diagonal blocks: start translations, start
        // rotations, end translations and end rotations.
        for (int i = 0; i < 4; i++)
        {
            int n0 = i * 3;
            int mo = i * 3;

            for (int j = 0; j < 3; j++)
            {
                for (int k = 0; k < 3; k++)
                {
                    rotMatrix[n0 + j, mo + k] = m2[j, k];
                }
            }
        }

        return rotMatrix;
    }

    private static Vector<double> CrossProductFunc(Vector<double> v1, Vector<double> v2)
    {
        return Vector<double>.Build.DenseOfArray(new[] { v1[1] * v2[2] - v1[2] * v2[1],
                                                         v1[2] * v2[0] - v1[0] * v2[2],
                                                         v1[0] * v2[1] - v1[1] * v2[0] });
    }

    /// <summary>
    /// Rodrigues rotation of v0 by theta about the unit axis k. The axis is normalised first, so k
    /// need not have unit length.
    /// </summary>
    internal static Vector<double> RotateVector(Vector<double> v0, Vector<double> k, double theta)
    {
        var k2 = k.Normalize(2);
        var m1 = v0 * Math.Cos(theta);

        var m2 = CrossProductFunc(k2, v0) * Math.Sin(theta);
        var m3 = k2 * k2.DotProduct(v0) * (1 - Math.Cos(theta));

        return m1 + m2 + m3;
    }

    internal override void Assemble(Matrix<double> q)
    {
        if (zeroStiffness) return;

        DenseMatrix TM_segment;
        int i, j, k, l;
        (double Factor, int index, bool isEOI)[] u, v;
        (double Factor, int index, bool isEOI) uj, vl;
        Matrix<double> QTM_tilda;

        // geometric stiffness under compression
        if (axialForce < 0.0)
        {
            TM_segment = (DenseMatrix)Matrix<double>.Build.Dense(12, 12);

            var tilda = axialForce / Len;

            TM_segment[0, 0] = 1;               TM_segment[0, 6] = -1;
            TM_segment[1, 1] = 1.2;             TM_segment[1, 5] = Len / 10; TM_segment[1, 7] = -1.2; TM_segment[1, 11] = Len / 10;
            TM_segment[2, 2] = 1.2;             TM_segment[2, 4] = -Len / 10; TM_segment[2, 8] = -1.2; TM_segment[2, 10] = -Len / 10;
            TM_segment[3, 3] = J / A;           TM_segment[3, 9] = -J / A;
            TM_segment[4, 2] = -Len / 10;        TM_segment[4, 4] = 2 * Len * Len / 15; TM_segment[4, 8] = Len / 10; TM_segment[4, 10] = -Len * Len / 30;
            TM_segment[5, 1] = Len / 10;         TM_segment[5, 5] = 2 * Len * Len / 15; TM_segment[5, 7] = -Len / 10; TM_segment[5, 11] = -Len * Len / 30;
            TM_segment[6, 0] = -1;              TM_segment[6, 6] = 1;
            TM_segment[7, 1] = -1.2;            TM_segment[7, 5] = -Len / 10;       TM_segment[7, 7] = 1.2;     TM_segment[7, 11] = -Len / 10;
            TM_segment[8, 2] = -1.2;            TM_segment[8, 4] = Len / 10;        TM_segment[8, 8] = 1.2;     TM_segment[8, 10] = Len / 10;
            TM_segment[9, 3] = -J / A;          TM_segment[9, 9] = J / A;
            TM_segment[10, 2] = -Len / 10;       TM_segment[10, 4] = -Len * Len / 30; TM_segment[10, 8] = Len / 10; TM_segment[10, 10] = 2 * Len * Len / 15;
            TM_segment[11, 1] = Len / 10;        TM_segment[11, 5] = -Len * Len / 30; TM_segment[11, 7] = -Len / 10;    TM_segment[11, 11] = 2 * Len * Len / 15;

            // Scales the matrix in place by axialForce/Len.
            TM_segment.Multiply(tilda, TM_segment);

            if (TM_transOffset == null)
            {
                TM_transOffset = TransOffsetMatrix(StartOffset, 0, 0, -EndOffset, 0, 0);
            }

            // Uses the same offset and rotation chain as the elastic matrix, so both sum in global
            // axes.
            QTM_tilda = ((TM_transOffset.Transpose() * TM_segment) * TM_transOffset);

            stiffness = Transformation.TransposeThisAndMultiply(QTM_tilda * Transformation);
        }

        // Scatters each entry (i, j) to every pair of weighted leaves of members[i] and
        // members[j], weighted by the product of the two factors. A member with one leaf of factor
        // 1 at index 7 adds the entry unchanged to row or column 7.
        for (i = 0; i < denseCache.RowCount; i++)
        {
            for (j = 0; j < denseCache.ColumnCount; j++)
            {
                u = members[i].GetWeightedLeaves(1);
                v = members[j].GetWeightedLeaves(1);

                for (k = 0; k < u.Length; k++)
                {
                    for (l = 0; l < v.Length; l++)
                    {
                        uj = u[k];
                        vl = v[l];

                        // The geometric part is included only while axialForce is negative at the
                        // time of this call.
                        q[uj.index, vl.index] += (uj.Factor * vl.Factor) * (denseCache[i, j] + (axialForce < 0 ? stiffness[i, j] : 0));
                    }
                }
            }
        }
    }

    internal override void Reduce(Matrix<double> q)
    {
        // Adds the stored load matrix into q: row i is spread over the leaves of members[i], and
        // column j stays the load column j.
        if (mass != null)
        {
            for (int i = 0; i < mass.RowCount; i++)
            {
                var u = members[i].GetWeightedLeaves(1);
                for (int j = 0; j < mass.ColumnCount; j++)
                {
                    for (int k = 0; k < u.Length; k++)
                    {
                        var uj = u[k];
                        q[uj.Item2, j] += (uj.Item1 * mass[i, j]);
                    }
                }
            }
        }
    }

    internal override void SplitDofs(List<WeightedNode> first, List<WeightedNode> second)
    {
    }

    internal override void Finish()
    {
    }

    internal override void ApplyConstraints(Matrix<double> q, IDictionary<PointKey, double> prescribed, bool apply)
    {
    }

    /// <summary>
    /// Builds the condensed local load matrix, rotates it to global with the transpose of
    /// Transformation, and keeps it in mass for Reduce and ComputeDisplacementResponse.
    /// </summary>
    internal override void Register(Dictionary<string, List<int>> typeFD, int nModel)
    {
        var dist = BuildLoadMatrix(true, StartFraction, EndFraction, typeFD, nModel);
        mass = Transformation.TransposeThisAndMultiply(dist);
    }

    /// <summary>
    /// Returns 12 local rows by nModel columns. A load goes into every column that typeFD lists
    /// under its case name. When apply is true and releases exist, released rows are condensed out.
    /// </summary>
    internal Matrix<double> BuildLoadMatrix(bool apply, double startFraction, double endFraction, Dictionary<string, List<int>> typeFD, int nModel)
    {
        var globalF = Matrix<double>.Build.Dense(12, nModel, 0);
        var L2 = this.Len;
        var offsetI = this.StartOffset;
        var offsetJ = this.EndOffset;

        var frame = solverSettings as FramePlanItem;

        if (frame != null)
        {
            var loads = frame.GetOwnerModel().Model;

            // A uniform load gives half of w·Length of shear to each end. Fixed-end moments use
            // the clear length plus offset terms. With w = 10, Len = 4 and no offsets, the moments
            // are ±10·16/12 = ±13.33.
            foreach (var load in loads.UniformLoads.Where(p => ReferenceEquals(p.Item1, frame)))
            {
                double factor = 1;
                var dir = LoadDirection(load.Item4.ToLower(), ref factor);
                var caseName = load.Item2.GetName();

                foreach (var entry in typeFD.Where(typ => typ.Key == caseName))
                {
                    foreach (var i in entry.Value)
                    {
                        // Projects the load onto each local axis. The factor from LoadDirection
                        // scales all three projections.
                        var F = load.Item6 * e1.DotProduct(dir) * factor;
                        var FTwo = load.Item6 * e2.DotProduct(dir) * factor;
                        var FThree = load.Item6 * e3.DotProduct(dir) * factor;

                        var axial = F * Length / 2;
                        globalF[0, i] += axial;
                        globalF[6, i] += axial;

                        globalF[1, i] += FTwo * Length / 2;
                        globalF[7, i] += FTwo * Length / 2;
                        if (!zeroStiffness)
                        {
                            // Moments from loads along e2 go to rows 5 and 11. Moments from loads
                            // along e3 go to rows 4 and 10 with the opposite sign, matching the
                            // stiffness sign pattern.
                            globalF[5, i] += (FTwo * L2 * L2 / 12 + FTwo * L2 / 2 * offsetI + FTwo * offsetI * offsetI / 2);
                            globalF[11, i] += (-FTwo * L2 * L2 / 12 - FTwo * L2 / 2 * offsetJ - FTwo * offsetJ * offsetJ / 2);
                        }

                        globalF[2, i] += FThree * Length / 2;
                        globalF[8, i] += FThree * Length / 2;
                        if (!zeroStiffness)
                        {
                            globalF[4, i] += (-FThree * L2 * L2 / 12 - FThree * L2 / 2 * offsetI - FThree * offsetI * offsetI / 2);
                            globalF[10, i] += (FThree * L2 * L2 / 12 + FThree * L2 / 2 * offsetJ + FThree * offsetJ * offsetJ / 2);
                        }
                    }
                }
            }

            // Linear and distributed loads share one 8-field shape: item 5 and item 6 are the
            // start and end intensities, and item 7 and item 8 their fractions along the member.
            var segmentLoads = loads.LinearLoads
                .Concat(loads.GetDistributedLoadsFor(frame).Select(t => (t.Item1, t.Item2, t.Item3, t.Item4, t.Item6, t.Item8, t.Item9, t.Item10)))
                .ToArray();

            foreach (var sec in segmentLoads)
            {
                if (!ReferenceEquals(sec.Item1, frame)) continue;
                // Skips a load lying wholly at or beyond either end of this segment.
                if (sec.Item7 >= endFraction - 1e-5 && sec.Item8 >= endFraction - 1e-5) continue;
                if (sec.Item7 <= startFraction + 1e-5 && sec.Item8 <= startFraction + 1e-5) continue;

                double relStart, relEnd;
                double loadStart = sec.Item5;
                double loadEnd = sec.Item6;

                // Maps the load to segment-relative positions. A load from 0.2 to 0.6 rising 0 to
                // 10 on segment 0.4 to 1 gives relStart 0 with loadStart 5, and relEnd (0.6 −
                // 0.4)/0.6 ≈ 0.33.
                if (startFraction < sec.Item7)
                {
                    relStart = (sec.Item7 - startFraction) / (endFraction - startFraction);
                }
                else
                {
                    relStart = 0;
                    loadStart = sec.Item5 + (startFraction - sec.Item7) * (sec.Item6 - sec.Item5) / (sec.Item8 - sec.Item7);
                }

                if (endFraction > sec.Item8)
                {
                    relEnd = (sec.Item8 - startFraction) / (endFraction - startFraction);
                }
                else
                {
                    relEnd = 1;
                    loadEnd = sec.Item5 + (endFraction - sec.Item7) * (sec.Item6 - sec.Item5) / (sec.Item8 - sec.Item7);
                }

                // Splits the element into the start rigid zone, the clear span and the end rigid
                // zone as fractions of Length. Each part is clipped and treated separately below.
                double clearStart = offsetI / Length;
                double clearEnd = 1 - offsetJ / Length;

                double factor = 1;
                var dir = LoadDirection(sec.Item4.ToLower(), ref factor);

                loadStart *= factor;
                loadEnd *= factor;

                var caseName = sec.Item2.GetName();

                foreach (var entry in typeFD.Where(typ => typ.Key == caseName))
                {
                    foreach (var i in entry.Value)
                    {
                        double a0, a1, w0, w1;

                        if (ClipLoad(clearStart, clearEnd, relStart, relEnd, loadStart, loadEnd, out a0, out a1, out w0, out w1))
                        {
                            var F = w0 * e1.DotProduct(dir);
                            var FTwo = w0 * e2.DotProduct(dir);
                            var FThree = w0 * e3.DotProduct(dir);
                            var F2 = w1 * e1.DotProduct(dir);
                            var F2Two = w1 * e2.DotProduct(dir);
                            var F2Three = w1 * e3.DotProduct(dir);
                            var x1 = a0 * Length;
                            var xj = a1 * Length;
                            // Average intensity times loaded length, halved, goes axially to each
                            // end.
                            var lo = (F + F2) / 2 * Math.Abs(xj - x1) / 2;

                            globalF[0, i] += lo;
                            globalF[6, i] += lo;

                            // Positions are measured from the start face of the clear span.
                            // Moments from PartialLoadEndForces are shifted to the node by shear
                            // times offset.
                            var local2 = PartialLoadEndForces(FTwo, F2Two, x1 - offsetI, xj - offsetI, Length - offsetI - offsetJ);
                            globalF[1, i] += local2.Item3;
                            globalF[7, i] += local2.Item4;
                            if (!zeroStiffness)
                            {
                                globalF[5, i] += (local2.Item1 + local2.Item3 * offsetI);
                                globalF[11, i] += (local2.Item2 - local2.Item4 * offsetJ);
                            }

                            var local3 = PartialLoadEndForces(FThree, F2Three, x1 - offsetI, xj - offsetI, Length - offsetI - offsetJ);
                            globalF[2, i] += local3.Item3;
                            globalF[8, i] += local3.Item4;
                            if (!zeroStiffness)
                            {
                                globalF[4, i] += (-local3.Item1 - local3.Item3 * offsetI);
                                globalF[10, i] += (-local3.Item2 + local3.Item4 * offsetJ);
                            }
                        }

                        // A load inside the start rigid zone goes entirely to the start node. The
                        // trapezoid's two triangles act at d/3 and 2d/3 from x1, which sets the
                        // moment arms.
                        if (offsetI > 0 && ClipLoad(0, clearStart, relStart, relEnd, loadStart, loadEnd, out a0, out a1, out w0, out w1))
                        {
                            var F = w0 * e1.DotProduct(dir);
                            var FTwo = w0 * e2.DotProduct(dir);
                            var FThree = w0 * e3.DotProduct(dir);
                            var F2 = w1 * e1.DotProduct(dir);
                            var F2Two = w1 * e2.DotProduct(dir);
                            var F2Three = w1 * e3.DotProduct(dir);
                            var x1 = a0 * Length;
                            var xj = a1 * Length;
                            var d = xj - x1;
                            var lo = (F + F2) / 2 * Math.Abs(d) / 2;

                            globalF[0, i] += lo * 2;
                            globalF[1, i] += (FTwo + F2Two) * d * 0.5;
                            globalF[5, i] += (FTwo * d * 0.5 * (x1 + d / 3) + F2Two * d * 0.5 * (x1 + d * 2 / 3));
                            globalF[2, i] += (FThree + F2Three) * d * 0.5;
                            globalF[4, i] += -(FThree * d * 0.5 * (x1 + d / 3) + F2Three * d * 0.5 * (x1 + d * 2 / 3));
                        }

                        // Mirror of the start zone: all force goes to the end node, with arms
                        // measured back from the end node.
                        if (offsetJ > 0 && ClipLoad(clearEnd, 1, relStart, relEnd, loadStart, loadEnd, out a0, out a1, out w0, out w1))
                        {
                            var F = w0 * e1.DotProduct(dir);
                            var FTwo = w0 * e2.DotProduct(dir);
                            var FThree = w0 * e3.DotProduct(dir);
                            var F2 = w1 * e1.DotProduct(dir);
                            var F2Two = w1 * e2.DotProduct(dir);
                            var F2Three = w1 * e3.DotProduct(dir);
                            var x1 = a0 * Length;
                            var xj = a1 * Length;
                            var d = xj - x1;
                            var lo = (F + F2) / 2 * Math.Abs(d) / 2;

                            globalF[6, i] += lo * 2;
                            globalF[7, i] += (FTwo + F2Two) * d * 0.5;
                            globalF[11, i] += -(FTwo * d * 0.5 * (Length - x1 - d / 3) + F2Two * d * 0.5 * (Length - x1 - d * 2 / 3));
                            globalF[8, i] += (FThree + F2Three) * d * 0.5;
                            globalF[10, i] += (FThree * d * 0.5 * (Length - x1 - d / 3) + F2Three * d * 0.5 * (Length - x1 - d * 2 / 3));
                        }
                    }
                }
            }

            foreach (var load in loads.PointLoads.Where(p => ReferenceEquals(p.Item1, frame)))
            {
                double clearStart = offsetI / Length;
                double clearEnd = (Length - offsetJ) / Length;
                double pos = BreakPoint.Round(load.Item7);

                // A load exactly at a nonzero startFraction is skipped here. The pos > endFraction
                // test lets the segment ending at that point take it instead.
                if (startFraction != 0 && pos == startFraction) continue;
                if (pos < startFraction || pos > endFraction) continue;

                // Relative position uses the unrounded location, while the range checks above use
                // the rounded one.
                double relPos = (load.Item7 - startFraction) / (endFraction - startFraction);
                var dir = PointLoadDirection(load.Item4.ToLower());
                var caseName = load.Item2.GetName();

                foreach (var entry in typeFD.Where(typ => typ.Key == caseName))
                {
                    foreach (var i in entry.Value)
                    {
                        var F = load.Item6 * e1.DotProduct(dir);
                        var FTwo = load.Item6 * e2.DotProduct(dir);
                        var FThree = load.Item6 * e3.DotProduct(dir);

                        // Axial force is split evenly between the two ends wherever the load sits.
                        globalF[0, i] += F / 2;
                        globalF[6, i] += F / 2;

                        // Inside the start rigid zone, the full transverse force and its moment
                        // about the start node go to the start end.
                        if (relPos <= clearStart)
                        {
                            globalF[1, i] += FTwo;
                            var arm = relPos * Length;
                            if (!zeroStiffness)
                            {
                                globalF[5, i] += FTwo * arm;
                            }
                            globalF[2, i] += FThree;
                            if (!zeroStiffness)
                            {
                                globalF[4, i] += -FThree * arm;
                            }
                        }
                        else if (relPos >= clearEnd)
                        {
                            globalF[7, i] += FTwo;
                            var arm = Length - relPos * Length;
                            if (!zeroStiffness)
                            {
                                globalF[11, i] += -FTwo * arm;
                            }
                            globalF[8, i] += FThree;
                            if (!zeroStiffness)
                            {
                                globalF[10, i] += FThree * arm;
                            }
                        }
                        else
                        {
                            // In the clear span, a and b are the distances from the faces, and
                            // shapeI and shapeJ are cubic end shares. At a = b they give 0.5 each,
                            // and the moment F·b²a/l² is F·l/8.
                            var a = relPos * Length - offsetI;
                            var b = Length - a - offsetI - offsetJ;
                            var l = a + b;
                            var shapeI = (b * b * b + 3 * b * b * a) / (l * l * l);
                            var shapeJ = (a * a * a + 3 * a * a * b) / (l * l * l);

                            globalF[1, i] += FTwo * shapeI;
                            globalF[7, i] += FTwo * shapeJ;
                            if (!zeroStiffness)
                            {
                                globalF[5, i] += (FTwo * b * b * a / (l * l) + FTwo * shapeI * offsetI);
                                globalF[11, i] += (-FTwo * b * a * a / (l * l) - FTwo * shapeJ * offsetJ);
                            }

                            globalF[2, i] += FThree * shapeI;
                            globalF[8, i] += FThree * shapeJ;
                            if (!zeroStiffness)
                            {
                                globalF[4, i] += (-FThree * b * b * a / (l * l) - FThree * shapeI * offsetI);
                                globalF[10, i] += (FThree * b * a * a / (l * l) + FThree * shapeJ * offsetJ);
                            }
                        }
                    }
                }
            }
        }

        // Condenses released rows as F_retained − Kir·KrrInv·F_released, with released rows left
        // at zero. This uses the blocks from CondenseStiffness, so releases must have been
        // condensed in the constructor.
        if (!zeroStiffness && apply && CollectionHelpers.HasItems(pFrameOrtho))
        {
            int nDOF = pFrameNDOF.Count;
            Matrix<double> released = SelectRows(globalF, pFrameOrtho.ToArray());
            Matrix<double> u2 = SelectRows(globalF, pFrameNDOF.ToArray()) - Kir * KrrInv * released;

            Matrix<double> globalF1 = DenseMatrix.Create(12, nModel, 0.0);

            for (int i = 0; i < nDOF; i++)
            {
                for (int k = 0; k < nModel; k++)
                {
                    globalF1[pFrameNDOF[i], k] = u2[i, k];
                }
            }
            globalF = globalF1;
        }

        return globalF;
    }

    /// <summary>
    /// Callers pass the key in lower case. Keys 1 to 3 pick local axes, x and y pick global axes,
    /// and two further keys give global downward Z. One of those two also sets factor to
    /// cos(asin(cosZ)); cosZ 0.6 gives 0.8. Any other key throws.
    /// </summary>
    private Vector<double> LoadDirection(string key, ref double factor)
    {
        switch (key)
        {
            case "1":
                return e1;
            case "2":
                return e2;
            case "3":
                return e3;
            case "x":
                return Vector<double>.Build.DenseOfArray(new[] { 1.0, 0, 0 });
            case "y":
                return Vector<double>.Build.DenseOfArray(new[] { 0.0, 1.0, 0 });
        }

        if (key == StringDecoder.GetString(994993718))
        {
            return Vector<double>.Build.DenseOfArray(new[] { 0.0, 0, -1.0 });
        }

        if (key == StringDecoder.GetString(994993867))
        {
            factor = Math.Cos(Math.Asin(cosZ));
            return Vector<double>.Build.DenseOfArray(new[] { 0.0, 0, -1.0 });
        }

        throw new Exception("Loading Direction is Wrong");
    }

    /// <summary>
    /// Same direction mapping for point loads, without a scaling factor. An unmatched key throws.
    /// </summary>
    private Vector<double> PointLoadDirection(string key)
    {
        if (key == StringDecoder.GetString(994993718))
        {
            return Vector<double>.Build.DenseOfArray(new[] { 0.0, 0, -1.0 });
        }
        if (key == StringDecoder.GetString(994823860))
        {
            return Vector<double>.Build.DenseOfArray(new[] { 1.0, 0, 0 });
        }
        if (key == StringDecoder.GetString(994781450))
        {
            return Vector<double>.Build.DenseOfArray(new[] { 0.0, 1.0, 0 });
        }
        if (key == StringDecoder.GetString(994829646))
        {
            return e1;
        }
        if (key == StringDecoder.GetString(994832160))
        {
            return e2;
        }
        if (key == StringDecoder.GetString(994821719))
        {
            return e3;
        }

        throw new Exception("Loading Direction is Wrong");
    }

    /// <summary>
    /// Intersects the window [lo, hi] with the load span [relStart, relEnd], interpolating
    /// intensity at any cut end. A window 0.1 to 0.9 on a load from 0 to 1 rising 0 to 10 gives
    /// ends 0.1 and 0.9 with intensities 1 and 9. Returns false when the window lies wholly to one
    /// side.
    /// </summary>
    private static bool ClipLoad(double lo, double hi, double relStart, double relEnd, double loadStart, double loadEnd,
                                 out double start, out double end, out double wStart, out double wEnd)
    {
        start = relStart;
        end = relEnd;
        wStart = loadStart;
        wEnd = loadEnd;

        if (lo < relStart && hi < relStart && lo < relEnd && hi < relEnd) return false;
        if (lo > relStart && hi > relStart && lo > relEnd && hi > relEnd) return false;

        if (lo < relStart)
        {
            start = relStart;
        }
        else
        {
            start = lo;
            wStart = loadStart + (lo - relStart) * (loadEnd - loadStart) / (relEnd - relStart);
        }

        if (hi > relEnd)
        {
            end = relEnd;
        }
        else
        {
            end = hi;
            wEnd = loadStart + (hi - relStart) * (loadEnd - loadStart) / (relEnd - relStart);
        }

        return true;
    }

    /// <summary>
    /// Closed-form fixed-end moments (m1, m2) and shears (f1, f2) for a trapezoidal load running
    /// from F to F2 between d0 and dj on a span L. With F = F2 = w, d0 = 0 and dj = L, they reduce
    /// to m1 = wL²/12 and f1 = wL/2.
    /// </summary>
    private (double, double, double, double) PartialLoadEndForces(double F, double F2, double d0, double dj, double L)
    {
        var m1 = -(d0-dj)*(3*d0*d0*d0*(4*F+F2)+dj*(10*L*L*(F+2*F2)-10*dj*L*(F+3*F2)+3*dj*dj*(F+4*F2))+d0*d0*(-10*L*(3*F+F2)+dj*(9*F+6*F2))+d0*(-20*dj*L*(F+F2)+10*L*L*(2*F+F2)+dj*dj*(6*F+9*F2)))/(60*L*L);
        var m2 = -(d0-dj)*(3*d0*d0*d0*(4*F+F2)+dj*dj*(-5*L*(F+3*F2)+3*dj*(F+4*F2))+d0*d0*(-5*L*(3*F+F2)+dj*(9*F+6*F2))+d0*dj*(-10*L*(F+F2)+dj*(6*F+9*F2)))/(60*L*L);
        var f1 = -(d0-dj)*(10*L*L*L*(F+F2)+2*d0*d0*d0*(4*F+F2)-5*dj*dj*L*(F+3*F2)+2*dj*dj*dj*(F+4*F2)+2*d0*dj*(-5*L*(F+F2)+dj*(2*F+3*F2))+d0*d0*(-5*L*(3*F+F2)+dj*(6*F+4*F2)))/(20*L*L*L);
        var f2 = (d0-dj)*(2*d0*d0*d0*(4*F+F2)+2*d0*dj*(-5*L*(F+F2)+dj*(2*F+3*F2))+dj*dj*(-5*L*(F+3*F2)+2*dj*(F+4*F2))+d0*d0*(-5*L*(3*F+F2)+dj*(6*F+4*F2)))/(20*L*L*L);

        return (m1, m2, f1, f2);
    }

    internal override void UpdateAxialForce(Matrix<double> model)
    {
        // The axial force comes from the difference between the start and end nodes' VerticalDof
        // values, times EA/Length. A difference of 0.001 with EA/Length = 1000 gives −1, which is
        // compression.
        var dist = StartNode.VerticalDof.Evaluate(model, 0) - EndNode.VerticalDof.Evaluate(model, 0);

        this.axialForce = -dist * E * A / Length;
        solverSettings.DoubleCache[StartFraction] = this.axialForce;
    }

    /// <summary>
    /// Uses column nModel of q as the displacement vector.
    /// </summary>
    internal Vector<double> ComputeEndForces(Matrix<double> model, bool reflect, Matrix<double> q, int nModel)
    {
        return ComputeEndForces(model, reflect, q.Column(nModel), nModel);
    }

    /// <summary>
    /// End forces are the stored stiffness times the element's gathered values, plus column nModel
    /// of model. When reflect is true, Transformation rotates the result into local axes.
    /// </summary>
    internal Vector<double> ComputeEndForces(Matrix<double> model, bool reflect, Vector<double> q, int nModel)
    {
        Vector<double> disp = Vector<double>.Build.Dense(12);
        for (int i = 0; i < members.Length; i++)
        {
            disp[i] = members[i].Evaluate(q);
        }

        var vect = denseCache * disp + model.Column(nModel);

        if (reflect)
        {
            vect = this.Transformation * vect;
        }

        return vect;
    }

    internal Vector<double> ComputeDisplacementResponse(double lambda, Vector<double> model, int nModel)
    {
        Vector<double> disp = Vector<double>.Build.Dense(12);
        for (int j = 0; j < members.Length; j++)
        {
            disp[j] = members[j].Evaluate(model);
        }
        // Same as ComputeEndForces, but with the stored load matrix in place of a passed one, and
        // always rotated to local axes.
        var vect = denseCache * disp + mass.Column(nModel);

        vect = this.Transformation * vect;

        return vect;
    }

    /// <summary>
    /// Static condensation Kii − Kir·KrrInv·Kri, scattered back to full 12-by-12 size with released
    /// rows and columns zero. Krr must be invertible. The blocks are kept for load condensation.
    /// </summary>
    internal DenseMatrix CondenseStiffness(Matrix<double> m_stiff, List<int> pFrameOrtho, List<int> pFrameNDOF)
    {
        var nDOF = pFrameNDOF.Count;

        Kii = SelectSubMatrix(m_stiff, pFrameNDOF.ToArray(), pFrameNDOF.ToArray());
        Kir = SelectSubMatrix(m_stiff, pFrameNDOF.ToArray(), pFrameOrtho.ToArray());
        Kri = SelectSubMatrix(m_stiff, pFrameOrtho.ToArray(), pFrameNDOF.ToArray());
        Krr = SelectSubMatrix(m_stiff, pFrameOrtho.ToArray(), pFrameOrtho.ToArray());
        KrrInv = Krr.Inverse();

        Matrix<double> reduced = Kii - Kir * KrrInv * Kri;

        var m_k_ = DenseMatrix.Create(12, 12, 0);
        for (int i = 0; i < nDOF; i++)
        {
            for (int j = 0; j < nDOF; j++)
            {
                m_k_[pFrameNDOF[i], pFrameNDOF[j]] = reduced[i, j];
            }
        }

        return m_k_;
    }

    internal override Node2[] GetTargets()
    {
        return new Node2[] { StartNode, EndNode };
    }

    internal override double GetTolerance()
    {
        // Returns the larger Z coordinate of the two end nodes.
        return Math.Max(StartNode.Z, EndNode.Z);
    }

    /// <summary>The rows given of the matrix, in the order given, with all its columns.</summary>
    private static Matrix<double> SelectRows(Matrix<double> matrix, int[] rows)
    {
        return Matrix<double>.Build.Dense(rows.Length, matrix.ColumnCount, (i, j) => matrix[rows[i], j]);
    }

    /// <summary>The block of the matrix at the rows and columns given, in the order given.</summary>
    private static Matrix<double> SelectSubMatrix(Matrix<double> matrix, int[] rows, int[] columns)
    {
        return Matrix<double>.Build.Dense(rows.Length, columns.Length, (i, j) => matrix[rows[i], columns[j]]);
    }
}
