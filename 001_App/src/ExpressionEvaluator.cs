/*
 * Computes a value by multiplying an average depth by a rate looked up for the host's shape.
 * TryEvaluate reads the shape and eight numeric or flag inputs from the host, fetches the rate
 * through a ValuePair of a source and the converted shape, then picks one of two depth formulas by
 * the OneWay flag. Every path returns true.
 */
using System;

[Serializable]
internal sealed class ExpressionEvaluator : ValueSourceBase
{
	private CurvedEntity curvedEntity;

	internal ExpressionEvaluator(EvaluatorOwner owner, PropertyKey key, CurvedEntity entity) : base(owner, key, false, StringDecoder.GetString(994725065))
	{
		curvedEntity = entity;
	}

	internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
	{
		Dialogs.ICalcerHost source;
		// A ValuePair host supplies its first element for the rate lookup; any other host gets an
		// empty source built from a zero-length array.
		ValuePair pair = host as ValuePair;
		if (pair != null)
		{
			source = pair.First();
		}
		else
		{
			source = new EmptyDataSource(new Dialogs.ICalcerHost[0]);
		}

		// With no shape, or any other value missing, the item prices as zero but still reports success.
		if (!host.TryGetValue2(CalcElementBase.Shape, out dynamic shape))
		{
			result = 0.0;
			return true;
		}
		ConvertedValue converted = shape;

		if (!new ValuePair(source, converted).TryGetValue(OperatorKind.PrimaryProperty, out dynamic rateValue))
		{
			result = 0.0;
			return true;
		}
		double rate = rateValue;

		if (!host.TryGetValue2(EntityRecord.Spacing, out dynamic depthValue))
		{
			result = 0.0;
			return true;
		}
		double depth = depthValue;

		if (!host.TryGetValue2(CurvedEntity.SlabThickness, out dynamic lowerDepthValue))
		{
			result = 0.0;
			return true;
		}
		double lowerDepth = lowerDepthValue;

		if (!host.TryGetValue2(CurvedEntity.StemWidthTop, out dynamic endOffsetValue))
		{
			result = 0.0;
			return true;
		}
		double endOffset = endOffsetValue;

		if (!host.TryGetValue2(CurvedEntity.StemWidthBottom, out dynamic startOffsetValue))
		{
			result = 0.0;
			return true;
		}
		double startOffset = startOffsetValue;

		if (!host.TryGetValue2(CurvedEntity.RibSpacing1, out dynamic sizeXValue))
		{
			result = 0.0;
			return true;
		}
		double sizeX = sizeXValue;

		if (!host.TryGetValue2(CurvedEntity.RibSpacing2, out dynamic sizeYValue))
		{
			result = 0.0;
			return true;
		}
		double sizeY = sizeYValue;

		if (!host.TryGetValue2(CurvedEntity.OneWay, out dynamic isUniformValue))
		{
			result = 0.0;
			return true;
		}
		bool isUniform = isUniformValue;

		if (!isUniform)
		{
			// Each spacing less startOffset gives a side of the removed volume; the swap keeps
			// shortSide no larger than longSide, so WedgeVolume's length difference is never
			// negative.
			double shortSide = sizeX - startOffset;
			double longSide = sizeY - startOffset;
			if (shortSide > longSide)
			{
				double swap = shortSide;
				shortSide = longSide;
				longSide = swap;
			}
			double depthDifference = depth - lowerDepth;
			double averageDepth;
			// Equal offsets remove a box and skip the wedge branch's division by zero; sizeX =
			// sizeY = 1, offsets 0.2, depth 0.3, lowerDepth 0.1 remove 0.128, giving averageDepth
			// 0.172.
			if (startOffset == endOffset)
			{
				double removed = shortSide * longSide * depthDifference;
				averageDepth = (depth * sizeX * sizeY - removed) / (sizeX * sizeY);
			}
			else
			{
				// Sloped sides: removal is an outer wedge minus an inner one, shrunk by the offset
				// difference and lowered by depthDifference.
				double wedgeHeight = shortSide * depthDifference / (endOffset - startOffset);
				double outerWedge = WedgeVolume(shortSide, longSide, wedgeHeight);
				double innerWedge = WedgeVolume(shortSide - endOffset + startOffset, longSide - endOffset + startOffset, wedgeHeight - depthDifference);
				double removed = outerWedge - innerWedge;
				averageDepth = (depth * sizeX * sizeY - removed) / (sizeX * sizeY);
			}
			result = averageDepth * rate;
		}
		else
		{
			// With lowerDepth 0.1, depth 0.3, offsets 0.2 and 0.1 and sizeX 0.6, the rate is
			// multiplied by 0.1 + 0.2·0.15/0.6 = 0.15.
			double remainingDepth = depth - lowerDepth;
			result = lowerDepth * rate + remainingDepth * (endOffset + startOffset) / 2.0 / sizeX * rate;
		}
		return true;
	}

	/// <summary>
	/// A square-based pyramid over shortSide plus a triangular prism along the remaining length.
	/// </summary>
	private double WedgeVolume(double shortSide, double longSide, double height)
	{
		return shortSide * shortSide * height / 3.0 + (longSide - shortSide) * (shortSide * height / 2.0);
	}
}
