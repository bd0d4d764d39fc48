/*
 * Builds force profiles for a load tied to a load case from the two sides of a band plot.
 * GetPositiveForces reads the plot's start side in stored order and GetNegativeForces reads its
 * end side in reverse. Both pass their side to BuildProfile, which turns each row into one
 * ProfileItem. Equality and hashing defer entirely to Anchor, and report building is the base
 * behaviour unchanged.
 */
using Aspose.Words;
using static PrilaFens.WinMain;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ConcentratedLoad : Anchor, IEquatable<ConcentratedLoad> {
  /// <summary>
  /// Source of both profiles; if it is null, or the side asked for is null, the force getters
  /// return null instead of an array.
  /// </summary>
  private BandPlot bandPlot;

  public ConcentratedLoad(LoadCaseElement loadCase, double factor, object source, BandPlot plot)
  : base("fse6edp-02", loadCase, factor, source) {
    bandPlot = plot;
  }

  internal override List<ChildItem> BuildItems(ReportBuilder builder, BuildContext context, bool newLine, Scope2 scope) {
    return base.BuildItems(builder, context, newLine, scope);
  }

  public override bool Equals(object other) {
    return Equals(other as ConcentratedLoad);
  }

  public bool Equals(ConcentratedLoad other) {
    return other != null && base.Equals((Anchor)other);
  }

  public override int GetHashCode() {
    return 624022166 + base.GetHashCode();
  }

  public static bool operator ==(ConcentratedLoad left, ConcentratedLoad right) {
    return EqualityComparer<ConcentratedLoad>.Default.Equals(left, right);
  }

  public static bool operator !=(ConcentratedLoad left, ConcentratedLoad right) {
    return !(left == right);
  }

  internal ProfileItem[] GetPositiveForces(int index) {
    if(bandPlot == null || bandPlot.StartSide == null) { return null; }

    return BuildProfile(bandPlot.StartSide, index, true);
  }

  internal ProfileItem[] GetNegativeForces(int index) {
    if(bandPlot == null || bandPlot.EndSide == null) { return null; }

    return BuildProfile(bandPlot.EndSide, index, false);
  }

  /// <summary>
  /// Each row yields one item: its label is the style tag unless the row has a non-empty custom
  /// label. The force is nominal * 0.0001 for a visible style, otherwise nominal * current *
  /// 0.000001, then times 10000. So a visible row with nominal 5 gives 5, and a hidden row with
  /// nominal 200 and current 3 gives 6. Visible rows pass -1 in place of nominal.
  /// </summary>
  private ProfileItem[] BuildProfile(SortableRow source, int index, bool reverse) {
    double force;
    ProfileItem[] items = null;
    int position = -1;

    if(source != null) {

      // Works on a copy so that reversing for the end side does not reorder the plot's own items.
      // The cast throws if Items is not of that type.
      List<ScaledValueRow> rows = new List<ScaledValueRow>((IEnumerable<ScaledValueRow>)source.Items);

      if(reverse) { rows.Reverse(); }

      items = new ProfileItem[rows.Count];

      foreach(ScaledValueRow row in rows) {
        position++;

        double current = MBuilding.GetValue(row, new CalcerKey[] { ScaledValueRow.CurrentValue });
        TileStyle style = MBuilding.GetValue(row, new CalcerKey[] { ScaledValueRow.Style });
        double nominal = MBuilding.GetValue(row, new CalcerKey[] { ScaledValueRow.NominalValue });

        string label = style.GetTag();

        string customLabel = MBuilding.GetValue(row, new CalcerKey[] { ScaledValueRow.Label });
        if(customLabel != null && customLabel != String.Empty) { label = customLabel; }

        force = 0d;

        if(style.IsVisible()) { force += nominal * 0.0001; }
        else { force += nominal * current * 0.000001; }

        items[position] = new ProfileItem(index, label, current, style.IsVisible() ? -1d : nominal, force * 10000d, AnnotationToolCommand.ToColor(row.GetCalcerValue(CalcerKeys2.LineColorKey)).Value);
      }

    }
    else { return null; }
    return items;
  }
}
