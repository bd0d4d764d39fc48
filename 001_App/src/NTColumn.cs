/*
 * Models a column-type assignment that keeps a material comment, a group, a beam section, two
 * numbers, a scale and an optional range as calculator literals. It shows them as editable
 * property rows and writes them as text lines into a report. The constructor seeds every literal,
 * creates the child body held in sheet, and registers the instance with the command's source
 * table. BuildNodes lays out the rows, and EvaluateInto reads each value through the region
 * builder's conversions before emitting one extra line per qualifying CursorKeys child of sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ETABSv1;
using Xceed.Wpf.Toolkit;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed partial class NTColumn : Assignment {
  /// <summary>
  /// Child body whose Children EvaluateInto scans for CursorKeys entries and whose tree view
  /// BuildNodes appends as the last row.
  /// </summary>
  internal BinderBase sheet;
  /// <summary>
  /// m and p become the left and right values, r is wrapped in a GroupInfo, s is wrapped in an
  /// NTSectionBeam, and x is the material comment.
  /// </summary>
  internal NTColumn(NTStory b, AnnotationToolCommand e, string i, double m, double p, NTSectionColumn r, DisplayMode2 s, Comment x, params ICalcerHost[] y) : base(b, e, i, BlockKind.Column, y) {
    this.sheet = new GravityBody(this, e, false, false, new CalcerDescriptor(new ResourceKey((byte)7, StringDecoder.GetString(994590759)), StringDecoder.GetString(994606983), StringDecoder.GetString(994635017), StringDecoder.GetString(994778409), null), new ICalcerHost[] { });
    // With no comment passed, the first Comment among the command's blocks is used; if the command
    // has none, x stays null and the material literal is set to null.
    if (x == null) {
      x = (Comment)this.GetCommand().Blocks.Where((b) => (b is Comment)).FirstOrDefault();
    }
    this.SetCalcerLiteral(Assignment.MaterialProp, false, x);
    this.SetCalcerLiteral(ResultCalc, false, new GroupInfo(r));
    this.SetCalcerLiteral(SectionCalc, false, new NTSectionBeam(s));
    this.SetCalcerLiteral(LeftCalc, false, m);
    this.SetCalcerLiteral(RightCalc, false, p);
    // The range starts empty and the scale starts at 1.0, so a row for either shows a defined
    // value before the user edits it.
    this.SetCalcerLiteral(RangeCalc, false, null);
    this.SetCalcerLiteral(ScaleCalc, false, 1.0);
    // The exporter is built only for what its constructor does with the export calcer and this
    // instance; the reference is not kept.
    new DynamicRecordExporter(this.GetCalcer(Assignment.ExportProp, true), Assignment.ExportProp, this);
    // Registration comes after every literal is set, so the source table receives the instance
    // with all its values in place.
    this.GetCommand().GetSourceTable().DoAddValue(this);
  }
  /// <summary>
  /// Metadata shared by every NTColumn: ResultCalc, SectionCalc and RangeCalc carry typed values,
  /// while LeftCalc, RightCalc and ScaleCalc are numeric nodes using
  /// AnnotationToolCommand.Standard2.
  /// </summary>
  internal static readonly NTCalcMetaProp ResultCalc = new NTCalcMetaProp(typeof(NTColumn), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994590936)), StringDecoder.GetString(994590861), string.Empty, string.Empty, null), typeof(GroupInfo), null, false, false);
  internal static readonly NTCalcMetaProp SectionCalc = new NTCalcMetaProp(typeof(NTColumn), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994590864)), StringDecoder.GetString(994591557), StringDecoder.GetString(994591590), StringDecoder.GetString(994591533), null), typeof(NTSectionBeam), null, false, false);
  internal static readonly TypedValueNode LeftCalc = new TypedValueNode(typeof(NTColumn), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994591698)), StringDecoder.GetString(994591623), StringDecoder.GetString(994591637), StringDecoder.GetString(994591533), null), AnnotationToolCommand.Standard2, null, null);
  internal static readonly TypedValueNode RightCalc = new TypedValueNode(typeof(NTColumn), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994591654)), StringDecoder.GetString(994591323), StringDecoder.GetString(994591353), StringDecoder.GetString(994591533), null), AnnotationToolCommand.Standard2, null, null);
  internal static readonly TypedValueNode ScaleCalc = new TypedValueNode(typeof(NTColumn), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994591258)), StringDecoder.GetString(994591439), StringDecoder.GetString(994591483), StringDecoder.GetString(994591533), null), AnnotationToolCommand.Standard2, null, null);
  internal static readonly NTCalcMetaProp RangeCalc = new NTCalcMetaProp(typeof(NTColumn), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994591398)), StringDecoder.GetString(994592091), StringDecoder.GetString(994592123), StringDecoder.GetString(994591533), null), typeof(Assignment), null, false, false);
  internal override void OnAttached(BuildOptions b) {
    base.OnAttached(b);
    // Runs after the base attach, so the model data is rebuilt once the base setup for attaching
    // has been done.
    RegenerateModelData();
  }
  internal override void OnDetached(BuildOptions b) {
    base.OnDetached(b);
  }
  /// <summary>
  /// Rows appear in this order: range, material, left value, right value, group, section, an
  /// optional scale row, then the sheet's tree.
  /// </summary>
  protected override void BuildNodes(Dictionary<object, CalcerPropertySnap> b) {
    base.BuildNodes(b);
    AddItem(CreateFilteredRows());
    AddItem(CreateRowCollection());
    AddItem(CreateOffsetCalc());
    AddItem(CreateIndexCalc());
    AddItem(CreateXCalc());
    AddItem(CreateYCalc());
    // The constructor always seeds an NTSectionBeam here; the scale row is added only when its
    // type is Custom, so other sections hide the scale.
    if ((this.GetCalcerValue(SectionCalc) as NTSectionBeam).SectionType == DisplayMode2.Custom) {
      AddItem(CreateFlagCalc());
    }
    AddItem(sheet.CreateTreeView());
  }
  internal CalcItem<Comment> CreateRowCollection() {
    // The material row's choices are the Comment entries of the command's menu, and it uses the
    // same fixed column and dropdown style as the other rows.
    return CalcItem<Comment>.GetOrCreate(false, Assignment.MaterialProp, Assignment.MaterialProp, this, true, true, this.GetCommand().BuildMenu().Where((b) => (b is Comment)).Cast<Comment>(), ColumnMode.Fixed, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Dropdown, null, false, null);
  }
  internal DoublePropertyItem CreateOffsetCalc() {
    return DoublePropertyItem.GetOrCreate(LeftCalc, LeftCalc, this, false, true, ColumnMode.Fixed, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Dropdown, null, false, null);
  }
  internal DoublePropertyItem CreateIndexCalc() {
    return DoublePropertyItem.GetOrCreate(RightCalc, RightCalc, this, false, true, ColumnMode.Fixed, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Dropdown, null, false, null);
  }
  internal CalcItem<GroupInfo> CreateXCalc() {
    return CalcItem<GroupInfo>.GetOrCreate(false, ResultCalc, ResultCalc, this, false, true, GroupInfo.GetDefault(), ColumnMode.Fixed, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Dropdown, null, false, null);
  }
  internal CalcItem<NTSectionBeam> CreateYCalc() {
    return CalcItem<NTSectionBeam>.GetOrCreate(false, SectionCalc, SectionCalc, this, false, true, NTSectionBeam.GetDefault(), ColumnMode.Fixed, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Dropdown, null, false, null);
  }
  internal DoublePropertyItem CreateFlagCalc() {
    return DoublePropertyItem.GetOrCreate(ScaleCalc, ScaleCalc, this, false, true, ColumnMode.Fixed, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Dropdown, null, false, null);
  }
  internal CalcItem<Assignment> CreateFilteredRows() {
    // Choices are the RangeReference entries of the command's menu; this row passes true in two
    // positions where the other typed rows pass false.
    return CalcItem<Assignment>.GetOrCreate(false, RangeCalc, RangeCalc, this, false, true, this.GetCommand().BuildMenu().Where((b) => (b is RangeReference)), ColumnMode.Fixed, true, false, false, false, true, GetContext(), CaseTextSource, true, StringDecoder.GetString(994592158), ButtonStyle.Dropdown, null, false, null);
  }
  internal override bool IsEvaluable() {
    // Every column can be evaluated; no state is checked.
    return true;
  }
  internal override IEnumerable<ChildItem> EvaluateInto(ReportBuilder b, RegionBuilder2 e, BuildContext i) {
    string m;
    CursorKeys p;
    double r;
    // The group and section lines are written only when their converted values are non-null, but
    // the left and right lines below are always written, even when a value is 0.
    GroupInfo x = e.ApplyConversions(this, new NTCalcMetaProp[] { ResultCalc });
    if (x != null) {
      b.AddText(StringDecoder.GetString(994592160) + x.ToString(), i, true, false, 0);
    }
    BodyRegistry y;
    IPathSegment z;
    NTSectionBeam section = e.ApplyConversions(this, new NTCalcMetaProp[] { SectionCalc });
    if (section != null) {
      b.AddText(StringDecoder.GetString(994591808) + section.ToString(), i, true, false, 0);
    }
    double by;
    double left = e.ApplyConversions(this, new NTCalcMetaProp[] { LeftCalc });
    b.AddText(StringDecoder.GetString(994591870) + left.ToString(), i, true, false, 0);
    double right = e.ApplyConversions(this, new NTCalcMetaProp[] { RightCalc });
    b.AddText(StringDecoder.GetString(994591753) + right.ToString(), i, true, false, 0);
    // Only children that are CursorKeys contribute; each reads four converted values before
    // deciding whether to emit a line.
    foreach (BaseNode node in sheet.Children) {
      p = node as CursorKeys;
      if (p != null) {
        y = e.ApplyConversions(p, new NTCalcMetaProp[] { CursorKeys.PrimaryCalcer });
        z = e.ApplyConversions(p, new NTCalcMetaProp[] { CursorKeys.SecondaryCalcer });
        r = e.ApplyConversions(p, new NTCalcMetaProp[] { CursorKeys.TertiaryCalcer });
        by = e.ApplyConversions(p, new NTCalcMetaProp[] { CursorKeys.QuaternaryCalcer });
        // A zero tertiary value suppresses the child's line. Otherwise its sign picks one of two
        // prefixes, and its magnitude is appended unless it is exactly 1: r = -2.5 gives the
        // negative prefix then 2.5, while r = 1 gives the positive prefix alone.
        if (r != 0d) {
          m = string.Empty;
          if (r > 0d) {
            m += StringDecoder.GetString(994831836);
          }
          else {
            m += StringDecoder.GetString(994836406);
          }
          r = Math.Abs(r);
          if (r != 1d) {
            m += r.ToString();
          }
          if (y != null) {
            m += y.ToString();
          }
          if (z != null) {
            // The secondary segment's display name and a nonzero quaternary value are each
            // appended between an opening string and a closing string.
            m = m + StringDecoder.GetString(994591772) + z.GetDisplayName() + StringDecoder.GetString(994832696);
          }
          if (by != 0d) {
            m = m + StringDecoder.GetString(994591790) + by.ToString() + StringDecoder.GetString(994832696);
          }
          if (m != string.Empty) {
            b.AddText(StringDecoder.GetString(994591807) + m, i, true, false, 0);
          }
        }
      }
    }
    // All output goes through b, so an empty array is returned and no child items are produced.
    return new ChildItem[0];
  }
}
