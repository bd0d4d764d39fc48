/*
 * Defines a load-case item with a boolean flag and a numeric amount property. The constructor
 * seeds its base text, label, flag and amount, then registers the instance in its tool command's
 * source table. Restoring state appends a typed element column plus amount and flag columns built
 * from the two static keys. Creation invalidates the item once base creation has finished.
 * ConvertToResult reads a child descriptor's value back as a result set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class DeleteCommand : SerializedLoadCase
{
    /// <summary>
    /// Defaults are set before DoAddValue, so the source table receives the item with flag false
    /// and amount 0 already in place.
    /// </summary>
    internal DeleteCommand(DesignNode owner, AnnotationToolCommand command, string name, LoadCaseElement loadCase, params ICalcerHost[] hosts) : base(owner, command, name, loadCase, hosts)
    {
        BaseText = StringDecoder.GetString(994652145);
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994652052));
        SetCalcerLiteral(FlagKey, false, false);
        SetCalcerLiteral(AmountKey, false, 0d);
        GetToolCommand().GetSourceTable().DoAddValue(this);
    }
    /// <summary>
    /// Bool-typed property owned by DeleteCommand; the constructor seeds it to false and
    /// CreateFlagColumn passes it as both key arguments.
    /// </summary>
    internal static readonly CalcerProperty FlagKey = new CalcerProperty(typeof(DeleteCommand), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994652089)), StringDecoder.GetString(994651730), string.Empty, StringDecoder.GetString(994652052), default(Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), typeof(bool), null, false, false);
    /// <summary>
    /// Amount column key, measured in AnnotationToolCommand.ReciprocalHertz (the temperature unit).
    /// </summary>
    internal static readonly TypedValueNode AmountKey = new TypedValueNode(typeof(DeleteCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994651661)), StringDecoder.GetString(994823776), StringDecoder.GetString(994651686), StringDecoder.GetString(994652052), default(Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.ReciprocalHertz, null, null);
    internal override void OnCreate(BuildOptions options)
    {
        base.OnCreate(options);
        // As the same hooks end in IKindedElement.AppendChild and Cell3.RegisterState.
        Invalidate();
    }
    /// <summary>
    /// Base columns are restored first; the three columns below are then added after them in this
    /// call order.
    /// </summary>
    protected override void RestoreState(Dictionary<object, IColumnEntry> columns)
    {
        base.RestoreState(columns);
        AddColumn(CreateTypedElement());
        AddColumn(CreateAmountColumn());
        AddColumn(CreateFlagColumn());
    }
    /// <summary>
    /// Uses the same layout arguments as CreateAmountColumn, plus left horizontal alignment.
    /// </summary>
    internal AlignmentProperty CreateFlagColumn()
    {
        return AlignmentProperty.GetOrCreate(FlagKey, FlagKey, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }
    internal DoublePropertyItem CreateAmountColumn()
    {
        return DoublePropertyItem.GetOrCreate(AmountKey, AmountKey, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }
    /// <summary>
    /// The dynamic conversion is bound at run time, so a stored value that is not a DesignResultSet
    /// throws instead of returning null.
    /// </summary>
    internal DesignResultSet ConvertToResult()
    {
        return (dynamic)GetCalcerValue(ChildItem2.Descriptor);
    }
}
