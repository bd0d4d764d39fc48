using System.Linq;
using devDept.Geometry;

internal sealed partial class ArgumentPairReader {
	/// <summary>
	/// The cached lambdas of the reader that no other file holds, each written from the query that uses it.
	/// </summary>
	private sealed partial class DelegateCache
	{
		/// <summary>A plan position shared by exactly two corners (a vertical face has two such).</summary>
		internal bool HasTwoPoints(IGrouping<(double X, double Y), Point3D> b)
		{
			return b.Count() == 2;
		}

		/// <summary>Stories are visited in their order.</summary>
		internal int GetCountA(StoryInfo b)
		{
			return b.GetOrder();
		}

		/// <summary>A located point keyed by its divider index (Item5); the area goes to the point with the greatest key.</summary>
		internal (int, (double, double, BuildingLevel, BuildingElement, int)) KeyByItem5((double, double, BuildingLevel, BuildingElement, int) b)
		{
			return (b.Item5, b);
		}

		internal int GetKey((int, (double, double, BuildingLevel, BuildingElement, int)) b)
		{
			return b.Item1;
		}

		/// <summary>The same keying for the foundation mats.</summary>
		internal (int, (double, double, BuildingLevel, BuildingElement, int)) PairByIndex((double, double, BuildingLevel, BuildingElement, int) b)
		{
			return (b.Item5, b);
		}

		internal int GetPairKey((int, (double, double, BuildingLevel, BuildingElement, int)) b)
		{
			return b.Item1;
		}

		/// <summary>The name of the column a text row belongs to.</summary>
		internal string GetFirstLabel((string, string, double, string, double, string) b)
		{
			return b.Item1;
		}
	}
}
