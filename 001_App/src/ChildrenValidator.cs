/*
 * Evaluates to true only when every child of the stored element set has a ShowDetails value other
 * than false. Each value is looked up through a pair of the host's first element and the child's
 * item.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class ChildrenValidator : EvaluatorNode
{
    private IElementSet elements;

    internal ChildrenValidator(
        CalcerOwner owner,
        ValueKey key,
        bool flag, IElementSet elementSet) : base(owner, key, flag,
            StringDecoder.GetString(994725065))
    {
        elements = elementSet;
        DoAddValue(elementSet);
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ICalcerHost source;
        if (host is ValuePair pair)
        {
            source = pair.First();
            pair.Second();
        }
        else
        {
            // A host that is not a ValuePair is replaced by an empty source, so lookups run
            // against nothing but the item.
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }
        var succeeded = true;
        result = true;
        foreach (IChild child in elements.GetChildren())
        {
            var item = child.GetItem() as NamedItem3;
            dynamic showDetails;
            if (!((ICalcerHost)new ValuePair(source, item)).TryGetValue2(
                    NamedItem3.ShowDetails, out showDetails))
            {
                // A failed lookup stops the loop and reports an unsuccessful evaluation.
                result = false;
                return false;
            }
            // A false value ends evaluation early with result false but still counts as success;
            // an empty child set yields true.
            if (showDetails == false)
            {
                result = false;
                return true;
            }
        }
        return succeeded;
    }
}
