/*
 * Models a weighted tree in which each leaf reads one column value and each inner node is a
 * weighted sum of its children. AssignIndex numbers leaves and other nodes in two separate lists.
 * Evaluate walks the tree to combine the column values, and GetWeightedLeaves flattens it into a
 * product of weights for each leaf.
 */
using System.Linq;

using System.Collections.Generic;

internal sealed class WeightedNode
{
	internal bool IsEmpty;

	internal bool IsTerminal;

	internal int Id;

	internal WeightedNode[] Children;

	internal double[] Weights;

	internal int ColumnIndex;

	public WeightedNode(bool isEmpty, bool isTerminal, int id)
	{
		IsEmpty = isEmpty;
		IsTerminal = isTerminal;
		Id = id;
	}

	internal int[] GetColumnIndices()
	{
		// Empty nodes contribute no columns. A node with null or zero children yields its own
		// index.
		if (IsEmpty)
		{
			return new int[0];
		}
		if (Children == null || !CollectionHelpers.HasAny(Children))
		{
			return new int[1] { ColumnIndex };
		}
		return Children.SelectMany((WeightedNode child) => child.GetColumnIndices()).ToArray();
	}

	internal (double, int, bool)[] GetWeightedLeaves(double scale)
	{
		if (IsEmpty)
		{
			return new (double, int, bool)[0];
		}
		if (Children == null)
		{
			return new (double, int, bool)[1]
			{
				(scale, ColumnIndex, IsTerminal)
			};
		}
		// Each child's scale is the parent's scale times that child's weight, so from scale 1,
		// weights 0.5 and then 0.4 give the leaf 0.2.
		return Children.SelectMany((WeightedNode child, int index) => Children[index].GetWeightedLeaves(scale * Weights[index])).ToArray();
	}

	internal void AssignIndex(List<WeightedNode> leaves, List<WeightedNode> others)
	{
		// Empty and inner nodes are numbered in others, and leaves in leaves, so a ColumnIndex
		// only has meaning within its own list.
		if (IsEmpty || Children != null)
		{
			ColumnIndex = others.Count;
			others.Add(this);
		}
		else
		{
			ColumnIndex = leaves.Count;
			leaves.Add(this);
		}
	}

	internal double Evaluate(MathNet.Numerics.LinearAlgebra.Matrix<double> matrix, int column)
	{
		return Evaluate((MathNet.Numerics.LinearAlgebra.Vector<double>)matrix.Column(column));
	}

	internal double Evaluate(MathNet.Numerics.LinearAlgebra.Vector<double> values)
	{
		if (IsEmpty)
		{
			return 0.0;
		}
		if (Children == null)
		{
			return values[ColumnIndex];
		}
		// For weights {2, 3} over leaves reading 1 and 4, the sum is 2*1 + 3*4 = 14.
		double sum = 0.0;
		for (int i = 0; i < Children.Length; i++)
		{
			sum += Weights[i] * Children[i].Evaluate(values);
		}
		return sum;
	}

	internal double Evaluate(MathNet.Numerics.LinearAlgebra.Vector<double> values, Dictionary<int, int> indexMap)
	{
		if (IsEmpty)
		{
			return 0.0;
		}
		if (Children == null)
		{
			// The map translates the stored index to a position in values, so an index missing
			// from the map throws.
			return values[indexMap[ColumnIndex]];
		}
		double sum = 0.0;
		for (int i = 0; i < Children.Length; i++)
		{
			sum += Weights[i] * Children[i].Evaluate(values, indexMap);
		}
		return sum;
	}
}
