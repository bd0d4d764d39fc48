/*
 * Defines a profile feature that holds a single count value under the shared CountLiteral key and
 * shows it as one editable number. The constructor sets the base text, writes the count as 0.0 and
 * then adds the new object to its owner command's source table. Initialize runs the base setup
 * first and then invalidates the object. RegisterParameters adds a typed element and the count
 * editor after the base parameters. ConvertResult reads the value stored under the inherited
 * Descriptor key.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
sealed class CountFeature : ProfileFeature2
{
    internal CountFeature(CalcerNode node, AnnotationToolCommand command, string text, LoadCaseElement element, params ICalcerHost[] hosts) : base(node, command, text, element, hosts)
    {
        BaseText = StringDecoder.GetString(994641476);
        // The count starts at 0.0, and this happens before the next line hands the object to the
        // source table, so the value is already in place when the table receives it.
        SetCalcerLiteral(CountLiteral, false, 0.0);
        GetOwnerCommand().GetSourceTable().DoAddValue(this);
    }
    /// <summary>
    /// A single static node that every CountFeature instance uses. It is ready before any
    /// constructor runs, and it supplies both key arguments of CreateCountModel.
    /// </summary>
    internal static readonly TypedValueNode CountLiteral =
    new TypedValueNode(
        typeof(CountFeature),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994641512)), StringDecoder.GetString(994823776), StringDecoder.GetString(994651686), StringDecoder.GetString(994641437), null),
        AnnotationToolCommand.ReciprocalHertz,
        null,
        null
    );
    internal override void Initialize(BuildOptions options)
    {
        base.Initialize(options);
        // As the same hook ends in the sibling rows (DeleteCommand.OnCreate, EdgeRef.InitializeFieldState): the object is
        // invalidated, so its components are made again.
        Invalidate();
    }
    protected override void RegisterParameters(Dictionary<object, ComponentInfo> components)
    {
        base.RegisterParameters(components);
        AddComponent(CreateTypedElement());
        AddComponent(CreateCountModel());
    }
    /// <summary>
    /// Builds the editor for CountLiteral with this feature as owner. Its flags match the double
    /// items in ElementFlag except the first flag after ColumnMode, which is false here and true
    /// there.
    /// </summary>
    internal DoublePropertyItem CreateCountModel()
    {
        return DoublePropertyItem.GetOrCreate(
            CountLiteral,
            CountLiteral,
            this,
            false,
            true,
            ColumnMode.Stretch,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }
    /// <summary>
    /// Reads the inherited Descriptor key rather than CountLiteral, so the result is whatever the
    /// base class stores under that key.
    /// </summary>
    internal ColumnSet ConvertResult()
    {
        return GetCalcerValue(Descriptor);
    }
}
