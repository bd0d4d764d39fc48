using System;
using System.Windows;
using System.Dynamic;


[Serializable]
sealed class ProductAggregator : AggregatorBase
{
	internal ProductAggregator(ParserToken token, ParserScope scope, params Dialogs.IValueSource[] operands) 
        : base(token, scope, operands)
	{
	}
	internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
	{
		double product = ((double)(1));
		foreach (Dialogs.IValueSource operand in Operands)
		{
			object value;
			if (operand.TryEvaluate(host, out value))
			{
				// Multiplication happens at run time via dynamic, so each operand value must be
				// numeric or convertible; otherwise the binder throws rather than returning false.
				product *= (dynamic)value;
				continue;
			}
			// On failure the result is always 1.0, so callers must check the return value instead
			// of the result.
			result = 1.0-0d+(1-1);
			return false;
		}
		result = ((object)product);
		return (bool)true;
	}
}
