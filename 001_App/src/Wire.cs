/*
 * Records an origin point, two plan items and a list of item and flag pairs. The constructor seeds
 * that list with one pair, and callers can add more because the list stays mutable.
 */
using System;
using System.Collections.Generic;

internal sealed class Wire
{
	public Wire(double originX, double originY, FramePlanItem item, bool flag, FramePlanItem first, FramePlanItem second)
	{
		this.originX = originX;
		this.originY = originY;
		this.entries = new List<ValueTuple<FramePlanItem, bool>>(new ValueTuple<FramePlanItem, bool>[]
		{
			new ValueTuple<FramePlanItem, bool>(item, flag)
		});
		this.first = first;
		this.second = second;
	}

	internal double originX;

	internal double originY;

	internal List<ValueTuple<FramePlanItem, bool>> entries;

	internal FramePlanItem first;

	internal FramePlanItem second;
}
