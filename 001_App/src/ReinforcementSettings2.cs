/*
 * Holds one settings entity whose values live in calculated properties, each registered once per
 * type as a static descriptor. The constructor takes its scope and a lookup table from an
 * AnnotationToolCommand and seeds every property with a literal default. BuildItems later turns
 * those properties into editor items through the Create methods. All of those methods pass the
 * same GetContext() and CaseTextSource, so the items share one context. The command is kept so the
 * value item can query the command's list when items are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class ReinforcementSettings2 : EntityBase
{
    /// <summary>
    /// Kept after construction because CreateValueItem needs command.BuildCalcList() each time
    /// items are built, not only in the constructor.
    /// </summary>
    private AnnotationToolCommand command;

    /// <summary>
    /// The base receives the command's allies cast to CalcerScope, fresh options and an empty host
    /// array. The static keys below are initialized before this body reads them, since C# runs
    /// static field initializers before they are first used.
    /// </summary>
    internal ReinforcementSettings2(AnnotationToolCommand b)
        : base((CalcerScope)b.allies, new CalcerOptions(), Array.Empty<ICalcerHost>())
    {
        command = b;
        // The value property starts as the command's lookup table, so its default follows the
        // command this entity was made from.
        SetCalcerLiteral(ValueKey, false, b.GetLookupTable());
        // The d suffix makes this a double literal, matching the numeric DoublePropertyItem that
        // CreateFactorItem binds to FactorNode.
        SetCalcerLiteral(FactorNode, false, 2d);
        SetCalcerLiteral(Label1Key, false, StringDecoder.GetString2(994797351));
        SetCalcerLiteral(Label2Key, false, StringDecoder.GetString2(994748276));
        SetCalcerLiteral(Flag1Key, false, false);
        SetCalcerLiteral(Flag2Key, false, false);
        // The section state starts as a SectionState built with SectionKind.Collapsed;
        // CreateStateItem offers SectionState.GetValues() as the alternatives.
        SetCalcerLiteral(StateKey, false, new SectionState(SectionKind.Collapsed));
        SetCalcerLiteral(Label3Key, false, StringDecoder.GetString2(994748174));
        SetCalcerLiteral(Label4Key, false, StringDecoder.GetString2(994748162));
        SetCalcerLiteral(Label5Key, false, StringDecoder.GetString2(994797351));
        SetCalcerLiteral(Label6Key, false, StringDecoder.GetString2(994748162));
    }

    /// <summary>
    /// Each key ties a descriptor to this type and a value type. Here the type is ConvertedValue,
    /// which matches the lookup table default and the CalcItem&lt;ConvertedValue&gt; built for it.
    /// </summary>
    internal static readonly CalcerProperty ValueKey = new CalcerProperty(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994748182)), StringDecoder.GetString2(994796004), StringDecoder.GetString2(994784327), StringDecoder.GetString2(994748363), null), typeof(ConvertedValue), null, false, false);
    /// <summary>
    /// Unlike the other keys, the factor is a TypedValueNode built with
    /// AnnotationToolCommand.Literal. Its ResourceKey uses 12 where every other key uses 11.
    /// </summary>
    internal static readonly TypedValueNode FactorNode = new TypedValueNode(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString2(994748398)), StringDecoder.GetString2(994815396), StringDecoder.GetString2(994784846), StringDecoder.GetString2(994748363), null), AnnotationToolCommand.Literal, null, null);
    internal static readonly CalcerProperty StateKey = new CalcerProperty(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994748291)), StringDecoder.GetString2(994810521), StringDecoder.GetString2(994830809), StringDecoder.GetString2(994748363), null), typeof(SectionState), null, false, false);
    /// <summary>
    /// The six label keys are typed string and pass string.Empty in the third descriptor slot,
    /// where the value, state and flag keys pass a decoded string.
    /// </summary>
    internal static readonly CalcerProperty Label1Key = new CalcerProperty(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994748340)), StringDecoder.GetString2(994831115), string.Empty, StringDecoder.GetString2(994748009), null), typeof(string), null, false, false);
    internal static readonly CalcerProperty Label2Key = new CalcerProperty(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994747928)), StringDecoder.GetString2(994765081), string.Empty, StringDecoder.GetString2(994748009), null), typeof(string), null, false, false);
    internal static readonly CalcerProperty Label3Key = new CalcerProperty(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994748109)), StringDecoder.GetString2(994748134), string.Empty, StringDecoder.GetString2(994748154), null), typeof(string), null, false, false);
    internal static readonly CalcerProperty Label4Key = new CalcerProperty(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994748053)), StringDecoder.GetString2(994748750), string.Empty, StringDecoder.GetString2(994748154), null), typeof(string), null, false, false);
    internal static readonly CalcerProperty Label5Key = new CalcerProperty(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994748738)), StringDecoder.GetString2(994748791), string.Empty, StringDecoder.GetString2(994748683), null), typeof(string), null, false, false);
    internal static readonly CalcerProperty Label6Key = new CalcerProperty(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994748714)), StringDecoder.GetString2(994748895), string.Empty, StringDecoder.GetString2(994748683), null), typeof(string), null, false, false);
    internal static readonly CalcerProperty Flag1Key = new CalcerProperty(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994748883)), StringDecoder.GetString2(994748804), StringDecoder.GetString2(994748826), StringDecoder.GetString2(994748363), null), typeof(bool), null, false, false);
    internal static readonly CalcerProperty Flag2Key = new CalcerProperty(typeof(ReinforcementSettings2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994748491)), StringDecoder.GetString2(994748540), StringDecoder.GetString2(994748471), StringDecoder.GetString2(994748683), null), typeof(bool), null, false, false);

    /// <summary>
    /// The base items are added first, then ten items in the sequence written. The Flag2 item comes
    /// between the Label2 and Label3 items, and no call to CreateFlag1Item appears here.
    /// </summary>
    protected override void BuildItems(Dictionary<object, CalcerBinding> b)
    {
        base.BuildItems(b);
        AddItem(CreateValueItem());
        AddItem(CreateFactorItem());
        AddItem(CreateStateItem());
        AddItem(CreateLabel1Item());
        AddItem(CreateLabel2Item());
        AddItem(CreateFlag2Item());
        AddItem(CreateLabel3Item());
        AddItem(CreateLabel4Item());
        AddItem(CreateLabel5Item());
        AddItem(CreateLabel6Item());
    }

    internal CalcItem<ConvertedValue> CreateValueItem()
    {
        // The candidates come from the command's calc list. Only entries that are Dimension and
        // whose primary item is not CalcerTypeCodeValue.Text are kept. The query is lazy LINQ, so
        // the filter runs whenever CreateItem enumerates it.
        return CalcItem<ConvertedValue>.CreateItem(false, ValueKey, ValueKey, this, false, true,
            command.BuildCalcList().Where(v => v is Dimension && v.GetPrimaryItem() != CalcerTypeCodeValue.Text),
            ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false,
            StringDecoder.GetString2(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateFactorItem()
    {
        // GetOrCreate suggests the factor item may be reused for FactorNode rather than rebuilt on
        // every BuildItems call.
        return DoublePropertyItem.GetOrCreate(FactorNode, FactorNode, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<SectionState> CreateStateItem()
    {
        // The key passed here is the tuple (1, StateKey), while the value item passes ValueKey
        // itself. Code that looks up this item must use the same tuple form.
        return CalcItem<SectionState>.CreateItem(false, (1, StateKey), StateKey, this, false, true,
            SectionState.GetValues(), ColumnMode.Stretch, false, false, false, false, false, GetContext(), CaseTextSource, false,
            StringDecoder.GetString2(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateLabel1Item()
    {
        // The label items differ from the value, factor and flag items by using ColumnMode.Fixed
        // instead of Stretch. Every label item uses HorizontalAlignment.Left.
        return AlignmentProperty.GetOrCreate(Label1Key, Label1Key, this, false, true, ColumnMode.Fixed, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateLabel2Item()
    {
        return AlignmentProperty.GetOrCreate(Label2Key, Label2Key, this, false, true, ColumnMode.Fixed, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    /// <summary>
    /// CreateLabel3Item through CreateLabel6Item repeat the Label1 pattern and differ only in their
    /// key. A change to the shared arguments has to be made in each of them.
    /// </summary>
    internal AlignmentProperty CreateLabel3Item()
    {
        return AlignmentProperty.GetOrCreate(Label3Key, Label3Key, this, false, true, ColumnMode.Fixed, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateLabel4Item()
    {
        return AlignmentProperty.GetOrCreate(Label4Key, Label4Key, this, false, true, ColumnMode.Fixed, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateLabel5Item()
    {
        return AlignmentProperty.GetOrCreate(Label5Key, Label5Key, this, false, true, ColumnMode.Fixed, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateLabel6Item()
    {
        return AlignmentProperty.GetOrCreate(Label6Key, Label6Key, this, false, true, ColumnMode.Fixed, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateFlag1Item()
    {
        // The flag keys are typed bool but are shown through AlignmentProperty. They set the
        // second and third flags after the column mode to true, where the label items pass false.
        return AlignmentProperty.GetOrCreate(Flag1Key, Flag1Key, this, false, true, ColumnMode.Stretch, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateFlag2Item()
    {
        // Same arguments as CreateFlag1Item except for the key; this is the flag item that
        // BuildItems adds.
        return AlignmentProperty.GetOrCreate(Flag2Key, Flag2Key, this, false, true, ColumnMode.Stretch, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }
}
