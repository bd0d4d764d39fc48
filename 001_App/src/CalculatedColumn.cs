/*
 * Defines a numeric calculated column: a ConvertedValue whose type is Number with no unit system,
 * and which keeps its computed result under its own node. The full constructor sets range, step
 * and precision through the base class, then fills in the label and the value. The copy
 * constructor serves Duplicate. RegisterMembers adds the value view after the base views.
 * IsVisible depends on what kind of source backs the status column.
 */
using System;
using Dialogs;

[Serializable]
internal sealed partial class CalculatedColumn : ConvertedValue
{
    /// <summary>
    /// Seeds the label and the computed value as literals, then wraps the status column's calcer in
    /// an ItemActionCommand; the wrapper is not stored here.
    /// </summary>
    internal CalculatedColumn(CalcerNode parent, AnnotationToolCommand owner, string name, double minimum, double maximum, double step, double precision, double calculatedValue) : base(parent, owner, name, new CalcerTypeCode(CalcerTypeCodeValue.Number), new CalcerUnitSystem(CalcerUnitSystemValue.None), true, true, minimum, maximum, step, precision)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994624922));
        SetCalcerLiteral(CalculatedColumnInfo, false, (object)calculatedValue);
        new ItemActionCommand(GetCalcer(ConvertedValue.StatusColumn, false), ConvertedValue.StatusColumn);
    }

    /// <summary>
    /// Builds the column from an existing CalcerBase rather than from explicit limits; Duplicate
    /// relies on this.
    /// </summary>
    internal CalculatedColumn(CalcerNode parent, AnnotationToolCommand owner, string name, CalcerBase source) : base(parent, owner, name, source)
    {
    }

    /// <summary>
    /// Node under which the computed double is stored, grouped under
    /// AnnotationToolCommand.Calculated.
    /// </summary>
    internal static readonly TypedValueNode CalculatedColumnInfo = new TypedValueNode(typeof(CalculatedColumn), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995075414)), StringDecoder.GetString(994822358), string.Empty, StringDecoder.GetString(995075339), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Calculated, null, null);

    internal override void EnsureDefaults()
    {
        base.EnsureDefaults();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsCalculated()
    {
        return true;
    }

    internal override void Duplicate()
    {
        // The copy's name is the current name plus a suffix, made unique within the parent
        // collection with a counter starting at 1; the new object is not kept here.
        new CalculatedColumn(GetParent(), GetCommand(), AnnotationToolCommand.MakeUniqueName((CalcerCollection<ConvertedValue>)(object)GetParent(), GetName() + StringDecoder.GetString(994823885), 1, false, false, string.Empty), this);
    }

    protected override void RegisterMembers(System.Collections.Generic.Dictionary<object, IColumnView> views)
    {
        base.RegisterMembers(views);
        // Added after the base views, so the value view comes last.
        AddColumn(BuildView());
    }

    internal DoublePropertyItem BuildView()
    {
        return DoublePropertyItem.GetOrCreate(CalculatedColumnInfo, CalculatedColumnInfo, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), TextSource, ButtonStyle.Hidden, null, false, null);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override IColumnView CreateStatusControl()
    {
        // Keyed by a tuple pairing StatusColumn with a string, not by the node alone as in
        // BuildView, and it passes true where BuildView passes false in the tenth argument.
        return DoublePropertyItem.GetOrCreate((ConvertedValue.StatusColumn, StringDecoder.GetString(995075386)), ConvertedValue.StatusColumn, this, false, true, ColumnMode.Fill, false, true, false, true, true, GetContext(), TextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal bool IsVisible()
    {
        IValueSource source;
        // Returns false only when a source is found and it is a NumericCell; a missing source
        // counts as visible.
        if (TryGetValueSource(ConvertedValue.StatusColumn, out source) && source is NumericCell)
        {
            return false;
        }
        return true;
    }
}
