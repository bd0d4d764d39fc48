/*
 * Defines a KeyNames node that sets KeyNames.Damage_Summary_Graph to true when constructed. It
 * adds a filter view and the filtered items after the base class's children, and reports its value
 * kind as Container.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class ContainerNode2 : KeyNames
{
    internal ContainerNode2(Context context, AnnotationToolCommand command, string name)
        : base(context, command, name)
    {
        this.SetCalcerLiteral(KeyNames.Damage_Summary_Graph, false, true);
    }

    protected override void RegisterChildren(Dictionary<object, IPropertyItem> items)
    {
        base.RegisterChildren(items);
        this.AddProperty(this.BuildFilterView());
        this.AddProperty(this.GetFilteredItems());
    }

    internal override ValueKind CreateValueNode()
    {
        return ValueKind.Container;
    }
}
