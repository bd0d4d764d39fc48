/*
 * Defines a plot kind on top of AxisKind3 with five numeric inputs, a rotation input and four
 * selectable node choices, each declared as a static descriptor and given a default literal when
 * the object is built. The constructor also attaches three calculators to the base class's header,
 * row and footer keys. LoadState lays out editors for every input plus the cells' tag columns.
 * GetBeforeItems and GetAfterItems turn cell items and current values into PropertyBag lists, and
 * ExportToSolidFile copies the same values into one settings-file record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrilaFens;

[System.Serializable]
 
    internal sealed partial class AreaPlot: AxisKind3
   {
    /// <summary>
    /// Numeric defaults are primary 30, secondary 3, tertiary 18, shear Y 3, shear Z 2 and rotation
    /// 0, and RefreshLiterals reuses the last of these.
    /// </summary>
    internal AreaPlot(CalcerScope b,AnnotationToolCommand e,System.String i,Bounds m, params Dialogs.ICalcerHost[] p
):base(b, e, i, m, p)
           {SetCalcerLiteral(PrimaryAxialLoad,false,30.0);

SetCalcerLiteral(SecondaryAxialLoad,false,3.0);

SetCalcerLiteral(TertiaryAxialLoad,false,18.0);

SetCalcerLiteral(ShearYLoad,false,3.0);

SetCalcerLiteral(ShearZLoad,false,2.0);

SetCalcerLiteral(RotationLoad,false,0.0);

// The first and second node defaults use the same (4,5,1) lookup, while the third and fourth use
// their own argument triples.
SetCalcerLiteral(FirstNodeRef,false,CaseOffset.Find(4,5,1));

SetCalcerLiteral(SecondNodeRef,false,CaseOffset.Find(4,5,1));

SetCalcerLiteral(ThirdNodeRef,false,CaseOffset.Find(1,6,1));

SetCalcerLiteral(FourthNodeRef,false,CaseOffset.Find(1,2,3));

// The three value keys of AxisKind3: its only double keys, with no literal and shown as computed (their
// editors pass true where input editors pass false); these three calculators are the only ones ever put
// on AxisKind3 (AreaPlot is its one subclass), and Header/Row are read (start and end values) with no
// other writer. Footer takes the exposure ratio (total x length / axial load), the one value that is
// not an area sum like the start/end values read from Header and Row; the two area sums keep the
// declared order. The middle calculator is ScaledAreaCalcer, ExposureCalculator's twin without the
// diagonal scaling, which nothing else makes.
new SensitivityAggregator(GetCalcer(AxisKind3.HeaderDescriptor,false),AxisKind3.HeaderDescriptor,this);
 
new ScaledAreaCalcer(GetCalcer(AxisKind3.RowDescriptor,false),AxisKind3.RowDescriptor,this);
 
new ExposureCalculator(GetCalcer(AxisKind3.FooterDescriptor,false),AxisKind3.FooterDescriptor,this);
 }
/// <summary>
/// Numeric descriptors use ResourceKey byte 12 with a short symbol and two name strings, while the
/// node descriptors below use byte 11 and hold TileStyle values.
/// </summary>
internal static readonly TypedValueNode PrimaryAxialLoad=new TypedValueNode(typeof(AreaPlot),
                      new CalcerDescriptor(
                       new
                       ResourceKey(
                         (Byte)
                         12, "b"),
                       "len_b",
                       "len_m",
                       "1.1.1",  null),
                      AnnotationToolCommand.Standard
                      );

  internal static readonly TypedValueNode SecondaryAxialLoad=new TypedValueNode(typeof(AreaPlot),
                      new CalcerDescriptor(
                       new
                       ResourceKey(
                         (Byte)
                         12, "t"),
                       "len_t",
                       "len_bt",
                       "1.1.1",  null),
                      AnnotationToolCommand.Standard
                      );

  internal static readonly TypedValueNode TertiaryAxialLoad=new TypedValueNode(typeof(AreaPlot),
                      new CalcerDescriptor(
                       new
                       ResourceKey(
                         (Byte)
                         12, "H"),
                       "len_H",
                       "len_delta",
                       "1.1.1",  null),
                      AnnotationToolCommand.Standard
                      );

  internal static readonly TypedValueNode ShearYLoad=new TypedValueNode(typeof(AreaPlot),
                      new CalcerDescriptor(
                       new
                       ResourceKey(
                         (Byte)
                         12, "d"),
                       "len_d",
                       "len_c",
                       "1.1.1",  null),
                      AnnotationToolCommand.Standard
                      );

  internal static readonly TypedValueNode ShearZLoad=new TypedValueNode(typeof(AreaPlot),
                      new CalcerDescriptor(
                       new
                       ResourceKey(
                         (Byte)
                         12, "td"),
                       "len_td",
                       "len_tb",
                       "1.1.1",  null),
                      AnnotationToolCommand.Standard
                      );

  /// <summary>
  /// GetAfterItems and ExportToSolidFile read only the first three node choices, and this class
  /// only edits and resets the fourth.
  /// </summary>
  internal static readonly SelectableValueNode FirstNodeRef=new SelectableValueNode(typeof(AreaPlot),
                      new CalcerDescriptor(
                       new
                       ResourceKey(
                         (Byte)
                         11, "fy"),
                       "Steel_fy",
                       "UI_Steel_fy",
                       "1.1.1",  null),
                      typeof(TileStyle), null, false, false
                      );

  internal static readonly SelectableValueNode SecondNodeRef=new SelectableValueNode(typeof(AreaPlot),
                      new CalcerDescriptor(
                       new
                       ResourceKey(
                         (Byte)
                         11, "fd"),
                       "Steel_fd",
                       "UI_Steel_fd",
                       "1.1.1",  null),
                      typeof(TileStyle), null, false, false
                      );

  internal static readonly SelectableValueNode ThirdNodeRef=new SelectableValueNode(typeof(AreaPlot),
                      new CalcerDescriptor(
                       new
                       ResourceKey(
                         (Byte)
                         11, "fc"),
                       "Steel_fc",
                       "Steel_UI_fc",
                       "1.1.1",  null),
                      typeof(TileStyle), null, false, false
                      );

  internal static readonly SelectableValueNode FourthNodeRef=new SelectableValueNode(typeof(AreaPlot),
                      new CalcerDescriptor(
                       new
                       ResourceKey(
                         (Byte)
                         11, "fb"),
                       "Steel_fb",
                       "Steel_UI_fb",
                       "1.1.1",  null),
                      typeof(TileStyle), null, false, false
                      );

  /// <summary>
  /// Rotation is declared after the node choices but is set, edited and reset like the numeric
  /// inputs, and GetAfterItems does not read it.
  /// </summary>
  internal static readonly TypedValueNode RotationLoad=new TypedValueNode(typeof(AreaPlot),
                      new CalcerDescriptor(
                       new
                       ResourceKey(
                         (Byte)
                         12, "fF"),
                       "Sl_fF",
                       "UI_fF_MPa",
                       "1.1.1",  null),
                      AnnotationToolCommand.Standard
                      );
/// <summary>
/// When no fourth node choice is present after the base refresh, rotation and the fourth choice are
/// reset together to the constructor's defaults (0.0 and the (1,2,3) lookup), and the other inputs
/// keep their values.
/// </summary>
internal override void RefreshLiterals(){  base.RefreshLiterals();if (!HasItem(FourthNodeRef)){SetCalcerLiteral(RotationLoad,false,0.0);

 SetCalcerLiteral(FourthNodeRef,false,CaseOffset.Find(1,2,3));
}}
 /// <summary>
 /// Calculation is reported as enabled unconditionally, with no check on the inputs.
 /// </summary>
 [System.Runtime.CompilerServices.SpecialName]
 public override bool IsCalcEnabled(){
 return true;
} protected override void LoadState(global::System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> b){  base.LoadState(b);
                // Views are appended in a fixed sequence: label, caption and filtered views, then
                // inputs as primary, secondary, shear Y, first node, tertiary, shear Z, second
                // node, third, fourth and rotation.
                AddView(CreateLabel());
                AddView(CreateCaptionView());
                AddView(CreateFilteredView());
                AddView(CreatePrimaryAxialResult());
                AddView(CreateSecondaryAxialResult());
                AddView(CreateShearYResult());
                AddView(CreateFilteredFirstNodeResult());
                AddView(CreateTertiaryAxialResult());
                AddView(CreateShearZResult());
                AddView(CreateFilteredSecondNodeResult());
                AddView(CreateThirdNodeResult());
                AddView(CreateFourthNodeResult());
                AddView(CreateRotationResult());
                // Tag columns come from the left, right and bottom cells only, and the top cell
                // gets none even though ExportToSolidFile saves its items.
                AddView(LeftCell.CreateTagColumn());
                AddView(RightCell.CreateTagColumn());
                AddView(BottomCell.CreateTagColumn());
                // The three computed views follow every input and match the header, row and footer
                // keys that the constructor attached calculators to.
                AddView(CreateHeaderView());
                AddView(CreateRowView());
                AddView(CreateFooterView());
}  internal DoublePropertyItem CreatePrimaryAxialResult() {  return DoublePropertyItem.GetOrCreate(PrimaryAxialLoad,PrimaryAxialLoad,this,false,true,ColumnMode.Stretch,false,false,false,false,true,GetContext(),CaseTextSource,ButtonStyle.Compact); }
/// <summary>
/// All numeric editors share one call shape, passing the node twice with identical flags, context,
/// text source and compact button style; only the node differs.
/// </summary>
internal DoublePropertyItem CreateSecondaryAxialResult() {  return DoublePropertyItem.GetOrCreate(SecondaryAxialLoad,SecondaryAxialLoad,this,false,true,ColumnMode.Stretch,false,false,false,false,true,GetContext(),CaseTextSource,ButtonStyle.Compact); }
internal DoublePropertyItem CreateTertiaryAxialResult() {  return DoublePropertyItem.GetOrCreate(TertiaryAxialLoad,TertiaryAxialLoad,this,false,true,ColumnMode.Stretch,false,false,false,false,true,GetContext(),CaseTextSource,ButtonStyle.Compact); }
internal DoublePropertyItem CreateShearYResult() {  return DoublePropertyItem.GetOrCreate(ShearYLoad,ShearYLoad,this,false,true,ColumnMode.Stretch,false,false,false,false,true,GetContext(),CaseTextSource,ButtonStyle.Compact); }
internal DoublePropertyItem CreateShearZResult() {  return DoublePropertyItem.GetOrCreate(ShearZLoad,ShearZLoad,this,false,true,ColumnMode.Stretch,false,false,false,false,true,GetContext(),CaseTextSource,ButtonStyle.Compact); }
/// <summary>
/// The first and second node editors offer only CaseOffset entries that are not locked, whereas the
/// third and fourth list every entry.
/// </summary>
internal CalcItem<TileStyle>CreateFilteredFirstNodeResult() {  return CalcItem<TileStyle>.GetOrCreate(false,FirstNodeRef,FirstNodeRef,this,false,true,CaseOffset.GetAll().Where(a=>!a.IsLocked()),ColumnMode.Stretch,false,false,false,false,true,GetContext(),CaseTextSource,false,StringDecoder.GetString(994812518),ButtonStyle.Compact); }
internal CalcItem<TileStyle>CreateFilteredSecondNodeResult() {  return CalcItem<TileStyle>.GetOrCreate(false,SecondNodeRef,SecondNodeRef,this,false,true,CaseOffset.GetAll().Where(a=>!a.IsLocked()),ColumnMode.Stretch,false,false,false,false,true,GetContext(),CaseTextSource,false,StringDecoder.GetString(994812518),ButtonStyle.Compact); }
internal CalcItem<TileStyle>CreateThirdNodeResult() {  return CalcItem<TileStyle>.GetOrCreate(false,ThirdNodeRef,ThirdNodeRef,this,false,true,CaseOffset.GetAll(),ColumnMode.Stretch,false,false,false,false,true,GetContext(),CaseTextSource,false,StringDecoder.GetString(994812518),ButtonStyle.Compact); }
internal CalcItem<TileStyle>CreateFourthNodeResult() {  return CalcItem<TileStyle>.GetOrCreate(false,FourthNodeRef,FourthNodeRef,this,false,true,CaseOffset.GetAll(),ColumnMode.Stretch,false,false,false,false,true,GetContext(),CaseTextSource,false,StringDecoder.GetString(994812518),ButtonStyle.Compact); }
internal DoublePropertyItem CreateRotationResult() {  return DoublePropertyItem.GetOrCreate(RotationLoad,RotationLoad,this,false,true,ColumnMode.Stretch,false,false,false,false,true,GetContext(),CaseTextSource,ButtonStyle.Compact); }
/// <summary>
/// Gathers nodes for host b from every left-cell item, then every right-cell item, and returns them
/// as an array without reading the numeric inputs.
/// </summary>
internal override global::System.Collections.Generic.IEnumerable<PropertyBag>GetBeforeItems(Dialogs.ICalcerHost b){  new ValuePair(b,this);
                global::System.Collections.Generic.List<PropertyBag>e=new System.Collections.Generic.List<PropertyBag>();
                foreach (var m in LeftCell.Items)
                {e.AddRange(m.CreateNodes(b));
}foreach (var p in RightCell.Items)
                {e.AddRange(p.CreateNodes(b));
}return e.ToArray();
} internal override global::System.Collections.Generic.IEnumerable<PropertyBag>GetAfterItems(Dialogs.ICalcerHost b){  PropertyBag e;global::System.Collections.Generic.List<PropertyBag>i;ValuePair m=new ValuePair(b,this);
                // Cell nodes come first (left, then bottom), then derived bags. With the defaults,
                // r = sqrt(18² + 30²) ≈ 34.99.
                i=new System.Collections.Generic.List<PropertyBag>();
                foreach (var dx in LeftCell.Items)
                {i.AddRange(dx.CreateNodes(b));
}foreach (var dy in BottomCell.Items)
                {i.AddRange(dy.CreateNodes(b));
}{
                // All eight lookups must succeed, or an empty array is returned and the cell nodes
                // gathered above are dropped. The dynamic values convert on assignment: s is
                // tertiary, df shear Z, y primary, by secondary, @as shear Y, x the second node, z
                // the first and da the third. If s and y are both zero, r is zero and the double
                // divisions give infinity or NaN rather than throwing.
                dynamic id;if(!m.TryGetValue(TertiaryAxialLoad,out id)){return new PropertyBag[0];
}dynamic@if;if(!m.TryGetValue(ShearZLoad,out@if)){return new PropertyBag[0];
}dynamic@in;if(!m.TryGetValue(SecondNodeRef,out@in)){return new PropertyBag[0];
}dynamic@is;if(!m.TryGetValue(PrimaryAxialLoad,out@is)){return new PropertyBag[0];
}dynamic ms;if(!m.TryGetValue(SecondaryAxialLoad,out ms)){return new PropertyBag[0];
}dynamic on;if(!m.TryGetValue(ShearYLoad,out on)){return new PropertyBag[0];
}dynamic@or;if(!m.TryGetValue(FirstNodeRef,out@or)){return new PropertyBag[0];
}dynamic pp;if(!m.TryGetValue(ThirdNodeRef,out pp)){return new PropertyBag[0];
}double r,s=id,df=@if,y=@is,by=ms,@as=on;TileStyle x=@in,z=@or,da=pp;r=Math.Sqrt(
                Math.Pow(s,2)+Math.Pow(y,2)
                );if (x!=null)
                {if (x.IsVisible())
                {e=new PropertyBag(string.Empty,(s-@as) / r,1.0,new (string,string)[]{("cat",StringDecoder.GetString(994795975)),("calc",x.GetTag())});
 // A visible second node adds only the ratio (s − shear Y) / r with an empty name, which is (18 −
 // 3) / 34.99 ≈ 0.429 with the defaults, tagged by the node's GetTag.
 i.Add(e);
}
else
                {e=new PropertyBag(StringDecoder.GetString(994821724),df*(s-@as)/r,1.0,new (string,string)[]{("cat",StringDecoder.GetString(994795834)),("calc", x.GetTag())});i.Add(e);
 // A hidden second node adds two bags: first shear Z times the ratio under a decoded name and a
 // second decoded category (2 × 0.429 ≈ 0.857), then the same ratio bag a visible node gets.
 e=new PropertyBag(string.Empty,(s-@as) / r,1.0,new (string,string)[]{("cat",StringDecoder.GetString(994795975)),("calc", x.GetTag())});
i.Add(e);
}
}if (z!=null)
                {if (z.IsVisible())
                {e=new PropertyBag(string.Empty,(y+by) / r,1.0,new (string,string)[]{("cat",StringDecoder.GetString(994795975)),("calc",z.GetTag())});
i.Add(e);
}
else
                {e=new PropertyBag(StringDecoder.GetString(994821724),@as*(y+by)/r,1.0,new (string,string)[]{("cat",StringDecoder.GetString(994795834)),("calc", z.GetTag())});i.Add(e);
// When the first node is hidden, its product uses shear Y (3 × 0.943 ≈ 2.83), whereas the second
// node's product uses shear Z.
e=new PropertyBag(string.Empty,(y+by) / r,1.0,new (string,string)[]{("cat",StringDecoder.GetString(994795975)),("calc", z.GetTag())});
i.Add(e);
}
}if (da!=null)
                {e=new PropertyBag(StringDecoder.GetString(994821724),s*y/2.0/r,1.0,new (string,string)[]{("cat",StringDecoder.GetString(994795834)),("calc", da.GetTag())});i.Add(e);
}dynamic sd;if(!m.TryGetValue(AxisKind3.BoundsDescriptor,out sd)){return new PropertyBag[0];
}Bounds @do=sd;e=new PropertyBag(string.Empty,1.0,1.0,new (string,string)[]{("cat","kesi"),("kesi",@do.GetLabel())});i.Add(e);
// A set third node adds just one bag, s × y / 2 / r (18 × 30 / 2 / 34.99 ≈ 7.72), with no
// visibility check. The bounds value then adds a 1.0 bag with its label, and a missing bounds
// value still empties the whole result. Unset node choices add nothing.
return i.ToArray();
} } [System.Runtime.CompilerServices.SpecialName]
 internal override bool IsOutputEnabled(){
 // Output is enabled unconditionally, like calculation.
 return true;
}internal override void ExportToSolidFile(PrilaFens.DB_SettingsData.DBFile_Solid b)
{
// Saves the bounds subtype and kind id, rows from the left, right, top and bottom cells in that
// order, then the five dimensions. After them come the first, second and third node choices as
// (level, row, column) tuples. The arguments are positional, so reorder them only together with
// the data type's constructor. Rotation and the fourth node choice are not written. An unset node
// choice is written as a default tuple.
Bounds p=GetCalcerValue(AxisKind3.BoundsDescriptor)
;double r=GetCalcerValue(PrimaryAxialLoad);double s=GetCalcerValue(SecondaryAxialLoad);double x=GetCalcerValue(TertiaryAxialLoad);double y=GetCalcerValue(ShearYLoad);double z=GetCalcerValue(ShearZLoad);TileStyle e=GetCalcerValue(FirstNodeRef);TileStyle i=GetCalcerValue(SecondNodeRef);TileStyle m=GetCalcerValue(ThirdNodeRef);PrilaFens.DB_SettingsData.StairCoverData @as=new PrilaFens.DB_SettingsData.StairCoverData(GetName()
,p.GetSubtype(),p.GetKindId(),LeftCell.Items.Select(dx=>dx.ReadState()).ToArray()
,
                RightCell.Items.Select(dx=>dx.ReadState()
                ).ToArray()
,
                TopCell.Items.Select(dx=>dx.ReadState()
                ).ToArray()
,
                BottomCell.Items.Select(dy=>dy.ReadState()).ToArray()
,
                r,s,x,y,z,e==null?default:(e.GetLevel(),e.GetRow(),e.GetColumn()),i==null?default:(i.GetLevel(),i.GetRow(),i.GetColumn()),m==null?default:(m.GetLevel(),m.GetRow(),m.GetColumn()));
// Each call adds one StairCoverData record to b, built from the values read above.
b.AddData(@as);
 }
 }
