/*
 * Defines a calculation node that passes the command's GetKey06() host to its base. It holds a
 * name, three lengths (width, height, depth) and a NumberOption, all seeded in the constructor.
 * RegisterChildren turns these five values into property rows through the Create*View methods.
 * Each of those methods passes the same readOnly flag, so the rows are all editable or all locked
 * together. The length columns use AnnotationToolCommand.LengthUnit. The option column is a combo
 * box over NumberOption.GetValues().
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class DynamicResult25 : CalcerBase
{
    /// <summary>
    /// Set only in the constructor and passed to every Create*View factory, so all five rows share
    /// one read-only state.
    /// </summary>
    private bool readOnly;

    internal DynamicResult25(Context context, AnnotationToolCommand command, string name, bool readOnly)
        : base(context, command, new ICalcerHost[] { command.GetKey06() })
    {
        this.readOnly = readOnly;
        // The name argument is stored under CalcerKeys2.ItemCountKey, the same key that
        // CreateNameView binds its row to.
        this.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        // The lengths start at 0 and the option at NumberKind.None, so every row has a value
        // before the first edit.
        this.SetCalcerLiteral(WidthColumn, false, 0);
        this.SetCalcerLiteral(HeightColumn, false, 0);
        this.SetCalcerLiteral(DepthColumn, false, 0);
        this.SetCalcerLiteral(LabelColumn, false, new NumberOption(NumberKind.None));
    }

    /// <summary>
    /// Static column descriptors shared by every instance; each length column is a TypedValueNode
    /// tied to LengthUnit, while LabelColumn below is a plain Calcer typed as NumberOption.
    /// </summary>
    internal static readonly TypedValueNode WidthColumn = new TypedValueNode(typeof(DynamicResult25),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994635584)), StringDecoder.GetString(994653727), string.Empty, StringDecoder.GetString(994635637), null),
        AnnotationToolCommand.LengthUnit, null, null);

    internal static readonly TypedValueNode HeightColumn = new TypedValueNode(typeof(DynamicResult25),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994635544)), StringDecoder.GetString(994653825), string.Empty, StringDecoder.GetString(994635637), null),
        AnnotationToolCommand.LengthUnit, null, null);

    internal static readonly TypedValueNode DepthColumn = new TypedValueNode(typeof(DynamicResult25),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994635725)), StringDecoder.GetString(994654546), string.Empty, StringDecoder.GetString(994635637), null),
        AnnotationToolCommand.LengthUnit, null, null);

    internal static readonly Calcer LabelColumn = new Calcer(typeof(DynamicResult25),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994635750)), StringDecoder.GetString(994654324), string.Empty, StringDecoder.GetString(994635637), null),
        typeof(NumberOption), null, false, false);

    /// <summary>
    /// Row order follows these calls (name, width, height, depth, option) and comes after whatever
    /// the base class registers.
    /// </summary>
    protected override void RegisterChildren(Dictionary<object, IPropertyItem> items)
    {
        base.RegisterChildren(items);
        this.AddProperty(this.CreateNameView());
        this.AddProperty(this.CreateWidthView());
        this.AddProperty(this.CreateHeightView());
        this.AddProperty(this.CreateDepthView());
        this.AddProperty(this.CreateLabelView());
    }

    /// <summary>
    /// Binds the name row to ItemCountKey for both key arguments and aligns its text to the left.
    /// </summary>
    internal AlignmentProperty CreateNameView()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, this.readOnly, true, ColumnMode.Default,
            false, false, false, false, false, this.GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, HorizontalAlignment.Left);
    }

    /// <summary>
    /// The three length views differ only in the column they bind and share identical flags, so
    /// keeping them consistent means editing all three together.
    /// </summary>
    internal DoublePropertyItem CreateWidthView()
    {
        return DoublePropertyItem.GetOrCreate(WidthColumn, WidthColumn, this, this.readOnly, true, ColumnMode.Default,
            false, true, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateHeightView()
    {
        return DoublePropertyItem.GetOrCreate(HeightColumn, HeightColumn, this, this.readOnly, true, ColumnMode.Default,
            false, true, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateDepthView()
    {
        return DoublePropertyItem.GetOrCreate(DepthColumn, DepthColumn, this, this.readOnly, true, ColumnMode.Default,
            false, true, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal CalcItem<NumberOption> CreateLabelView()
    {
        // A ComboBox column over NumberOption.GetValues() makes the user pick from that fixed set
        // instead of typing a value.
        return CalcItem<NumberOption>.GetOrCreate(false, LabelColumn, LabelColumn, this, this.readOnly, true, NumberOption.GetValues(), ColumnMode.ComboBox,
            false, true, false, false, true, this.GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null);
    }
}
