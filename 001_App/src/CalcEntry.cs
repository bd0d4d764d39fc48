/*
 * Defines a serializable entry whose state is held in four registered properties: an active flag,
 * a header text, an operator text and an owner of type ProviderOptions. The constructor seeds the
 * first three and never sets the owner. When the base builds its children, the entry adds a header
 * view bound to Header and a content view bound to Owner, both obtained through
 * AlignmentProperty.GetOrCreate. While the active flag is true, the entry refuses to close.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class CalcEntry : CalcerBase
{
    #region props

    /// <summary>
    /// The value type registered here is bool, which is how CanClose and CreateContentView read it
    /// through GetCalcerValue.
    /// </summary>
    internal static readonly CalcerProperty
    IsActive
    = new CalcerProperty(
        typeof(CalcEntry),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995022434)),
            StringDecoder.GetString(995022359),
            string.Empty,
            string.Empty,
            default((bool, byte, byte, byte, byte)?)),
        typeof(bool),
        null,
        false,
        false);

    internal static readonly CalcerProperty
    Header
    = new CalcerProperty(
        typeof(CalcEntry),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995022374)),
            StringDecoder.GetString(995022555),
            StringDecoder.GetString(995022571),
            StringDecoder.GetString(995022478),
            default((bool, byte, byte, byte, byte)?)),
        typeof(string),
        null,
        false,
        false);

    internal static readonly CalcerProperty
    Flag_Operator
    = new CalcerProperty(
        typeof(CalcEntry),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995022489)),
            StringDecoder.GetString(995022514),
            StringDecoder.GetString(995023196),
            StringDecoder.GetString(995022478),
            default((bool, byte, byte, byte, byte)?)),
        typeof(string),
        null,
        false,
        false);

    /// <summary>
    /// The constructor does not set this property. CreateContentView binds the content view to it.
    /// </summary>
    internal static readonly CalcerProperty
    Owner
    = new CalcerProperty(
        typeof(CalcEntry),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995023217)),
            StringDecoder.GetString(994820125),
            StringDecoder.GetString(994726462),
            StringDecoder.GetString(995022478),
            default((bool, byte, byte, byte, byte)?)),
        typeof(ProviderOptions),
        null,
        false,
        false);

    #endregion props
    #region Constructors

    /// <summary>
    /// The base receives an empty host array, so the entry starts with no hosts. Each
    /// SetCalcerLiteral call stores one argument in its registered property.
    /// </summary>
    internal CalcEntry(
        WorkflowSlots context, AnnotationToolCommand command, string header, string operatorText, bool isActive)
        : base(context, command, Array.Empty<ICalcerHost>())
    {
        SetCalcerLiteral(IsActive, false, isActive);
        SetCalcerLiteral(Header, false, header);
        SetCalcerLiteral(Flag_Operator, false, operatorText);
    }

    #endregion Constructors

    #region Overrides

    protected override void AddChildren(Dictionary<object, IUIState> children)
    {
        // The base children are added first. After them come the header view and then the content
        // view, in that order.
        base.AddChildren(children);
        AddChild(CreateHeaderView());
        AddChild(CreateContentView());
    }

    internal override bool CanClose()
    {
        // An active entry cannot close. For example, if it was built with isActive true, this
        // returns false without asking the base. Otherwise the base decides.
        if (GetCalcerValue(IsActive)) return false;

        return base.CanClose();
    }

    #endregion Overrides

    #region Create Props

    internal AlignmentProperty CreateHeaderView() => AlignmentProperty.GetOrCreate(
        Header,
        Header,
        this,
        true,
        true,
        ColumnMode.Default,
        false,
        false,
        false,
        false,
        false,
        GetContext(),
        CaseTextSource,
        ButtonStyle.Flat,
        null,
        true,
        null,
        false,
        HorizontalAlignment.Left
    );

    /// <summary>
    /// IsActive is read once, when this call runs, and is passed where the header view passes a
    /// fixed true. Later changes to IsActive do not reach this call.
    /// </summary>
    internal AlignmentProperty CreateContentView() => AlignmentProperty.GetOrCreate(
        Owner,
        Owner,
        this,
        GetCalcerValue(IsActive),
        true,
        ColumnMode.Default,
        false,
        false,
        false,
        false,
        false,
        GetContext(),
        CaseTextSource,
        ButtonStyle.Flat,
        null,
        true
    );

    #endregion Create Props
}
