using System;
using Dialogs;

[Serializable]
internal sealed class PositionSolver : ValueCalculator
{
	internal PositionSolver(CalcerNode owner, ValueKey key) : base(owner, key, false, StringDecoder.GetString(994725065))
	{
	}

	/// <summary>
	/// Reads eight values from the host; if any one is missing it returns false with a null result,
	/// otherwise an (x, y, rounded z) tuple.
	/// </summary>
	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		// Every lookup runs even after one fails, so found ends false if any value is absent.
		bool found = true;
		if (!host.TryGetValue2(ValueKeys.CenterX, out dynamic centerX))
			found = false;
		if (!host.TryGetValue2(ValueKeys.CenterY, out dynamic centerY))
			found = false;
		if (!host.TryGetValue2(ValueKeys.Elevation, out dynamic elevation))
			found = false;
		if (!host.TryGetValue2(ValueKeys.HalfSpan, out dynamic halfSpan))
			found = false;
		if (!host.TryGetValue2(ValueKeys.Rise, out dynamic rise))
			found = false;
		if (!host.TryGetValue2(BuildingLevel.PointX, out dynamic pointX))
			found = false;
		if (!host.TryGetValue2(BuildingLevel.PointY, out dynamic pointY))
			found = false;
		if (!host.TryGetValue2(BuildingLevel.PointZ, out dynamic pointZ))
			found = false;

		if (!found)
		{
			result = null;
			return false;
		}

		// When the rise exceeds the half span, no arc height is added, only the elevation.
		if (rise > halfSpan)
		{
			result = ((double)pointX, (double)pointY, AnnotationToolCommand.RoundValue((double)pointZ + (double)elevation));
			return true;
		}

		// Radius of the circular arc with this half chord and rise: half span 4, rise 2 gives
		// (16+4)/4 = 5.
		double radius = (Math.Pow(halfSpan, 2d) + Math.Pow(rise, 2d)) / (2d * rise);
		if (found)
		{
			double distance = Math.Sqrt(Math.Pow(centerX - pointX, 2d) + Math.Pow(centerY - pointY, 2d));
			double height = 0d;
			// Points beyond the half span get zero height.
			if (distance <= halfSpan)
			{
				double chord = Math.Sqrt(Math.Pow(radius, 2d) - Math.Pow(distance, 2d));
				// Arc height above the chord line: with radius 5 and rise 2, distance 0 gives 5-3
				// = 2 and distance 4 gives 3-3 = 0.
				height = chord - (radius - rise);
			}
			result = ((double)pointX, (double)pointY, AnnotationToolCommand.RoundValue((double)pointZ + (double)elevation + height));
		}
		else
		{
			result = null;
		}
		return found;
	}
}
