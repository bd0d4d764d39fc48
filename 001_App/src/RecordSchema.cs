/*
 * Defines a record node that holds ten calc fields: an int Index, three relation references typed
 * NodeMerger, IFlaggedElement and AreaRef, and six double values. Each field is keyed by a static
 * CalcerKey or TypedValueNode. The constructor gives every field a default literal and then adds
 * the new record to the command's source table. Property items for the editor are built on demand
 * by the Get…Item methods, each passing its static key. CollectState gathers the six value items
 * and the three relation items on top of the base state, but not the Index item.
 */
using Dialogs;
using Fluent;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;

#nullable disable
[Serializable]
internal sealed class RecordSchema : CalcerBase
{
  /// <summary>
  /// Host passed to the constructor; set only there and readonly afterwards.
  /// </summary>
  protected readonly SchemaHost Owner;
  /// <summary>
  /// Each relation key names RecordSchema as owner, a descriptor, and the value type the field
  /// carries. NodeMerger here must agree with the CalcItem&lt;NodeMerger&gt; built in
  /// GetPrimaryRelationItem.
  /// </summary>
  internal static readonly CalcerKey PrimaryRelation = new CalcerKey(typeof (RecordSchema), new CalcerDescriptor(new ResourceKey((byte) 11 /*0x0B*/, StringDecoder.GetString(995048130)), StringDecoder.GetString(994760145), StringDecoder.GetString(994667459), StringDecoder.GetString(995046399), new ValueTuple<bool, byte, byte, byte, byte>?()), typeof (NodeMerger), (string) null, false, false);
  internal static readonly CalcerKey SecondaryRelation = new CalcerKey(typeof (RecordSchema), new CalcerDescriptor(new ResourceKey((byte) 11 /*0x0B*/, StringDecoder.GetString(995048183)), StringDecoder.GetString(994800641), StringDecoder.GetString(995047089), StringDecoder.GetString(995046399), new ValueTuple<bool, byte, byte, byte, byte>?()), typeof (IFlaggedElement), (string) null, false, false);
  internal static readonly CalcerKey TertiaryRelation = new CalcerKey(typeof (RecordSchema), new CalcerDescriptor(new ResourceKey((byte) 11 /*0x0B*/, StringDecoder.GetString(995048104)), StringDecoder.GetString(994810012), StringDecoder.GetString(994647236), StringDecoder.GetString(995046399), new ValueTuple<bool, byte, byte, byte, byte>?()), typeof (AreaRef), (string) null, false, false);
  /// <summary>
  /// Value1 to Value6 differ only in their descriptor strings. Each is seeded to 0.0 by the
  /// constructor and shown through a DoublePropertyItem.
  /// </summary>
  internal static readonly TypedValueNode Value1 = new TypedValueNode(typeof (RecordSchema), new CalcerDescriptor(new ResourceKey((byte) 12, StringDecoder.GetString(995048797)), StringDecoder.GetString(994810514), StringDecoder.GetString(995048822), StringDecoder.GetString(995046399), new ValueTuple<bool, byte, byte, byte, byte>?()), AnnotationToolCommand.Literal, (string) null, (Color?) null);
  internal static readonly TypedValueNode Value2 = new TypedValueNode(typeof (RecordSchema), new CalcerDescriptor(new ResourceKey((byte) 12, StringDecoder.GetString(995048723)), StringDecoder.GetString(994810533), StringDecoder.GetString(995048900), StringDecoder.GetString(995046399), new ValueTuple<bool, byte, byte, byte, byte>?()), AnnotationToolCommand.Literal, (string) null, (Color?) null);
  internal static readonly TypedValueNode Value3 = new TypedValueNode(typeof (RecordSchema), new CalcerDescriptor(new ResourceKey((byte) 12, StringDecoder.GetString(995048929)), StringDecoder.GetString(994801721), StringDecoder.GetString(995048858), StringDecoder.GetString(995046399), new ValueTuple<bool, byte, byte, byte, byte>?()), AnnotationToolCommand.Literal, (string) null, (Color?) null);
  internal static readonly TypedValueNode Value4 = new TypedValueNode(typeof (RecordSchema), new CalcerDescriptor(new ResourceKey((byte) 12, StringDecoder.GetString(995048887)), StringDecoder.GetString(994810556), StringDecoder.GetString(995048552), StringDecoder.GetString(995046399), new ValueTuple<bool, byte, byte, byte, byte>?()), AnnotationToolCommand.Literal, (string) null, (Color?) null);
  internal static readonly TypedValueNode Value5 = new TypedValueNode(typeof (RecordSchema), new CalcerDescriptor(new ResourceKey((byte) 12, StringDecoder.GetString(995048453)), StringDecoder.GetString(994810551), StringDecoder.GetString(995048510), StringDecoder.GetString(995046399), new ValueTuple<bool, byte, byte, byte, byte>?()), AnnotationToolCommand.Literal, (string) null, (Color?) null);
  internal static readonly TypedValueNode Value6 = new TypedValueNode(typeof (RecordSchema), new CalcerDescriptor(new ResourceKey((byte) 12, StringDecoder.GetString(995048667)), StringDecoder.GetString(994801712), StringDecoder.GetString(995048588), StringDecoder.GetString(995046399), new ValueTuple<bool, byte, byte, byte, byte>?()), AnnotationToolCommand.Literal, (string) null, (Color?) null);
  /// <summary>
  /// Declared as int, which is why the constructor seeds a boxed int 0 rather than 0.0, and why
  /// GetIndex can return the value as an int.
  /// </summary>
  internal static readonly CalcerKey Index = new CalcerKey(typeof (RecordSchema), new CalcerDescriptor(new ResourceKey((byte) 11 /*0x0B*/, StringDecoder.GetString(995051540)), StringDecoder.GetString(994726398), StringDecoder.GetString(994726386), StringDecoder.GetString(995046399), new ValueTuple<bool, byte, byte, byte, byte>?()), typeof (int), (string) null, false, false);

  /// <summary>
  /// The base receives command.GetKey06() followed by the given hosts, with duplicates removed by
  /// Union's default equality. For example, hosts {A, K} where K equals GetKey06() yields {K, A}.
  /// An empty params array yields just {K}.
  /// </summary>
  internal RecordSchema(
    CalcerNode context,
    AnnotationToolCommand command,
    SchemaHost host,
    params ICalcerHost[] hosts)
    : base(context, command, ((IEnumerable<ICalcerHost>) new ICalcerHost[1]
    {
      command.GetKey06()
    }).Union<ICalcerHost>((IEnumerable<ICalcerHost>) hosts).ToArray<ICalcerHost>())
  {
    this.Owner = host;
    // The boxed literal types follow the declared field types: int 0 for Index, null for the three
    // relations, and double 0.0 for the six values. A value seeded with the wrong boxed type would
    // not match what the item getters and GetIndex read back.
    this.SetCalcerLiteral(RecordSchema.Index, false, (object) 0);
    this.SetCalcerLiteral(RecordSchema.PrimaryRelation, false, (object) null);
    this.SetCalcerLiteral(RecordSchema.SecondaryRelation, false, (object) null);
    this.SetCalcerLiteral(RecordSchema.TertiaryRelation, false, (object) null);
    this.SetCalcerLiteral(RecordSchema.Value1, false, (object) 0.0);
    this.SetCalcerLiteral(RecordSchema.Value2, false, (object) 0.0);
    this.SetCalcerLiteral(RecordSchema.Value3, false, (object) 0.0);
    this.SetCalcerLiteral(RecordSchema.Value4, false, (object) 0.0);
    this.SetCalcerLiteral(RecordSchema.Value5, false, (object) 0.0);
    this.SetCalcerLiteral(RecordSchema.Value6, false, (object) 0.0);
    // Registration comes after all ten literals are set, so the source table receives a record
    // whose every field already holds a value.
    this.GetCommand().GetSourceTable().DoAddValue(this);
  }

  /// <summary>
  /// Reads the Index field, which is 0 until something else writes it, since the constructor seeds
  /// 0.
  /// </summary>
  internal int GetIndex()
  {
    return this.GetValue(RecordSchema.Index);
  }

  /// <summary>
  /// Base state is collected first, then the six value items, then the three relation items. Index
  /// is left out here and is reachable only through GetIndexItem. The dictionary is handed to the
  /// base only; the items themselves go through AddPropertyItem.
  /// </summary>
  protected override void CollectState(
    Dictionary<object, IPropertyItem> state)
  {
    base.CollectState(state);
    this.AddPropertyItem(this.GetValue1Item());
    this.AddPropertyItem(this.GetValue2Item());
    this.AddPropertyItem(this.GetValue3Item());
    this.AddPropertyItem(this.GetValue4Item());
    this.AddPropertyItem(this.GetValue5Item());
    this.AddPropertyItem(this.GetValue6Item());
    this.AddPropertyItem(this.GetPrimaryRelationItem());
    this.AddPropertyItem(this.GetSecondaryRelationItem());
    this.AddPropertyItem(this.GetTertiaryRelationItem());
  }

  /// <summary>
  /// Unlike the other getters, this one builds an AlignmentProperty, with ColumnMode.awsx,
  /// ButtonStyle.atjh and left alignment. The Index key is passed in both key positions.
  /// </summary>
  internal AlignmentProperty GetIndexItem()
  {
    return AlignmentProperty.rwy(RecordSchema.Index, RecordSchema.Index, (CalcerBase) this, true, true, ColumnMode.awsx, false, false, false, false, false, this.GetPropertyContext(), this.CaseTextSource, ButtonStyle.atjh, (string) null, false, (DependencyProperty) null, false, HorizontalAlignment.Left);
  }

  /// <summary>
  /// Each relation item gets its candidate source from a different GetCommand() member (Horizontal_Stiffener, Vertical_Stiffener,
  /// UIListSlabs), so the three lists must stay paired with NodeMerger, IFlaggedElement and AreaRef in
  /// turn.
  /// </summary>
  internal CalcItem<NodeMerger> GetPrimaryRelationItem()
  {
    // As in every item getter here, the same key fills both key positions. The list from
    // Horizontal_Stiffener supplies the candidates offered for this field.
    return CalcItem<NodeMerger>.GetOrCreate(false, RecordSchema.PrimaryRelation, RecordSchema.PrimaryRelation, this, false, true, this.GetCommand().Horizontal_Stiffener(), ColumnMode.awsz, false, false, false, false, true, this.GetPropertyContext(), this.CaseTextSource, true, StringDecoder.GetString(994670952), ButtonStyle.atjk, (string) null, false, (DependencyProperty) null);
  }

  internal CalcItem<IFlaggedElement> GetSecondaryRelationItem()
  {
    // Candidates come from Vertical_Stiffener. The other arguments match the primary and tertiary
    // relation items exactly.
    return CalcItem<IFlaggedElement>.GetOrCreate(false, RecordSchema.SecondaryRelation, RecordSchema.SecondaryRelation, this, false, true, this.GetCommand().Vertical_Stiffener(), ColumnMode.awsz, false, false, false, false, true, this.GetPropertyContext(), this.CaseTextSource, true, StringDecoder.GetString(994670952), ButtonStyle.atjk, (string) null, false, (DependencyProperty) null);
  }

  internal CalcItem<AreaRef> GetTertiaryRelationItem()
  {
    // Candidates come from UIListSlabs, the source paired with AreaRef.
    return CalcItem<AreaRef>.GetOrCreate(false, RecordSchema.TertiaryRelation, RecordSchema.TertiaryRelation, this, false, true, this.GetCommand().UIListSlabs(), ColumnMode.awsz, false, false, false, false, true, this.GetPropertyContext(), this.CaseTextSource, true, StringDecoder.GetString(994670952), ButtonStyle.atjk, (string) null, false, (DependencyProperty) null);
  }

  /// <summary>
  /// The six value getters are identical apart from their key. Adding a seventh value means
  /// declaring a TypedValueNode, seeding 0.0 in the constructor, adding a getter like this one, and
  /// adding it in CollectState.
  /// </summary>
  internal DoublePropertyItem GetValue1Item()
  {
    return DoublePropertyItem.GetOrCreate(RecordSchema.Value1, RecordSchema.Value1, this, false, true, ColumnMode.awsz, false, false, false, false, true, this.GetPropertyContext(), this.CaseTextSource, ButtonStyle.atjk, (string) null, false, (DependencyProperty) null);
  }

  internal DoublePropertyItem GetValue2Item()
  {
    return DoublePropertyItem.GetOrCreate(RecordSchema.Value2, RecordSchema.Value2, this, false, true, ColumnMode.awsz, false, false, false, false, true, this.GetPropertyContext(), this.CaseTextSource, ButtonStyle.atjk, (string) null, false, (DependencyProperty) null);
  }

  internal DoublePropertyItem GetValue3Item()
  {
    return DoublePropertyItem.GetOrCreate(RecordSchema.Value3, RecordSchema.Value3, this, false, true, ColumnMode.awsz, false, false, false, false, true, this.GetPropertyContext(), this.CaseTextSource, ButtonStyle.atjk, (string) null, false, (DependencyProperty) null);
  }

  internal DoublePropertyItem GetValue4Item()
  {
    return DoublePropertyItem.GetOrCreate(RecordSchema.Value4, RecordSchema.Value4, this, false, true, ColumnMode.awsz, false, false, false, false, true, this.GetPropertyContext(), this.CaseTextSource, ButtonStyle.atjk, (string) null, false, (DependencyProperty) null);
  }

  internal DoublePropertyItem GetValue5Item()
  {
    return DoublePropertyItem.GetOrCreate(RecordSchema.Value5, RecordSchema.Value5, this, false, true, ColumnMode.awsz, false, false, false, false, true, this.GetPropertyContext(), this.CaseTextSource, ButtonStyle.atjk, (string) null, false, (DependencyProperty) null);
  }

  internal DoublePropertyItem GetValue6Item()
  {
    return DoublePropertyItem.GetOrCreate(RecordSchema.Value6, RecordSchema.Value6, this, false, true, ColumnMode.awsz, false, false, false, false, true, this.GetPropertyContext(), this.CaseTextSource, ButtonStyle.atjk, (string) null, false, (DependencyProperty) null);
  }
}
