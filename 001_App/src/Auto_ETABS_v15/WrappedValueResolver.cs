/*
 * Evaluates a value against the host captured at construction instead of the caller's context,
 * then defers to the base evaluation.
 */
using System;
using System.Linq;
namespace Auto_ETABS_v15 {
[global::System.Serializable]internal sealed class WrappedValueResolver : ValueBase {
    private Dialogs.ICalcerHost wrappedHost;
    internal WrappedValueResolver(ValueContainer owner, ValueToken token, Dialogs.ICalcerHost host, string name, params ValueToken[] arguments) : base(owner, token, name, arguments) {
        wrappedHost = host;
        // A host that is also a ValueContainer gets this value registered through DoAddValue.
        ValueContainer container = host as ValueContainer;
        if (container != null) {
            DoAddValue(container);
        }
    }
    internal override bool TryEvaluate(Dialogs.ICalcerHost context, out object value) {
        Dialogs.ICalcerHost resolvedHost;
        // A ValuePair context keeps its First() part, now paired with the wrapped host; any other
        // context, null included, is replaced outright.
        ValuePair pair = context as ValuePair;
        if (pair != null) {
            resolvedHost = new ValuePair(pair.First(), wrappedHost);
        } else {
            resolvedHost = wrappedHost;
        }
        return base.TryEvaluate(resolvedHost, out value);
    }
}
}
