using System;
using Dialogs;

/// <summary>
/// The "covered" flag (NamedItem3.IsEnabled) of a built-up section, bound to the section's own
/// flag (BuiltUpSection.EnabledLiteral: set true by the constructor and edited in its flag row).
/// The other sections compute this flag from their sizes (RuleEvaluator, ResultEqualityCheck); a
/// built-up section keeps it as the one bool of its own, which the name "binding" fits best.
/// </summary>
[Serializable]
internal sealed class ValidationBinding : ValueSourceBase
{
    protected readonly BuiltUpSection Parameters;

    internal ValidationBinding(CalcerNode owner, CalcerKey key, BuiltUpSection parameters)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Parameters = parameters;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            pair.First();
            pair.Second();
        }
        dynamic enabledValue;
        if (!host.TryGetValue2(BuiltUpSection.EnabledLiteral, out enabledValue))
        {
            result = false;
            return false;
        }
        bool enabled = enabledValue;
        result = enabled;
        return true;
    }
}
