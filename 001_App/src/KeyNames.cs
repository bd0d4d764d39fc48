/*
 * Defines an abstract calculator item with a label, a choice of ConvertedValue records and a
 * boolean summary flag. Derived classes must supply CreateValueNode. The constructor seeds the
 * label and the record choice, but not the boolean. The override of RegisterChildren adds nothing
 * beyond the base registration, so the two views built here appear only if other code implants
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dialogs;

[Serializable]
internal abstract class KeyNames : CalcerBase
{
    protected override void RegisterChildren(Dictionary<object, IPropertyItem> dic)
    {
        base.RegisterChildren(dic);
    }

    /// <summary>
    /// Abstract, so every concrete subclass decides which ValueKind node it produces.
    /// </summary>
    internal abstract ValueKind CreateValueNode();
    /// <summary>
    /// GetCommand() is called after the base constructor has run, and its GetRecordSet() result
    /// becomes the initial damageChain value.
    /// </summary>
    internal KeyNames(DM_Module pm, AnnotationToolCommand e, string i) : base(pm, e, e.GetKey06())
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, i);
        SetCalcerLiteral(damageChain, false, GetCommand().GetRecordSet());
    }

    internal static readonly MemberInfoGetting damageChain = new MemberInfoGetting(typeof(KeyNames),
                                                                                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994676734)), StringDecoder.GetString(994796004), StringDecoder.GetString(994784327), StringDecoder.GetString(994764356), default((bool, byte, byte, byte, byte)?)),
                                                                                   typeof(ConvertedValue),
                                                                                   null, false, false);
    /// <summary>
    /// Damage_Summary_Graph is never given a value by the constructor here. Its starting value is
    /// whatever the base class supplies for an unset member.
    /// </summary>
    internal static readonly MemberInfoGetting Damage_Summary_Graph = new MemberInfoGetting(typeof(KeyNames),
                                                                                      new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994676627)), StringDecoder.GetString(994676292), StringDecoder.GetString(994676326), StringDecoder.GetString(994764356), default((bool, byte, byte, byte, byte)?)),
                                                                                      typeof(bool),
                                                                                      null, false, false);

    /// <summary>
    /// Only calc-list entries that are ConcreteMaterial (the kind of the GetRecordSet() default) are offered as check-box choices;
    /// every other kind is filtered out here.
    /// </summary>
    internal CalcItem<ConvertedValue> GetFilteredItems()
    {
        // Where is deferred, so the type test runs each time the view enumerates its choices. It
        // filters the list BuildCalcList returned at this call.
        return CalcItem<ConvertedValue>.GetOrCreate(false, damageChain, damageChain, this, false, true, GetCommand().BuildCalcList().Where(b => b is ConcreteMaterial), ColumnMode.CheckBox, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.StaticText, null, false, null);
    }
    internal AlignmentProperty BuildFilterView()
    {
        // Unlike GetFilteredItems, this view uses ColumnMode.Default and leaves its later boolean
        // flags false.
        return AlignmentProperty.GetOrCreate(Damage_Summary_Graph, Damage_Summary_Graph, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.StaticText, null, false, null, false, HorizontalAlignment.Left);
    }
}
