/*
 * Named base class for sources that supply label positions paired with integer ranks.
 */
using System.Collections.Generic;
using System.Linq;

internal abstract class RankedItemSource
{
	private string name;

	internal abstract IEnumerable<(LabelPosition, int)> GetRankedPositions();

	internal RankedItemSource(string name)
	{
		this.name = name;
	}

	internal string GetName()
	{
		return name;
	}

	internal void SetName(string name)
	{
		this.name = name;
	}

	internal (LabelPosition, int) GetFirstRanked()
	{
		// The highest rank wins, and ties go to the highest Z position; First throws if the source
		// yields nothing.
		return GetRankedPositions().OrderBy(entry => -entry.Item2).ThenBy(entry => -entry.Item1.GetPositionZ())
			.First();
	}
}
