/*
 * Defines a calculator item with one text label and six boolean options, each bound to a
 * MemberInfoGetting descriptor whose value type is bool. The constructor takes its host key from
 * e.GetKey06(), then stores the label text and the six flags. It also keeps a separate flag,
 * deletionActivation, which never becomes a bound value. RegisterChildren calls the seven Build
 * methods in a fixed sequence, and every one of them passes deletionActivation as the same view
 * argument. As a result, one constructor flag sets that view argument for the label and all six
 * options together.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class DynamicResult11 : CalcerBase
{
    /// <summary>
    /// Taken from constructor argument m. It is read only when views are built, and it is passed
    /// unchanged as the fourth argument of every GetOrCreate call in this class.
    /// </summary>
    private bool deletionActivation;

    /// <summary>
    /// The arguments map to members by position: i goes to ItemCountKey, and p, r, s, x, y, z go to
    /// the six options in declaration order. The flag m is kept apart and is never stored as a
    /// calculator value.
    /// </summary>
    internal DynamicResult11(DM_Module pm, AnnotationToolCommand e, string i, bool m, bool p, bool r, bool s, bool x, bool y, bool z) : base(pm, e, e.GetKey06())
    {
        deletionActivation = m;
        // ItemCountKey is declared in CalcerKeys2 rather than in this class, so its descriptor is
        // shared with other item types.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, i);
        SetCalcerLiteral(deletionPermitOfAll, false, p);
        SetCalcerLiteral(resetPassworld, false, r);
        SetCalcerLiteral(resetPermissio, false, s);
        SetCalcerLiteral(allowlock, false, x);
        SetCalcerLiteral(resestFiles, false, y);
        SetCalcerLiteral(OptionSix, false, z);
    }

    /// <summary>
    /// All six option descriptors differ only in the decoded strings they are given. Each one is
    /// registered under typeof(DynamicResult11) with value type bool, so the constructor must store
    /// a bool for each.
    /// </summary>
    internal static readonly MemberInfoGetting deletionPermitOfAll = new MemberInfoGetting(typeof(DynamicResult11), 
                                                                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994642333)), StringDecoder.GetString(994658656), string.Empty, StringDecoder.GetString(994640366), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly MemberInfoGetting resetPassworld = new MemberInfoGetting(typeof(DynamicResult11), 
                                                                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994642358)), StringDecoder.GetString(994658785), string.Empty, StringDecoder.GetString(994640366), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly MemberInfoGetting resetPermissio = new MemberInfoGetting(typeof(DynamicResult11), 
                                                                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994642027)), StringDecoder.GetString(994658385), string.Empty, StringDecoder.GetString(994640366), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly MemberInfoGetting allowlock = new MemberInfoGetting(typeof(DynamicResult11), 
                                                                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994641948)), StringDecoder.GetString(994642296), string.Empty, StringDecoder.GetString(994640366), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly MemberInfoGetting resestFiles = new MemberInfoGetting(typeof(DynamicResult11), 
                                                                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994641969)), StringDecoder.GetString(994642234), string.Empty, StringDecoder.GetString(994640366), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly MemberInfoGetting OptionSix = new MemberInfoGetting(typeof(DynamicResult11), 
                                                                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994642154)), StringDecoder.GetString(994642420), string.Empty, StringDecoder.GetString(994640366), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    /// <summary>
    /// After the base registration, views are implanted label first and then options one to six.
    /// This matches the order in which the constructor seeds them.
    /// </summary>
    protected override void RegisterChildren(Dictionary<object, IPropertyItem> dic)
    {
        base.RegisterChildren(dic);
        implant(BuildLabelView());
        implant(BuildOptionOneView());
        implant(BuildOptionTwoView());
        implant(BuildOptionThreeView());
        implant(BuildOptionFourView());
        implant(BuildOptionFiveView());
        implant(BuildOptionSixView());
    }
    internal AlignmentProperty BuildLabelView()
    {
        // The label uses ColumnMode.Default and leaves the eighth and eleventh flags false,
        // whereas every option view sets both of them to true.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, deletionActivation, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.StaticText, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty BuildOptionOneView()
    {
        // The six option builders are identical apart from their descriptor. A change to one
        // argument list has to be repeated in the other five to keep the options consistent.
        return AlignmentProperty.GetOrCreate(deletionPermitOfAll, deletionPermitOfAll, this, deletionActivation, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.StaticText, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty BuildOptionTwoView()
    {
        return AlignmentProperty.GetOrCreate(resetPassworld, resetPassworld, this, deletionActivation, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.StaticText, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty BuildOptionThreeView()
    {
        return AlignmentProperty.GetOrCreate(resetPermissio, resetPermissio, this, deletionActivation, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.StaticText, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty BuildOptionFourView()
    {
        return AlignmentProperty.GetOrCreate(allowlock, allowlock, this, deletionActivation, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.StaticText, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty BuildOptionFiveView()
    {
        return AlignmentProperty.GetOrCreate(resestFiles, resestFiles, this, deletionActivation, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.StaticText, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty BuildOptionSixView()
    {
        // The last option view takes the same deletionActivation argument as the rest. Flipping m
        // in the constructor therefore changes all seven views at once.
        return AlignmentProperty.GetOrCreate(OptionSix, OptionSix, this, deletionActivation, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.StaticText, null, false, null, false, HorizontalAlignment.Left);
    }
}
