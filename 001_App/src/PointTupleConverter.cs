/*
 * Turns a host into a tuple of x, y and a rounded height. Six values are read, and the failure of
 * any lookup marks the result as failed, but every lookup still runs. The elevation is looked up
 * on a pair built from a source host and the story key.
 */
using System;

[System.Serializable]
sealed class PointTupleConverter : ValueSourceBase
{
	/// <summary>
	/// The base receives false and a decoded string.
	/// </summary>
	internal PointTupleConverter ( CalcerNode owner, CalcerKey key ) : base ( owner, key, false, StringDecoder.GetString ( 994725065 ) )
	{
	}

	internal override bool TryEvaluate ( Dialogs.ICalcerHost host, out object result )
	{
		bool success = true;

		Dialogs.ICalcerHost source;
		// A ValuePair host gives its first element as the source; any other host gets an empty
		// data source with no hosts.
		if ( host is ValuePair pair )
		{
			source = pair.First ();
		}
		else
		{
			source = new EmptyDataSource ( Array.Empty <Dialogs.ICalcerHost> () );
		}

		// A failed lookup only clears success, and the later lookups still run.
		if ( !host.TryGetValue2 ( AnnotationToolCommand.KeyNode1, out object storyKey ) )
		{
			success = false;
		}

		// The cast to dynamic makes the ValuePair constructor overload be picked at run time from
		// storyKey's actual type.
		if ( !new ValuePair ( source, (dynamic) storyKey ).TryGetValue2 ( StoryInfo.Amount, out object elevation ) )
		{
			success = false;
		}

		if ( !host.TryGetValue2 ( DoubleLiteralCalcer.Definition, out object definition ) )
		{
			success = false;
		}

		if ( !host.TryGetValue2 ( BuildingLevel.FirstKey, out object xValue ) )
		{
			success = false;
		}

		if ( !host.TryGetValue2 ( BuildingLevel.SecondKey, out object yValue ) )
		{
			success = false;
		}

		if ( !host.TryGetValue2 ( BuildingLevel.ThirdKey, out object baseValue ) )
		{
			success = false;
		}

		if ( success )
		{
			double x = (double) (dynamic) xValue;
			double y = (double) (dynamic) yValue;
			double scale = (double) (dynamic) definition;
			double offset = (double) (dynamic) baseValue;
			// Example: offset 1.5, scale 3 and elevation 2 give RoundValue(7.5).
			result = (x, y, AnnotationToolCommand.RoundValue ( offset + scale * (double) (dynamic) elevation ));
		}
		else
		{
			// On failure the result is null rather than a partially filled tuple.
			result = default ;
		}

		return success;
	}
}
