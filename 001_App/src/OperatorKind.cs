/*
 * Defines two serializable calculation objects built on the same base types. ValuationCommand
 * passes its arguments to its base and then attaches a VersionListCheck to the calcer found at
 * RootKey. OperatorKind stores a name, a primary value and a tertiary value as literals, and
 * derives its secondary value through a ProductAggregator. It also supplies property elements for
 * display, five of which CollectDependencies registers after the base class has collected its own.
 * Duplicate copies the object through a second constructor that takes the object to copy from.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class ValuationCommand : CommandDescriptor
{
    /// <summary>
    /// After the base constructor runs, the calcer is fetched at RootKey with the false flag and a
    /// VersionListCheck is built over it, with RootKey also given as the key; no field keeps a
    /// reference to the check.
    /// </summary>
    internal ValuationCommand(CalcerModel model, AnnotationToolCommand command, string name, ValuationSheet sheet, bool option, params ICalcerHost[] hosts) : base(model, command, name, sheet, hosts)
    {
        new VersionListCheck(
            GetCalcer(
                CommandDescriptor.RootKey,
                false
            ),
            CommandDescriptor.RootKey
        );
    }

    /// <summary>
    /// Adds nothing of its own, so the dependencies are exactly the ones the base class collects.
    /// </summary>
    protected override void CollectDependencies(System.Collections.Generic.Dictionary<object, DependencyInfo> dependencies)
    {
        base.CollectDependencies(dependencies);
    }
}

[Serializable]
internal partial class OperatorKind : CalcerBase, IMapCell
{
    /// <summary>
    /// The single host is taken from command.GetKey06(). The name goes under ItemCountKey,
    /// PrimaryProperty gets the given value, and TertiaryProperty starts at 0.
    /// </summary>
    internal OperatorKind(CalcerModel model, AnnotationToolCommand command, string name, double value) : base(model, command, new ICalcerHost[] { command.GetKey06() })
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        SetCalcerLiteral(PrimaryProperty, false, value);
        SetCalcerLiteral(
            TertiaryProperty,
            false,
            0d
        );

        // The constant factor 1 and a reference to PrimaryProperty are the two inputs to the
        // product below.
        IValueSource unitCell = new NumericCell(
                    this,
                    null,
                    1d
                    );
        IValueSource valueReference = new ValueBase(
                    this,
                    null,
                    string.Empty,
                    new ValueKey[] { PrimaryProperty }
                    );

        // SecondaryProperty is the product of the two sources. For a primary value of 2.5 it is 1
        // × 2.5 = 2.5, and it follows whatever PrimaryProperty later holds, not just the
        // constructor value.
        new ProductAggregator(
            GetCalcer(SecondaryProperty, false),
            SecondaryProperty,
            new IValueSource[] { unitCell, valueReference }
            );
    }
    /// <summary>
    /// This constructor gets its state from an existing calcer and passes an empty host array.
    /// Duplicate uses it.
    /// </summary>
    internal OperatorKind(CalcerModel model, AnnotationToolCommand command, string name, CalcerBase source) : base(model, command, name, source, System.Array.Empty<ICalcerHost>()) { }
    /// <summary>
    /// All three nodes have the same shape: they belong to OperatorKind, use resource group 12 and
    /// carry a unit or category member of AnnotationToolCommand. Primary is paired with
    /// GramPerCubicCentimeter.
    /// </summary>
    internal static readonly TypedValueNode PrimaryProperty = new TypedValueNode(
        typeof(OperatorKind),
        new CalcerDescriptor(
            new ResourceKey(
                12,
                StringDecoder.GetString(995074990)
                ),
            StringDecoder.GetString(994738487),
            StringDecoder.GetString(995074627),
            StringDecoder.GetString(995074656),
            null
            ),
            AnnotationToolCommand.GramPerCubicCentimeter,
            null,
            null
            );

    /// <summary>
    /// Secondary is paired with PoundPerCubicCentimeter, and its value comes from the aggregator
    /// set up in the value constructor.
    /// </summary>
    internal static readonly TypedValueNode SecondaryProperty = new TypedValueNode(
        typeof(OperatorKind),
        new CalcerDescriptor(
            new ResourceKey(
                12,
                StringDecoder.GetString(995074567)
                ),
            StringDecoder.GetString(994738254),
            StringDecoder.GetString(995074616),
            StringDecoder.GetString(995074656),
            null
            ),
            AnnotationToolCommand.PoundPerCubicCentimeter,
            null,
            null
            );

    internal static readonly TypedValueNode TertiaryProperty = new TypedValueNode(
        typeof(OperatorKind),
        new CalcerDescriptor(
            new ResourceKey(
                12,
                StringDecoder.GetString(995074777)
                ),
            StringDecoder.GetString(995074802),
            StringDecoder.GetString(995074710),
            StringDecoder.GetString(995074737),
            null
            ),
            AnnotationToolCommand.TertiaryCategory,
            null,
            null
            );

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsTransient() => false;

    /// <summary>
    /// The copy is built first from this object, under the display name plus a suffix, and only
    /// after that does base.Duplicate run.
    /// </summary>
    internal override void Duplicate()
    {
        new OperatorKind(
            GetParent(),
            GetCommand(),
            GetDisplayName() + StringDecoder.GetString(994829646),
            this
            );

        base.Duplicate();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsPersistent() => true;

    /// <summary>
    /// base.CollectDependencies runs first, then the elements are added in a fixed order.
    /// CreateSecondaryElement is not among them.
    /// </summary>
    protected override void CollectDependencies(System.Collections.Generic.Dictionary<object, DependencyInfo> dependencies)
    {
        base.CollectDependencies(dependencies);
        AddElement(CreateTitleBlock());
        AddElement(CreateHeaderElement());
        AddElement(CreateNoteElement());
        AddElement(CreatePrimaryElement());
        AddElement(CreateTertiaryElement());
    }

    /// <summary>
    /// The ItemCountKey literal is converted to string through dynamic binding, so a stored value
    /// that cannot become a string fails when the conversion is bound at runtime.
    /// </summary>
    public override string ToString() => (dynamic)GetLiteral(CalcerKeys2.ItemCountKey);

    /// <summary>
    /// The name literal is shown left aligned in the default column mode.
    /// </summary>
    internal AlignmentProperty CreateTitleBlock() => AlignmentProperty.GetOrCreate(
            CalcerKeys2.ItemCountKey,
            CalcerKeys2.ItemCountKey,
            this,
            false,
            true,
            ColumnMode.Default,
            false,
            false,
            false,
            false,
            false,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Collapsed,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
            );

    /// <summary>
    /// Takes the same arguments as the primary element, except for the node it points at.
    /// </summary>
    internal DoublePropertyItem CreateSecondaryElement() => DoublePropertyItem.GetOrCreate(
            SecondaryProperty,
            SecondaryProperty,
            this,
            false,
            true,
            ColumnMode.Numeric,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Collapsed,
            null,
            false,
            null
            );

    internal DoublePropertyItem CreatePrimaryElement() => DoublePropertyItem.GetOrCreate(
            PrimaryProperty,
            PrimaryProperty,
            this,
            false,
            true,
            ColumnMode.Numeric,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Collapsed,
            null,
            false,
            null
            );

    /// <summary>
    /// Unlike the primary and secondary elements, this one passes false as its eleventh argument.
    /// Because it is virtual, a derived class can supply a different tertiary element.
    /// </summary>
    internal virtual DoublePropertyItem CreateTertiaryElement() => DoublePropertyItem.GetOrCreate(
            TertiaryProperty,
            TertiaryProperty,
            this,
            false,
            true,
            ColumnMode.Numeric,
            false,
            true,
            false,
            false,
            false,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Collapsed,
            null,
            false,
            null
            );
}
