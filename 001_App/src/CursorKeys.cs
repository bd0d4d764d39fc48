/*
 * Defines a node with four calculated inputs: a BodyRegistry, an IPathSegment and two doubles. The
 * constructor seeds each input's literal value through its static key. CreateDefault supplies
 * starting values when a node is created without explicit input. RegisterCalcers then builds one
 * editor item per key, in the same order as the keys are declared, and adds each item with
 * AddNode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

[Serializable]
internal sealed class CursorKeys : BaseNode
{
    internal CursorKeys(
            Job context, AnnotationToolCommand command, BinderBase binder,
            BodyRegistry body, IPathSegment segment,
            double tertiaryValue, double quaternaryValue, params ICalcerHost[] hosts)
            : base(context, command, binder, hosts)
    {
        // Each literal goes to the key whose declared type matches it: body to the BodyRegistry
        // key, segment to the IPathSegment key, and the two doubles to the two value nodes. The
        // same false flag is passed for all four.
        SetCalcerLiteral(PrimaryCalcer, false, body);
        SetCalcerLiteral(SecondaryCalcer, false, segment);
        SetCalcerLiteral(TertiaryCalcer, false, tertiaryValue);
        SetCalcerLiteral(QuaternaryCalcer, false, quaternaryValue);
    }

    /// <summary>
    /// The two object-valued inputs are CalcerKey instances carrying their value type. The two
    /// numeric inputs are TypedValueNode instances bound to an AnnotationToolCommand member
    /// instead.
    /// </summary>
    internal static readonly CalcerKey PrimaryCalcer = new CalcerKey(
        typeof(CursorKeys),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994607058)), StringDecoder.GetString(994738238), string.Empty, StringDecoder.GetString(994606983), default((bool, byte, byte, byte, byte)?)),
        typeof(BodyRegistry),
        null, false, false);
    internal static readonly CalcerKey SecondaryCalcer = new CalcerKey(
        typeof(CursorKeys),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994606995)), StringDecoder.GetString(994606660), StringDecoder.GetString(994606677), StringDecoder.GetString(994606983), default((bool, byte, byte, byte, byte)?)),
        typeof(IPathSegment),
        null, false, false);
    internal static readonly TypedValueNode TertiaryCalcer = new TypedValueNode(
        typeof(CursorKeys),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994606698)), StringDecoder.GetString(994614170), StringDecoder.GetString(994606623), StringDecoder.GetString(994606983), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode QuaternaryCalcer = new TypedValueNode(
        typeof(CursorKeys),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994606638)), StringDecoder.GetString(994811276), StringDecoder.GetString(994666650), StringDecoder.GetString(994606983), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Paired, null, null);

    /// <summary>
    /// FirstOrDefault yields null for the body when GetDefaults is empty, and null for the segment
    /// when command.valves is empty. The numeric inputs start at 9.81 and 0.
    /// </summary>
    internal static BaseNode CreateDefault(Job context, AnnotationToolCommand command, BinderBase binder) => new CursorKeys(context, command, binder, BodyRegistry.GetDefaults().FirstOrDefault(), command.valves.FirstOrDefault<IPathSegment>(), 9.81, 0);

    /// <summary>
    /// The dictionary d is not read here; every item is registered through AddNode instead.
    /// </summary>
    protected override void RegisterCalcers(Dictionary<object, CalcerEntry> d)
    {
        AddNode(BuildPrimaryCalcer());
        AddNode(BuildSecondaryCalcer());
        AddNode(BuildTertiaryCalcer());
        AddNode(BuildQuaternaryCalcer());
    }

    /// <summary>
    /// The choices offered come from BodyRegistry.GetDefaults(). The item is obtained through
    /// GetOrCreate rather than always constructed anew.
    /// </summary>
    internal CalcItem<BodyRegistry> BuildPrimaryCalcer() => CalcItem<BodyRegistry>.GetOrCreate(false, PrimaryCalcer, PrimaryCalcer, this, false, true, BodyRegistry.GetDefaults(), ColumnMode.Fixed, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    /// <summary>
    /// Unlike the primary item, the choices come from the tool command's BuildCommandSet(), and two
    /// boolean arguments are true instead of false.
    /// </summary>
    internal CalcItem<IPathSegment> BuildSecondaryCalcer() => CalcItem<IPathSegment>.GetOrCreate(false, SecondaryCalcer, SecondaryCalcer, this, false, true, GetToolCommand().BuildCommandSet(), ColumnMode.Fixed, true, false, false, false, true, GetContext(), CaseTextSource, true, StringDecoder.GetString(994606787), ButtonStyle.Compact, null, false, null);
    /// <summary>
    /// Both double items pass identical arguments apart from their key, so they differ only in
    /// which value node they edit.
    /// </summary>
    internal DoublePropertyItem BuildTertiaryCalcer() => DoublePropertyItem.GetOrCreate(TertiaryCalcer, TertiaryCalcer, this, false, true, ColumnMode.Fixed, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    internal DoublePropertyItem BuildQuaternaryCalcer() => DoublePropertyItem.GetOrCreate(QuaternaryCalcer, QuaternaryCalcer, this, false, true, ColumnMode.Fixed, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
}
