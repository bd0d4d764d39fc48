using System;

[Serializable]
internal sealed class DivideExpression : AggregatorBase
{
    internal DivideExpression(ParseContext context, SourceToken token, CalcerInterop.IValueSource left, CalcerInterop.IValueSource right)
        : base(context, token, new CalcerInterop.IValueSource[] { left, right })
    {
    }

    internal override bool TryEvaluate(CalcerInterop.ICalcerHost host, out object result)
    {
        bool ok = true;

        object left;
        // Both operands are always evaluated; a failure only clears ok.
        if (!Operands[0].TryEvaluate(host, out left))
        {
            ok = false;
        }

        object right;
        if (!Operands[1].TryEvaluate(host, out right))
        {
            ok = false;
        }

        // The division runs only when both operands succeeded; operator choice happens at
        // run time from the values' actual types.
        if (!ok)
        {
            result = null;
            return false;
        }
        result = (dynamic)left / (dynamic)right;
        return ok;
    }
}
