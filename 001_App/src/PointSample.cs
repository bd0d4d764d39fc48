/*
 * A calculation node that holds two boolean flags and a start/end pair of numbers, and registers
 * itself in its command's source table when it is built. A constructor flag picks which of two key
 * pairs holds the numbers, and the same flag picks which pair is shown as editable properties.
 * During Visit, both flags being on together is cleared unless checking is skipped. Leave reports
 * an error for that combination under the same condition. Each range property is listed only while
 * its matching flag is on.
 */
using System.Collections.Generic;
using System.Windows;
using Dialogs;

#pragma warning disable CS0108
#pragma warning restore CS0108

#region ctor
[System.Serializable]
internal sealed class PointSample : CalcerBase {

    #region ctor

    /// <summary>
    /// Chooses between the Alt range keys and the plain range keys, both when writing values in the
    /// constructor and when listing properties; nothing after the constructor changes it.
    /// </summary>
    bool useAlternative;
    /// <summary>
    /// When true, Visit and Leave both allow the two flags to be on at the same time.
    /// </summary>
    bool skipFlagCheck;

    /// <summary>
    /// The base node is given exactly one host, taken from command.GetKey06(). The node is added to
    /// the source table only after every literal has been written.
    /// </summary>
    internal PointSample(CalcerNode owner, AnnotationToolCommand command, bool alternative, bool skipCheck, bool first, 
        bool second, double start, double end) : base(owner, command, new ICalcerHost[] { command.GetKey06() }) {

        useAlternative = alternative;
        skipFlagCheck = skipCheck;

        SetCalcerLiteral(FirstFlag, false, first);
        SetCalcerLiteral(SecondFlag, false, second);

        // Example: alternative = true, start = 1.5, end = 3 gives AltRangeStart = 1.5 and
        // AltRangeEnd = 3, while RangeStart and RangeEnd are not written here.
        if (alternative) {
            SetCalcerLiteral(AltRangeStart, false, start);
            SetCalcerLiteral(AltRangeEnd, false, end);
        }
        else {
            SetCalcerLiteral(RangeStart, false, start);
            SetCalcerLiteral(RangeEnd, false, end);
        }

        GetCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// Both flag keys are typed as bool and share the same fourth descriptor argument. They differ
    /// only in their resource key and display string.
    /// </summary>
    internal static readonly CalcerKey FirstFlag = new CalcerKey(
        typeof(PointSample), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994648702)), StringDecoder.GetString(994648595), string.Empty, StringDecoder.GetString(994648639), null), typeof(bool), null, false, false);
    internal static readonly CalcerKey SecondFlag = new CalcerKey(
        typeof(PointSample), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994648778)), StringDecoder.GetString(994648831), string.Empty, StringDecoder.GetString(994648639), null), typeof(bool), null, false, false);

    /// <summary>
    /// Primary nodes take AnnotationToolCommand.GramMeterDegree and alternate nodes take GramDegree. Otherwise the
    /// pairs differ only in their keys.
    /// </summary>
    internal static readonly TypedValueNode RangeStart = new TypedValueNode(
        typeof(PointSample), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994648713)), StringDecoder.GetString(994648738), string.Empty, StringDecoder.GetString(994649433), null), AnnotationToolCommand.GramMeterDegree, null, null);
    internal static readonly TypedValueNode AltRangeStart = new TypedValueNode(
        typeof(PointSample), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994649466)), StringDecoder.GetString(994649391), string.Empty, StringDecoder.GetString(994649433), null), AnnotationToolCommand.GramDegree, null, null);
    internal static readonly TypedValueNode RangeEnd = new TypedValueNode(
        typeof(PointSample), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994649550)), StringDecoder.GetString(994649571), string.Empty, StringDecoder.GetString(994649433), null), AnnotationToolCommand.GramMeterDegree, null, null);
    internal static readonly TypedValueNode AltRangeEnd = new TypedValueNode(
        typeof(PointSample), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994649500)), StringDecoder.GetString(994649521), string.Empty, StringDecoder.GetString(994649433), null), AnnotationToolCommand.GramDegree, null, null);

    #endregion

    #region Visit
    /// <summary>
    /// Base visiting runs first, and only then are the two flags checked together.
    /// </summary>
    internal override void Visit(BuildOptions b) {
        base.Visit(b);

        // Example: with first = true, second = true and skipCheck = false, both flags become
        // false. With skipCheck = true, both stay true.
        if (!skipFlagCheck && GetValue(FirstFlag) && GetValue(SecondFlag)) {
            SetCalcerLiteral(FirstFlag, false, false);
            SetCalcerLiteral(SecondFlag, false, false);
        }

        // Runs on every visit, whether or not the flags were just reset.
        Invalidate();
    }

    #endregion

    #region Leave
    /// <summary>
    /// Leave does not call the base method and never changes the flags. It only records one error
    /// message and marks the build options as having errors.
    /// </summary>
    internal override void Leave(BuildOptions b) {

        if (!skipFlagCheck && GetValue(FirstFlag) && GetValue(SecondFlag)) {
            b.GetErrors().Add(StringDecoder.GetString(994649174));

            b.SetHasErrors(true);
        }
    }
    #endregion

    #region GetProperties

    /// <summary>
    /// Both flag items are added on every call. Each range item appears only while its own flag is
    /// on: the start item follows FirstFlag and the end item follows SecondFlag.
    /// </summary>
    protected override void CollectDependencies(Dictionary<object, IPropertyItem> b) {

        base.CollectDependencies(b);

        AddPropertyItem(CreateFlagItem());
        AddPropertyItem(CreateSecondFlagItem());

        // Example: with useAlternative = false, FirstFlag = true and SecondFlag = false, the list
        // is the two flag items plus the RangeStart item.
        if (useAlternative) {
            if (GetValue(FirstFlag)) {
                AddPropertyItem(CreateAltRangeStartItem());
            }

            if (GetValue(SecondFlag)) {
                AddPropertyItem(CreateAltRangeEndItem());
            }
        }
        else {
            if (GetValue(FirstFlag)) {
                AddPropertyItem(CreateRangeStartItem());
            }

            if (GetValue(SecondFlag)) {
                AddPropertyItem(CreateRangeEndItem());
            }
        }
    }


    #endregion

    #region Props

    /// <summary>
    /// The flag items pass the same arguments as the range items, plus a left horizontal alignment
    /// at the end.
    /// </summary>
    internal AlignmentProperty CreateFlagItem() => AlignmentProperty.GetOrCreate(FirstFlag, FirstFlag, this, false, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    internal AlignmentProperty CreateSecondFlagItem() => AlignmentProperty.GetOrCreate(SecondFlag, SecondFlag, this, false, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);

    /// <summary>
    /// These four factories differ only in the key passed, which is given twice.
    /// </summary>
    internal DoublePropertyItem CreateRangeStartItem() => DoublePropertyItem.GetOrCreate(RangeStart, RangeStart, this, false, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    internal DoublePropertyItem CreateAltRangeStartItem() => DoublePropertyItem.GetOrCreate(AltRangeStart, AltRangeStart, this, false, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    internal DoublePropertyItem CreateRangeEndItem() => DoublePropertyItem.GetOrCreate(RangeEnd, RangeEnd, this, false, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    internal DoublePropertyItem CreateAltRangeEndItem() => DoublePropertyItem.GetOrCreate(AltRangeEnd, AltRangeEnd, this, false, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);

    #endregion
}
#endregion
