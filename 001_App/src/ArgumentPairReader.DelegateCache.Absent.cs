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

		/// <summary>The name of the column a text row belongs to.</summary>
		internal string GetFirstLabel((string, string, double, string, double, string) b)
		{
			return b.Item1;
		}
	}
}
