/*
 * An export source whose segments are the building's element rules, read from the main window's
 * building on every call. It returns them as one flat array, and also as a single group holding
 * that same array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class BuildingDataSource : ExportSource
{
	private FilterContext filterContext;

	public BuildingDataSource()
		: base(StringDecoder.GetString(994824524), Guid.NewGuid())
	{
	}

	internal override StoryInfo[] GetSegments()
	{
		List<StoryInfo> list = new List<StoryInfo>();
		list.AddRange(PrilaFens.WinMain.Building.ElementRules);
		return list.ToArray();
	}

	internal override StoryInfo[][] GetSegmentGroups()
	{
		return new List<StoryInfo[]>
		{
			PrilaFens.WinMain.Building.ElementRules.ToArray()
		}.ToArray();
	}
}
