/*
 * Wraps a ComparableItem in a CalcerKey whose result type defaults to double; two keys count as
 * equivalent only when both are this type and their items match by IsSameAs.
 */
using System;

[Serializable]
internal sealed class TypedValueNode : CalcerKey
{
    private ComparableItem innerItem;

    internal TypedValueNode(Type valueType, CalcerDescriptor descriptor, ComparableItem item, FilterContext context = null, Type resultType = null)
        : base(valueType, descriptor, resultType == null ? typeof(double) : resultType, context, false, false)
    {
        innerItem = item;
    }

    internal ComparableItem GetInnerItem()
    {
        return innerItem;
    }

    internal override bool IsEquivalentTo(CalcerKey other)
    {
        TypedValueNode node = other as TypedValueNode;
        // A null or differently typed key fails the cast, so the result is false.
        return node != null && node.innerItem.IsSameAs(innerItem);
    }
}
