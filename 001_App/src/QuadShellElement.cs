/*
 * Models a four-node flat shell element with six degrees of freedom per node, and feeds its
 * stiffness, nodal loads and a compression-dependent geometric matrix into a global solve. The
 * constructor picks a usable corner order and sets up local axes and a 24-by-24 rotation. It
 * builds the local stiffness from condensed incompatible-mode membrane, bending and assumed-shear
 * parts, then stores the rotated result in denseCache along with the flattened members list that
 * maps element rows to global equations. Register must run before Reduce or ComputeResponse,
 * because it allocates the load columns in mass. BuildGeometricStiffness writes into the owner's
 * MatrixCache under this element's key pair, and Assemble adds whatever that entry holds to every
 * stiffness term.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Relies on state from SolverBase: solverSettings, denseCache, members, mass and isDirty are read
/// and written here but declared there.
/// </summary>
internal sealed class QuadShellElement : SolverBase {
	/// <summary>
	/// Holds the four corners in the accepted order. That order fixes which 6-wide block of the
	/// element matrices belongs to which corner.
	/// </summary>
	private Node2[] nodes;

	private double elasticModulus;

	private double poissonRatio;

	private double thickness;

	private bool skipGeometric;

	private bool isMembrane;

	/// <summary>
	/// Holds the 4-by-2 in-plane coordinates of the corners relative to corner 0. EvaluateJacobian
	/// and EdgeShearTerm read it, so it must be set before BuildStiffness runs.
	/// </summary>
	private double[,] localCoordinates;

	/// <summary>
	/// Holds the block-diagonal rotation that maps global DOFs to local ones. It is applied as
	/// T-transpose K T to both the stiffness and the geometric matrix.
	/// </summary>
	private MathNet.Numerics.LinearAlgebra.Matrix<double> transformation;

	/// <summary>
	/// Holds the stiffness multipliers used by BuildStiffness: A, B and C scale the membrane terms,
	/// D, E and F the bending terms, and G and H the transverse shear terms.
	/// </summary>
	private ScaleFactors factors;

	/// <summary>
	/// Together with cacheKeyB, forms the tuple key under which the geometric matrix is stored in
	/// and read from the owner's MatrixCache.
	/// </summary>
	private double cacheKeyA;

	private double cacheKeyB;

	/// <summary>
	/// Shear correction factor 5/6 applied to the transverse shear rigidity.
	/// </summary>
	private double shearCorrection = 0.8333333333333334;

	internal QuadShellElement(Node2[] b, double thickness, double modulus, double poisson, double keyA, double keyB, StructuralMember owner, bool skipGeometric, bool membraneOnly, ScaleFactors factors, double angleOffset, bool uniformFactors)
	{
		this.solverSettings = owner;
		// Only quadrilaterals are accepted; any other corner count throws before any field is set.
		if (b.Length != 4)
		{
			throw new ArgumentException(StringDecoder.GetString(994994669));
		}
		this.cacheKeyA = keyA;
		this.cacheKeyB = keyB;
		Node2[] array;
		double[,] array2;
		// Tries the four cyclic rotations of the corner order and keeps the first one whose centre
		// Jacobian, computed in that rotation's own local axes, has a determinant above 1e-12 in
		// magnitude. Rotating matters because BuildLocalAxes uses only corners 0, 1 and 3, so a
		// bad first edge in one ordering can be good in another.
		for (int num2 = 0; num2 < 4; num2++)
		{
			array = null;
			switch (num2)
			{
			case 0:
				array = new Node2[4]
				{
					b[0],
					b[1],
					b[2],
					b[3]
				};
				break;
			case 1:
				array = new Node2[4]
				{
					b[1],
					b[2],
					b[3],
					b[0]
				};
				break;
			case 2:
				array = new Node2[4]
				{
					b[2],
					b[3],
					b[0],
					b[1]
				};
				break;
			case 3:
				array = new Node2[4]
				{
					b[3],
					b[0],
					b[1],
					b[2]
				};
				break;
			}
			MathNet.Numerics.LinearAlgebra.Matrix<double> axes = this.BuildLocalAxes(array);
			double[,] array3 = this.ProjectToLocal(array, axes);
			// At the element centre the shape derivatives do not depend on the corner geometry, so
			// the same 2-by-4 array serves every rotation.
			double[,] array4 = this.ShapeDerivatives(0.0, 0.0);
			array2 = new double[2, 2];
			for (int j = 0; j < 4; j++)
			{
				array2[0, 0] += array4[0, j] * array3[j, 0];
				array2[0, 1] += array4[0, j] * array3[j, 1];
				array2[1, 0] += array4[1, j] * array3[j, 0];
				array2[1, 1] += array4[1, j] * array3[j, 1];
			}
			if (Math.Abs(array2[0, 0] * array2[1, 1] - array2[0, 1] * array2[1, 0]) > 1E-12)
			{
				b = array;
				this.isDirty = true;
				break;
			}
		}
		// If no rotation passed and isDirty was not already set, construction stops here, leaving
		// nodes, transformation, denseCache and members unassigned.
		if (!this.isDirty)
		{
			return;
		}
		this.isDirty = true;
		this.nodes = b;
		this.thickness = thickness;
		this.elasticModulus = modulus;
		this.poissonRatio = poisson;
		this.factors = factors;
		this.skipGeometric = skipGeometric;
		// When neither skipGeometric nor membraneOnly is set, the correction grows from 0.8333 to
		// 833.33, which scales the shear rigidity in BuildStiffness by a thousand.
		if (!skipGeometric && !membraneOnly)
		{
			this.shearCorrection *= 1000.0;
		}
		// Resets multipliers A to H to 1 and carries FactorJ and FactorI over as the last two
		// constructor arguments. It runs before the membrane override, so membraneOnly still wins
		// for D to H.
		if (uniformFactors)
		{
			this.factors = new ScaleFactors(1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, this.factors.FactorJ, this.factors.FactorI);
		}
		this.isMembrane = membraneOnly;
		// Membrane-only elements keep bending and shear terms at one millionth of their full value
		// rather than zero, which keeps those rows from being empty.
		if (membraneOnly)
		{
			this.factors.FactorD = 1E-06;
			this.factors.FactorE = 1E-06;
			this.factors.FactorF = 1E-06;
			this.factors.FactorG = 1E-06;
			this.factors.FactorH = 1E-06;
		}
		if (!membraneOnly)
		{
			// When nodes 0 and 1 differ in plan, the factors are rotated by the edge angle minus
			// angleOffset. Each pair is rotated from the values it held before the rotation.
			if (b[0].por != b[1].por || b[0].pos != b[1].pos)
			{
				// d is the plan angle of edge 0-1 minus angleOffset. For an edge along the first
				// axis with angleOffset 0, d is 0 and the factors are unchanged. For an edge along
				// the second axis, d is pi/2, so D becomes |E| and E becomes |D|, a swap. The
				// saved copies fd, fa and fg keep each second line of a pair using the value from
				// before the update.
				double d = Math.Atan2(b[1].pos - b[0].pos, b[1].por - b[0].por) - angleOffset;
				double fd = this.factors.FactorD;
				double fa = this.factors.FactorA;
				double fg = this.factors.FactorG;
				this.factors.FactorD = Math.Abs(this.factors.FactorD * Math.Cos(d) + this.factors.FactorE * Math.Sin(d));
				this.factors.FactorE = Math.Abs(this.factors.FactorE * Math.Cos(d) + fd * Math.Sin(d));
				this.factors.FactorA = Math.Abs(this.factors.FactorA * Math.Cos(d) + this.factors.FactorB * Math.Sin(d));
				this.factors.FactorB = Math.Abs(this.factors.FactorB * Math.Cos(d) + fa * Math.Sin(d));
				this.factors.FactorG = Math.Abs(this.factors.FactorG * Math.Cos(d) + this.factors.FactorH * Math.Sin(d));
				this.factors.FactorH = Math.Abs(this.factors.FactorH * Math.Cos(d) + fg * Math.Sin(d));
			}
			else
			{
				// When corners 0 and 1 share a plan position, the first edge is vertical, and only
				// the membrane multipliers A and B are swapped.
				double va = this.factors.FactorA;
				this.factors.FactorA = this.factors.FactorB;
				this.factors.FactorB = va;
			}
		}
		// Recomputes the axes from the accepted order. localCoordinates must be assigned before
		// BuildStiffness, because the Jacobian and the shear terms read it.
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix = this.BuildLocalAxes(b);
		this.transformation = this.BuildTransformation(matrix, 4);
		this.localCoordinates = this.ProjectToLocal(b, matrix);
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix2 = this.BuildStiffness();
		// Rotates the local stiffness into global axes as T-transpose times K times T.
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix3 = this.transformation.TransposeThisAndMultiply(matrix2 * this.transformation);
		this.denseCache = MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.OfArray(matrix3.ToArray());
		// Flattens each corner's members in corner order. Assemble, Reduce and ComputeResponse
		// index this array by element row 0 to 23, so each corner is expected to contribute six
		// entries.
		this.members = ((IEnumerable<Node2>)b).SelectMany((Func<Node2, IEnumerable<WeightedNode>>)((Node2 node) => node.members)).ToArray();
	}

	/// <summary>
	/// Integrates the element with 2-by-2 Gauss points, each of weight 1. Membrane terms get four
	/// incompatible modes that are condensed out; bending uses the plain derivatives; shear uses
	/// the assumed-strain matrix. A small drilling stiffness is added at the end.
	/// </summary>
	private MathNet.Numerics.LinearAlgebra.Matrix<double> BuildStiffness()
	{
		MathNet.Numerics.LinearAlgebra.Matrix<double> stiffness = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(24, 24);
		// This is the membrane rigidity Et/(1-v^2). For example, E = 200000, t = 0.01 and v = 0.3
		// give 2000 / 0.91, about 2197.8.
		double num = this.elasticModulus * this.thickness / (1.0 - this.poissonRatio * this.poissonRatio);
		// This is the bending rigidity Et^3/(12(1-v^2)); num3 is the shear modulus and num4 the
		// corrected shear rigidity k times G times t.
		double num2 = this.elasticModulus * Math.Pow(this.thickness, 3.0) / (12.0 * (1.0 - this.poissonRatio * this.poissonRatio));
		double num3 = this.elasticModulus / (2.0 * (1.0 + this.poissonRatio));
		double num4 = this.shearCorrection * num3 * this.thickness;
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix2 = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 3);
		matrix2[0, 0] = num * this.factors.FactorA;
		matrix2[1, 1] = num * this.factors.FactorB;
		// The coupling term uses v times the geometric mean of the two direct multipliers, so with
		// A = B = 1 it reduces to the usual v coupling.
		double num6 = this.poissonRatio * Math.Sqrt(this.factors.FactorA * this.factors.FactorB);
		matrix2[0, 1] = num * num6;
		matrix2[1, 0] = num * num6;
		matrix2[2, 2] = num * (1.0 - this.poissonRatio) / 2.0 * this.factors.FactorC;
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix3 = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 3);
		matrix3[0, 0] = num2 * this.factors.FactorD;
		matrix3[1, 1] = num2 * this.factors.FactorE;
		double num7 = this.poissonRatio * Math.Sqrt(this.factors.FactorD * this.factors.FactorE);
		matrix3[0, 1] = num2 * num7;
		matrix3[1, 0] = num2 * num7;
		matrix3[2, 2] = num2 * (1.0 - this.poissonRatio) / 2.0 * this.factors.FactorF;
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix4 = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(2, 2);
		matrix4[0, 0] = num4 * this.factors.FactorG;
		matrix4[1, 1] = num4 * this.factors.FactorH;
		// The incompatible modes are always evaluated with the centre Jacobian inverse and
		// determinant, not the values at the Gauss point.
		this.EvaluateJacobian(0.0, 0.0, out double centerDeterminant, out _, out double[,] centerInverse);
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix5 = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(8, 8);
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix6 = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(8, 4);
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix7 = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(4, 4);
		MathNet.Numerics.LinearAlgebra.Matrix<double> bendingStiffness = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(12, 12);
		MathNet.Numerics.LinearAlgebra.Matrix<double> shearStiffness = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(24, 24);
		double num8 = 1.0 / Math.Sqrt(3.0);
		double[] array2 = new double[2]
		{
			0.0 - num8,
			num8
		};
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				double num9 = array2[i];
				double num10 = array2[j];
				this.EvaluateJacobian(num9, num10, out double determinant, out double[,] derivatives, out double[,] inverse);
				MathNet.Numerics.LinearAlgebra.Matrix<double> membraneStrain = this.BuildMembraneStrain(derivatives);
				MathNet.Numerics.LinearAlgebra.Matrix<double> incompatibleStrain = this.BuildIncompatibleStrain(num9, num10, centerInverse);
				// matrix5 gathers the 8-by-8 displacement block, matrix6 the 8-by-4
				// displacement-to-mode coupling, and matrix7 the 4-by-4 mode block.
				matrix5 += membraneStrain.Transpose() * matrix2 * membraneStrain * determinant;
				matrix6 += membraneStrain.Transpose() * matrix2 * incompatibleStrain * centerDeterminant;
				matrix7 += incompatibleStrain.Transpose() * matrix2 * incompatibleStrain * centerDeterminant;
				MathNet.Numerics.LinearAlgebra.Matrix<double> bendingStrain = this.BuildBendingStrain(derivatives);
				// Bending and shear products are accumulated and added to the stiffness after the
				// membrane block is condensed.
				bendingStiffness += bendingStrain.Transpose() * matrix3 * bendingStrain * determinant;
				MathNet.Numerics.LinearAlgebra.Matrix<double> shearStrain = this.BuildShearStrain(num9, num10, inverse);
				shearStiffness += shearStrain.Transpose() * matrix4 * shearStrain * determinant;
			}
		}
		// Static condensation: Kuu minus Kua times the inverse of Kaa times Kua-transpose removes
		// the four internal modes. This requires the mode block to be invertible.
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix13 = matrix7.Inverse();
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix14 = matrix5 - (matrix6 * matrix13 * matrix6.Transpose()).Multiply(1.0);
		// Puts the 2-per-corner membrane block into local DOFs 0 and 1 of each 6-wide block, and
		// the 3-per-corner bending block at offset 2, into DOFs 2 to 4. The shear matrix is
		// already 24 by 24 and is added directly.
		this.ScatterBlocks(stiffness, matrix14, 0, 1.0);
		this.ScatterBlocks(stiffness, bendingStiffness, 2, 1.0);
		stiffness = stiffness + shearStiffness;
		// Finds the largest diagonal entry to scale the drilling stiffness. For example, a maximum
		// of 5e6 adds 5.0 to DOF 5 of each corner. If every diagonal entry is below 1e-9, the
		// scale falls back to 1.0, giving 1e-6.
		double num12 = 0.0;
		for (int k = 0; k < 24; k++)
		{
			if (stiffness[k, k] > num12)
			{
				num12 = stiffness[k, k];
			}
		}
		if (num12 < 1E-09)
		{
			num12 = 1.0;
		}
		double num13 = num12 * 1E-06;
		for (int l = 0; l < 4; l++)
		{
			int num14 = l * 6 + 5;
			stiffness[num14, num14] += num13;
		}
		return stiffness;
	}

	/// <summary>
	/// Models the bubble modes 1-xi^2 and 1-eta^2, whose natural derivatives are -2xi and -2eta.
	/// Multiplying by the inverse Jacobian gives x and y derivatives, and the columns are mode 1 in
	/// u, mode 1 in v, mode 2 in u and mode 2 in v.
	/// </summary>
	private MathNet.Numerics.LinearAlgebra.Matrix<double> BuildIncompatibleStrain(double xi, double eta, double[,] inverse)
	{
		double[,] modes = new double[2, 2]
		{
			{ -2.0 * xi, 0.0 },
			{ 0.0, -2.0 * eta }
		};
		double[,] array = new double[2, 2];
		for (int i = 0; i < 2; i++)
		{
			array[0, i] = inverse[0, 0] * modes[0, i] + inverse[0, 1] * modes[1, i];
			array[1, i] = inverse[1, 0] * modes[0, i] + inverse[1, 1] * modes[1, i];
		}
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 4);
		matrix[0, 0] = array[0, 0];
		matrix[1, 1] = array[1, 0];
		matrix[2, 0] = array[1, 0];
		matrix[2, 1] = array[0, 0];
		matrix[0, 2] = array[0, 1];
		matrix[1, 3] = array[1, 1];
		matrix[2, 2] = array[1, 1];
		matrix[2, 3] = array[0, 1];
		return matrix;
	}

	/// <summary>
	/// The local x axis runs from corner 0 to corner 1, and the normal is x crossed with the vector
	/// from corner 0 to corner 3. The local y axis is normal crossed with x. The axes are stored as
	/// rows, so multiplying by the matrix turns a global vector into local components. por, pos and
	/// pot are used as the three coordinates.
	/// </summary>
	private MathNet.Numerics.LinearAlgebra.Matrix<double> BuildLocalAxes(Node2[] corners)
	{
		MathNet.Numerics.LinearAlgebra.Vector<double> vector = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(new double[3]
		{
			corners[0].por,
			corners[0].pos,
			corners[0].pot
		});
		MathNet.Numerics.LinearAlgebra.Vector<double> vector2 = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(new double[3]
		{
			corners[1].por,
			corners[1].pos,
			corners[1].pot
		});
		MathNet.Numerics.LinearAlgebra.Vector<double> vector3 = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(new double[3]
		{
			corners[3].por,
			corners[3].pos,
			corners[3].pot
		});
		MathNet.Numerics.LinearAlgebra.Vector<double> vector4 = (vector2 - vector).Normalize(2.0);
		MathNet.Numerics.LinearAlgebra.Vector<double> vector5 = vector3 - vector;
		MathNet.Numerics.LinearAlgebra.Vector<double> vector6 = this.Cross(vector4, vector5).Normalize(2.0);
		MathNet.Numerics.LinearAlgebra.Vector<double> vector7 = this.Cross(vector6, vector4).Normalize(2.0);
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 3);
		matrix.SetRow(0, vector4);
		matrix.SetRow(1, vector7);
		matrix.SetRow(2, vector6);
		return matrix;
	}

	/// <summary>
	/// Measures each corner from corner 0 along the first two axes, so corner 0 always maps to
	/// (0,0). Any out-of-plane offset of a warped quad is dropped.
	/// </summary>
	private double[,] ProjectToLocal(Node2[] corners, MathNet.Numerics.LinearAlgebra.Matrix<double> axes)
	{
		MathNet.Numerics.LinearAlgebra.Vector<double> vector = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(new double[3]
		{
			corners[0].por,
			corners[0].pos,
			corners[0].pot
		});
		double[,] array = new double[4, 2];
		for (int i = 0; i < 4; i++)
		{
			MathNet.Numerics.LinearAlgebra.Vector<double> vector2 = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(new double[3]
			{
				corners[i].por,
				corners[i].pos,
				corners[i].pot
			}) - vector;
			array[i, 0] = vector2.DotProduct(axes.Row(0));
			array[i, 1] = vector2.DotProduct(axes.Row(1));
		}
		return array;
	}

	/// <summary>
	/// Builds the Jacobian from the shape derivatives and local coordinates, inverts it in closed
	/// form, and maps the derivatives to x and y. For a unit square with corners (0,0), (1,0),
	/// (1,1), (0,1), J is diag(0.5, 0.5), the determinant is 0.25 and the inverse is diag(2, 2).
	/// </summary>
	private void EvaluateJacobian(double xi, double eta, out double determinant, out double[,] derivatives, out double[,] inverse)
	{
		double[,] array = this.ShapeDerivatives(xi, eta);
		double[,] array2 = new double[2, 2];
		for (int i = 0; i < 4; i++)
		{
			array2[0, 0] += array[0, i] * this.localCoordinates[i, 0];
			array2[0, 1] += array[0, i] * this.localCoordinates[i, 1];
			array2[1, 0] += array[1, i] * this.localCoordinates[i, 0];
			array2[1, 1] += array[1, i] * this.localCoordinates[i, 1];
		}
		determinant = array2[0, 0] * array2[1, 1] - array2[0, 1] * array2[1, 0];
		// A determinant smaller than 1e-12 in magnitude, including a small negative one, is
		// replaced by +1e-12, which keeps the inverse finite.
		if (Math.Abs(determinant) < 1E-12)
		{
			determinant = 1E-12;
		}
		double num = 1.0 / determinant;
		double[,] array3 = new double[2, 2]
		{
			{
				array2[1, 1] * num,
				(0.0 - array2[0, 1]) * num
			},
			{
				(0.0 - array2[1, 0]) * num,
				array2[0, 0] * num
			}
		};
		derivatives = new double[2, 4];
		for (int j = 0; j < 4; j++)
		{
			derivatives[0, j] = array3[0, 0] * array[0, j] + array3[0, 1] * array[1, j];
			derivatives[1, j] = array3[1, 0] * array[0, j] + array3[1, 1] * array[1, j];
		}
		inverse = array3;
	}

	/// <summary>
	/// Columns come in (u, v) pairs per corner, and rows are the strains in x, in y, and the
	/// in-plane shear.
	/// </summary>
	private MathNet.Numerics.LinearAlgebra.Matrix<double> BuildMembraneStrain(double[,] derivatives)
	{
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 8);
		for (int i = 0; i < 4; i++)
		{
			matrix[0, 2 * i] = derivatives[0, i];
			matrix[1, 2 * i + 1] = derivatives[1, i];
			matrix[2, 2 * i] = derivatives[1, i];
			matrix[2, 2 * i + 1] = derivatives[0, i];
		}
		return matrix;
	}

	/// <summary>
	/// Each corner takes three columns for its local DOFs 2 to 4. The first column stays zero
	/// because curvature does not depend on the transverse displacement. The rows are the curvature
	/// from the second rotation's x derivative, minus the first rotation's y derivative, and their
	/// mixed combination.
	/// </summary>
	private MathNet.Numerics.LinearAlgebra.Matrix<double> BuildBendingStrain(double[,] derivatives)
	{
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, 12);
		for (int i = 0; i < 4; i++)
		{
			int num = 3 * i;
			matrix[0, num + 2] = derivatives[0, i];
			matrix[1, num + 1] = 0.0 - derivatives[1, i];
			matrix[2, num + 1] = 0.0 - derivatives[0, i];
			matrix[2, num + 2] = derivatives[1, i];
		}
		return matrix;
	}

	/// <summary>
	/// Gives the bilinear shape-function derivatives for corners at (-1,-1), (1,-1), (1,1), (-1,1).
	/// Row 0 is d/dxi and depends only on eta; row 1 is d/deta and depends only on xi.
	/// </summary>
	private double[,] ShapeDerivatives(double xi, double eta)
	{
		return new double[2, 4]
		{
			{
				-0.25 * (1.0 - eta),
				0.25 * (1.0 - eta),
				0.25 * (1.0 + eta),
				-0.25 * (1.0 + eta)
			},
			{
				-0.25 * (1.0 - xi),
				-0.25 * (1.0 + xi),
				0.25 * (1.0 + xi),
				0.25 * (1.0 - xi)
			}
		};
	}

	/// <summary>
	/// Infers the per-corner block size from the source rows divided by four and places each block
	/// into the 6-wide layout at the given offset. For example, with blocks of 3 and offset 2,
	/// corner 1's first row lands in target row 8.
	/// </summary>
	private void ScatterBlocks(MathNet.Numerics.LinearAlgebra.Matrix<double> target, MathNet.Numerics.LinearAlgebra.Matrix<double> source, int offset, double scale)
	{
		int num = source.RowCount / 4;
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				for (int k = 0; k < num; k++)
				{
					for (int l = 0; l < num; l++)
					{
						target[i * 6 + offset + k, j * 6 + offset + l] += scale * source[i * num + k, j * num + l];
					}
				}
			}
		}
	}

	private MathNet.Numerics.LinearAlgebra.Vector<double> Cross(MathNet.Numerics.LinearAlgebra.Vector<double> left, MathNet.Numerics.LinearAlgebra.Vector<double> right)
	{
		return MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(new double[3]
		{
			left[1] * right[2] - left[2] * right[1],
			left[2] * right[0] - left[0] * right[2],
			left[0] * right[1] - left[1] * right[0]
		});
	}

	/// <summary>
	/// Repeats the axes twice per corner, once for the translations in DOFs 0 to 2 and once for the
	/// rotations in DOFs 3 to 5.
	/// </summary>
	private MathNet.Numerics.LinearAlgebra.Matrix<double> BuildTransformation(MathNet.Numerics.LinearAlgebra.Matrix<double> axes, int nodeCount)
	{
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(nodeCount * 6, nodeCount * 6);
		for (int i = 0; i < nodeCount; i++)
		{
			matrix.SetSubMatrix(i * 6, i * 6, axes);
			matrix.SetSubMatrix(i * 6 + 3, i * 6 + 3, axes);
		}
		return matrix;
	}

	/// <summary>
	/// Samples shear strain at the four edge midpoints and interpolates it linearly: the xi
	/// component from the bottom and top edges weighted by (1-eta)/2 and (1+eta)/2, and the eta
	/// component from the left and right edges weighted by (1-xi)/2 and (1+xi)/2. It then maps both
	/// to x and y with the inverse Jacobian. At eta = -1/sqrt(3), the weights are about 0.789 and
	/// 0.211.
	/// </summary>
	private MathNet.Numerics.LinearAlgebra.Matrix<double> BuildShearStrain(double xi, double eta, double[,] inverse)
	{
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(2, 24);
		double num = 0.5 * (1.0 - eta);
		double num2 = 0.5 * (1.0 + eta);
		double num3 = 0.5 * (1.0 - xi);
		double num4 = 0.5 * (1.0 + xi);
		for (int i = 0; i < 4; i++)
		{
			double[] array = this.EdgeShearTerm(i, 0.0, -1.0, true);
			double[] array2 = this.EdgeShearTerm(i, 1.0, 0.0, false);
			double[] array3 = this.EdgeShearTerm(i, 0.0, 1.0, true);
			double[] array4 = this.EdgeShearTerm(i, -1.0, 0.0, false);
			double[] array5 = new double[3];
			double[] array6 = new double[3];
			for (int j = 0; j < 3; j++)
			{
				array5[j] = num * array[j] + num2 * array3[j];
				array6[j] = num3 * array4[j] + num4 * array2[j];
			}
			// The terms fill local DOFs 2, 3 and 4 of the corner: displacement and the two
			// rotations.
			int[] array7 = new int[3]
			{
				i * 6 + 2,
				i * 6 + 3,
				i * 6 + 4
			};
			for (int k = 0; k < 3; k++)
			{
				matrix[0, array7[k]] = inverse[0, 0] * array5[k] + inverse[0, 1] * array6[k];
				matrix[1, array7[k]] = inverse[1, 0] * array5[k] + inverse[1, 1] * array6[k];
			}
		}
		return matrix;
	}

	/// <summary>
	/// For one corner at one sample point, returns the natural derivative of its shape function
	/// along the chosen direction, and the two rotation coefficients minus tangentY times N and
	/// tangentX times N. Here the tangent is the derivative of the local position along that same
	/// direction.
	/// </summary>
	private double[] EdgeShearTerm(int node, double xi, double eta, bool alongXi)
	{
		double[,] array = this.ShapeDerivatives(xi, eta);
		double[] array2 = new double[4];
		array2[0] = 0.25 * (1.0 - xi) * (1.0 - eta);
		array2[1] = 0.25 * (1.0 + xi) * (1.0 - eta);
		array2[2] = 0.25 * (1.0 + xi) * (1.0 + eta);
		array2[3] = 0.25 * (1.0 - xi) * (1.0 + eta);
		double tangentX = 0.0;
		double tangentY = 0.0;
		int num = (!alongXi ? 1 : 0);
		for (int i = 0; i < 4; i++)
		{
			tangentX += array[num, i] * this.localCoordinates[i, 0];
			tangentY += array[num, i] * this.localCoordinates[i, 1];
		}
		return new double[3]
		{
			array[num, node],
			(0.0 - tangentY) * array2[node],
			tangentX * array2[node]
		};
	}

	/// <summary>
	/// Evaluates each member on the given solution column to get element DOF values, multiplies
	/// them by the global-axis stiffness, and adds the matching load column from mass. Register
	/// must have run so that mass exists.
	/// </summary>
	internal double[] ComputeResponse(MathNet.Numerics.LinearAlgebra.Matrix<double> solution, int column)
	{
		MathNet.Numerics.LinearAlgebra.Vector<double> vector = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(24);
		for (int i = 0; i < this.members.Length; i++)
		{
			_ = this.members[i].ColumnIndex;
			vector[i] = this.members[i].Evaluate(solution, column);
		}
		return ((MathNet.Numerics.LinearAlgebra.Matrix<double>)this.denseCache * vector + this.mass.Column(column)).ToArray();
	}

	/// <summary>
	/// Allocates one load column per case count, all zero. Membrane-only elements stop there and
	/// get no loads. Otherwise, each region label whose first item is this element's owner,
	/// compared by reference, adds a uniform load vector to the columns listed under its case name.
	/// </summary>
	internal override void Register(Dictionary<string, List<int>> dcl, int count)
	{
		this.mass = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(24, count);
		if (this.isMembrane)
		{
			return;
		}
		foreach (var item11 in this.solverSettings.GetOwnerModel().Model.regionLabels.Where((ValueTuple<DynamicValue, LoadCaseElement, string, double, NamedItem, double> p) => (object)p.Item1 == this.solverSettings))
		{
			double loadZ = 0.0;
			double loadX = 0.0;
			double loadY = 0.0;
			// The label text picks a unit direction: -1 in the third component, or +1 in the
			// first, second or third. Any other label leaves all three at zero, so its columns
			// gain nothing.
			if (item11.Item3 == StringDecoder.GetString(994827148) || item11.Item3 == StringDecoder.GetString(994827259))
			{
				loadZ = -1.0;
			}
			else if (item11.Item3 == StringDecoder.GetString(994826535) || item11.Item3 == StringDecoder.GetString(994823860))
			{
				loadX = 1.0;
			}
			else if (item11.Item3 == StringDecoder.GetString(994826559) || item11.Item3 == StringDecoder.GetString(994781450))
			{
				loadY = 1.0;
			}
			else if (item11.Item3 == StringDecoder.GetString(994804373) || item11.Item3 == StringDecoder.GetString(994781442))
			{
				loadZ = 1.0;
			}
			double[] nodalLoad = this.ComputeNodalLoad(loadX * item11.Item6, loadY * item11.Item6, loadZ * item11.Item6);
			// The case name must be a key in dcl, or the dictionary lookup throws.
			int[] array = dcl[item11.Item2.ReadName()].ToArray();
			foreach (int num in array)
			{
				for (int i = 0; i < 24; i++)
				{
					this.mass[i, num] += nodalLoad[i];
				}
			}
		}
	}

	/// <summary>
	/// Integrates a uniform load over the real surface with 2-by-2 Gauss points, using the global
	/// corner positions rather than the projected ones. num4 is the area scale, the length of the
	/// cross product of the two surface tangents. For a flat unit square it is 0.25 at each point,
	/// so each corner receives a quarter of each load component. Only translation DOFs 0 to 2 are
	/// loaded, in global directions.
	/// </summary>
	internal double[] ComputeNodalLoad(double loadX, double loadY, double loadZ)
	{
		double[] array = new double[24];
		double num = 1.0 / Math.Sqrt(3.0);
		double[] array2 = new double[2]
		{
			0.0 - num,
			num
		};
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				double num2 = array2[i];
				double num3 = array2[j];
				double[] array3 = new double[4];
				array3[0] = 0.25 * (1.0 - num2) * (1.0 - num3);
				array3[1] = 0.25 * (1.0 + num2) * (1.0 - num3);
				array3[2] = 0.25 * (1.0 + num2) * (1.0 + num3);
				array3[3] = 0.25 * (1.0 - num2) * (1.0 + num3);
				double[,] array4 = this.ShapeDerivatives(num2, num3);
				MathNet.Numerics.LinearAlgebra.Vector<double> vector = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(3);
				MathNet.Numerics.LinearAlgebra.Vector<double> vector2 = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(3);
				for (int k = 0; k < 4; k++)
				{
					MathNet.Numerics.LinearAlgebra.Vector<double> vector3 = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(new double[3]
					{
						this.nodes[k].por,
						this.nodes[k].pos,
						this.nodes[k].pot
					});
					vector += array4[0, k] * vector3;
					vector2 += array4[1, k] * vector3;
				}
				double num4 = this.Cross(vector, vector2).L2Norm();
				for (int l = 0; l < 4; l++)
				{
					int num5 = l * 6;
					array[num5] += array3[l] * loadX * num4;
					array[num5 + 1] += array3[l] * loadY * num4;
					array[num5 + 2] += array3[l] * loadZ * num4;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Applies only when the corners fall on exactly two plan positions, that is, two vertical
	/// edges. Any other shape returns without touching the cache, so an earlier entry stays. Width
	/// comes from the plan distance. For width 4 and thickness 0.2, area is 0.4 and the two inertia
	/// terms are about 0.00133 and 0.133, summed as the torsion input.
	/// </summary>
	internal override void BuildGeometricStiffness(MathNet.Numerics.LinearAlgebra.Matrix<double> solution)
	{
		MathNet.Numerics.LinearAlgebra.Matrix<double> geometric = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(24, 24);
		IGrouping<(double, double), (int Index, Node2 Node)>[] array2 = this.nodes
			.Select((Node2 node, int index) => (Index: index, Node: node))
			.GroupBy(((int Index, Node2 Node) item) => (item.Node.por, item.Node.pos))
			.ToArray();
		if (array2.Length != 2)
		{
			return;
		}
		double num = Math.Sqrt(Math.Pow(array2[1].Key.Item1 - array2[0].Key.Item1, 2.0) + Math.Pow(array2[1].Key.Item2 - array2[0].Key.Item2, 2.0));
		double num2 = num * this.thickness * 0.5;
		double num3 = 0.5 * num * Math.Pow(this.thickness, 3.0) / 12.0;
		double num4 = this.thickness * Math.Pow(0.5 * num, 3.0) / 12.0;
		double num5 = num3 + num4;
		foreach (IGrouping<(double, double), (int Index, Node2 Node)> group in array2)
		{
			if (group.Count() != 2)
			{
				continue;
			}
			(int Index, Node2 Node) tuple = group.OrderBy(((int Index, Node2 Node) entry) => entry.Node.pot).First();
			(int Index, Node2 Node) tuple2 = group.OrderBy(((int Index, Node2 Node) entry) => entry.Node.pot).Last();
			// The axial force is minus the bottom-minus-top vertical displacement from solution
			// column 0, times E times area over height. Only a negative, compressive result is
			// scattered into the matrix.
			double num6 = tuple2.Node.pot - tuple.Node.pot;
			double num7 = (0.0 - (tuple.Node.VerticalDof.Evaluate(solution, 0) - tuple2.Node.VerticalDof.Evaluate(solution, 0))) * this.elasticModulus * num2 / num6;
			MathNet.Numerics.LinearAlgebra.Matrix<double> matrix = this.BuildStabilizationMatrix(num7, num6, num2, num5);
			if (num7 < 0.0)
			{
				this.ScatterNodePair(geometric, matrix, new int[2] { tuple.Index, tuple2.Index });
			}
		}
		// Rotates with the element transformation and overwrites the cache entry for this key,
		// which Assemble then adds on.
		MathNet.Numerics.LinearAlgebra.Matrix<double> value = this.transformation.TransposeThisAndMultiply(geometric * this.transformation);
		this.solverSettings.MatrixCache[(this.cacheKeyA, this.cacheKeyB)] = value;
	}

	/// <summary>
	/// Adds a 12-by-12 two-node matrix into the 24-by-24 element matrix at the 6-wide blocks of the
	/// two given corners.
	/// </summary>
	private void ScatterNodePair(MathNet.Numerics.LinearAlgebra.Matrix<double> target, MathNet.Numerics.LinearAlgebra.Matrix<double> source, int[] nodeIndices)
	{
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				for (int k = 0; k < 6; k++)
				{
					for (int l = 0; l < 6; l++)
					{
						target[nodeIndices[i] * 6 + k, nodeIndices[j] * 6 + l] += source[i * 6 + k, j * 6 + l];
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills a two-node beam pattern with unit axial terms, 1.2 lateral terms, length/10 couplings,
	/// 2L^2/15 and -L^2/30 rotation terms, and a torsion term of torsion over area. It then scales
	/// every entry by 0.7 times force over length in place. For force -100 and length 2, the scale
	/// is -35.
	/// </summary>
	internal MathNet.Numerics.LinearAlgebra.Matrix<double> BuildStabilizationMatrix(double force, double length, double area, double torsion)
	{
		MathNet.Numerics.LinearAlgebra.Matrix<double> matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(12, 12);
		double num = 0.7 * force / length;
		matrix[0, 0] = 1.0;
		matrix[0, 6] = -1.0;
		matrix[1, 1] = 1.2;
		matrix[1, 5] = length / 10.0;
		matrix[1, 7] = -1.2;
		matrix[1, 11] = length / 10.0;
		matrix[2, 2] = 1.2;
		matrix[2, 4] = (0.0 - length) / 10.0;
		matrix[2, 8] = -1.2;
		matrix[2, 10] = (0.0 - length) / 10.0;
		matrix[3, 3] = torsion / area;
		matrix[3, 9] = (0.0 - torsion) / area;
		matrix[4, 2] = (0.0 - length) / 10.0;
		matrix[4, 4] = 2.0 * length * length / 15.0;
		matrix[4, 8] = length / 10.0;
		matrix[4, 10] = (0.0 - length) * length / 30.0;
		matrix[5, 1] = length / 10.0;
		matrix[5, 5] = 2.0 * length * length / 15.0;
		matrix[5, 7] = (0.0 - length) / 10.0;
		matrix[5, 11] = (0.0 - length) * length / 30.0;
		matrix[6, 0] = -1.0;
		matrix[6, 6] = 1.0;
		matrix[7, 1] = -1.2;
		matrix[7, 5] = (0.0 - length) / 10.0;
		matrix[7, 7] = 1.2;
		matrix[7, 11] = (0.0 - length) / 10.0;
		matrix[8, 2] = -1.2;
		matrix[8, 4] = length / 10.0;
		matrix[8, 8] = 1.2;
		matrix[8, 10] = length / 10.0;
		matrix[9, 3] = (0.0 - torsion) / area;
		matrix[9, 9] = torsion / area;
		matrix[10, 2] = (0.0 - length) / 10.0;
		matrix[10, 4] = (0.0 - length) * length / 30.0;
		matrix[10, 8] = length / 10.0;
		matrix[10, 10] = 2.0 * length * length / 15.0;
		matrix[11, 1] = length / 10.0;
		matrix[11, 5] = (0.0 - length) * length / 30.0;
		matrix[11, 7] = (0.0 - length) / 10.0;
		matrix[11, 11] = 2.0 * length * length / 15.0;
		matrix.Multiply(num, matrix);
		return matrix;
	}

	/// <summary>
	/// Looks up the cached geometric matrix once and adds it to the stiffness entry by entry. Each
	/// row and column member expands into weighted leaves, and every leaf pair receives the product
	/// of their weights times the combined entry.
	/// </summary>
	internal override void Assemble(MathNet.Numerics.LinearAlgebra.Matrix<double> global)
	{
		bool hasCached = this.solverSettings.MatrixCache.ContainsKey((this.cacheKeyA, this.cacheKeyB));
		MathNet.Numerics.LinearAlgebra.Matrix<double> value = null;
		if (hasCached)
		{
			value = this.solverSettings.MatrixCache[(this.cacheKeyA, this.cacheKeyB)];
		}
		MathNet.Numerics.LinearAlgebra.Matrix<double> local = (MathNet.Numerics.LinearAlgebra.Matrix<double>)this.denseCache;
		for (int i = 0; i < local.RowCount; i++)
		{
			for (int j = 0; j < local.ColumnCount; j++)
			{
				(double, int, bool)[] array = this.members[i].GetWeightedLeaves(1.0);
				(double, int, bool)[] array2 = this.members[j].GetWeightedLeaves(1.0);
				for (int k = 0; k < array.Length; k++)
				{
					for (int l = 0; l < array2.Length; l++)
					{
						(double, int, bool) tuple = array[k];
						(double, int, bool) tuple2 = array2[l];
						global[tuple.Item2, tuple2.Item2] += tuple.Item1 * tuple2.Item1 * (local[i, j] + (hasCached ? value[i, j] : 0.0));
					}
				}
			}
		}
	}

	/// <summary>
	/// Spreads each load row to the global rows of its member's leaves, scaled by the leaf weights.
	/// It does nothing when Register has not allocated mass.
	/// </summary>
	internal override void Reduce(MathNet.Numerics.LinearAlgebra.Matrix<double> loads)
	{
		if (this.mass != null)
		{
			for (int i = 0; i < this.mass.RowCount; i++)
			{
				(double, int, bool)[] array = this.members[i].GetWeightedLeaves(1.0);
				for (int j = 0; j < this.mass.ColumnCount; j++)
				{
					for (int k = 0; k < array.Length; k++)
					{
						(double, int, bool) valueTuple = array[k];
						loads[valueTuple.Item2, j] += valueTuple.Item1 * this.mass[i, j];
					}
				}
			}
		}
	}

	/// <summary>
	/// This element performs no work for these three hooks.
	/// </summary>
	internal override void SplitDofs(List<WeightedNode> first, List<WeightedNode> second)
	{
	}

	internal override void Finish()
	{
	}

	internal override void ApplyConstraints(MathNet.Numerics.LinearAlgebra.Matrix<double> matrix, IDictionary<PointKey, double> values, bool flag)
	{
	}

	/// <summary>
	/// Returns the corners in the accepted order, which can be a rotation of the order passed in.
	/// </summary>
	internal override Node2[] GetTargets()
	{
		return this.nodes;
	}

	/// <summary>
	/// Returns the largest pot coordinate among the four corners.
	/// </summary>
	internal override double GetTolerance()
	{
		return this.nodes.Max((Node2 node) => node.pot);
	}
}
