/*
 * Keeps an ordered list of scaled value rows for an owner node and shows it as a grid property
 * with add, delete, move-down and move-up commands. Order lives in each row's Index literal, not
 * in its position in the collection. So every insert, removal and move ends by rewriting indices
 * to a gap-free 0-based run. Each command handler collects the grid selection, calls the matching
 * structural method, then adds an undo stop point and commits the context. GetSortKey decides
 * whether the grid shows that order ascending or reversed.
 */
#pragma warning disable IDE1006 // Naming Styles

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

[Serializable]
internal sealed partial class SortableRow : CalcerBase {
  /// <summary>
  /// The row collection that every structural method reads and renumbers; the constructor creates
  /// it with this instance as owner and the shared context.
  /// </summary>
  internal dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<ScaledValueRow> Items;
  private string tag;
  private string caption;
  /// <summary>
  /// Read only by GetSortKey, where true reverses the displayed order.
  /// </summary>
  private bool descending;

  /// <summary>
  /// The command's key host goes first, and Union drops any duplicate of it from hosts. The tag is
  /// written under ItemCountKey before Items exists; CreateTagColumn binds that same key.
  /// </summary>
  internal SortableRow(CalcerNode owner, AnnotationToolCommand command, string tag, string caption, bool descending, params Dialogs.ICalcerHost[] hosts)
    : base(owner, command, new Dialogs.ICalcerHost[] { command.GetKey06() }.Union(hosts).ToArray()) {
    this.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, tag);
    this.tag = tag;
    this.caption = caption;
    this.descending = descending;
    Items = new dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<ScaledValueRow>(this, true, this.GetContext());
  }

  protected override void RegisterColumns(Dictionary<object, Dialogs.IPropertyItem> columns) {
    base.RegisterColumns(columns);
    this.AddPropertyItem(this.CreateTagColumn());
    this.AddPropertyItem(this.CreateItemsList());
  }

  /// <summary>
  /// On an empty list LastOrDefault gives null, and InsertAfter then creates the first row;
  /// otherwise the new row goes after the last row in enumeration order. When the style is visible,
  /// its opacity replaces the passed value.
  /// </summary>
  internal void AddItem(TileStyle style, double value) {
    ScaledValueRow row = this.InsertAfter(Items.LastOrDefault(), style);

    if (style.IsVisible()) {
      value = style.GetOpacity();
    }

    row.SetCalcerLiteral(ScaledValueRow.CurrentValue, false, value);
  }

  internal AlignmentProperty CreateTagColumn() {
    return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, default(ColumnMode), false, false, false, false, false, this.GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
  }

  /// <summary>
  /// tag and caption feed the list descriptor, and GetSortKey supplies the ordering the grid view
  /// sorts by.
  /// </summary>
  public SortedObservableList<ScaledValueRow> CreateItemsList() {
    return SortedObservableList<ScaledValueRow>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994725059)), tag, caption, StringDecoder.GetString(994725108), default((bool, byte, byte, byte, byte)?)), Items, true, CaseTextSource, false, false, ViewMode.Grid, this.CreateCommands(), null, this.GetSortKey, null, false);
  }

  /// <summary>
  /// Five commands in display order: add, delete, move down, move up, and a fifth entry that also
  /// calls OnDeleteRows.
  /// </summary>
  private ItemCommand[] CreateCommands() {
    return new ItemCommand[] {
      new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994724997)), StringDecoder.GetString(994725054), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), this.OnAddRow, StringDecoder.GetString(994725706), null, string.Empty),
      new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994725726)), StringDecoder.GetString(994725747), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), this.OnDeleteRows, StringDecoder.GetString(994725663), null, string.Empty),
      new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994725677)), StringDecoder.GetString(994725830), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), this.OnMoveDown, StringDecoder.GetString(994725844), null, string.Empty),
      new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994725871)), StringDecoder.GetString(994725760), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), this.OnMoveUp, StringDecoder.GetString(994725776), null, string.Empty),
      new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994725797)), StringDecoder.GetString(994725470), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), this.OnDeleteRows, StringDecoder.GetString(994835995), null, string.Empty)
    };
  }

  private void OnAddRow(IEnumerable selection) {
    ScaledValueRow added = null;
    List<ScaledValueRow> rows = new List<ScaledValueRow>();

    foreach (ScaledValueRow row in selection) {
      rows.Add(row);
    }

    // With no selection the new row goes after the last item; on an empty list that anchor is
    // null, which InsertAfter accepts only while Items is empty.
    if (rows.Count == 0) {
      rows.Add(Items.LastOrDefault());
    }

    // The first style CaseOffset returns is used; with none, nothing is added and nothing is
    // committed.
    TileStyle style = CaseOffset.GetAll().FirstOrDefault();

    if (style != null) {
      // The anchor is the last row in the order the selection enumerates, not the row with the
      // highest index.
      added = this.InsertAfter(rows.LastOrDefault(), style);
    }

    if (added != null) {
      this.GetContext().AddStopPoint(StringDecoder.GetString(994725483));
      this.GetContext().Commit();
    }
  }

  private void OnMoveDown(IEnumerable selection) {
    List<ScaledValueRow> rows = new List<ScaledValueRow>();

    foreach (ScaledValueRow row in selection) {
      rows.Add(row);
    }

    // An empty selection moves nothing and records no stop point.
    if (rows.Count == 0) {
      return;
    }

    this.MoveDown(rows);
    this.GetContext().AddStopPoint(StringDecoder.GetString(994725488));
    this.GetContext().Commit();
  }

  private void OnMoveUp(IEnumerable selection) {
    List<ScaledValueRow> rows = new List<ScaledValueRow>();

    foreach (ScaledValueRow row in selection) {
      rows.Add(row);
    }

    if (rows.Count == 0) {
      return;
    }

    this.MoveUp(rows);
    this.GetContext().AddStopPoint(StringDecoder.GetString(994725488));
    this.GetContext().Commit();
  }

  private void OnDeleteRows(IEnumerable selection) {
    List<ScaledValueRow> rows = new List<ScaledValueRow>();

    foreach (ScaledValueRow row in selection) {
      rows.Add(row);
    }

    this.RemoveRows(rows);

    // A stop point is recorded whenever the selection was non-empty.
    if (rows.Count > 0) {
      this.GetContext().AddStopPoint(StringDecoder.GetString(994725401));
      this.GetContext().Commit();
    }
  }

  internal void RemoveRows(IEnumerable<ScaledValueRow> rows) {
    bool failed;
    // The history position is saved so a failed removal can be rolled back as a whole.
    int checkpoint = this.GetContext().GetHistoryIndex();

    try {
      failed = false;

      // Rows reporting IsVerified are skipped. Once one RemoveValue returns false, the ||
      // short-circuits and no further removals are tried.
      foreach (ScaledValueRow row in rows.Where(x => !x.IsVerified()).ToArray()) {
        failed = failed || !Items.RemoveValue(row);
      }

      if (failed) {
        this.GetContext().RestoreCheckpoint(checkpoint);
        return;
      }

      int index = 0;

      // Closes gaps: with indices 0,1,2,3 and row 1 removed, rows 0,2,3 are rewritten to 0,1,2.
      foreach (ScaledValueRow row in Items.OrderBy(x => x.ReadIndex()).ToArray()) {
        row.SetCalcerLiteral(ScaledValueRow.Index, false, index++);
      }
    } catch {
      // Any exception also rolls back to the checkpoint and is not rethrown.
      this.GetContext().RestoreCheckpoint(checkpoint);
    }
  }

  internal void MoveDown(IEnumerable<ScaledValueRow> rows) {
    // Sorting bottom-first lets a contiguous block move as one, because each lower member finds
    // the slot below it already vacated.
    List<ScaledValueRow> selected = new List<ScaledValueRow>(rows.OrderBy(x => -x.ReadIndex()));
    List<ScaledValueRow> others = new List<ScaledValueRow>(Items.Except(selected).OrderBy(x => x.ReadIndex()));

    // Nothing to do without a selection, or when every row is selected.
    if (selected.Count == 0 || others.Count == 0) {
      return;
    }

    foreach (ScaledValueRow row in selected.ToArray()) {
      // Example with rows 0..3 and 1,2 selected: 2 moves to 3, then 1 moves to 2. A selected row
      // that is already last, or that sits under a selected row which could not move, stays put.
      if (row.ReadIndex() < Items.Count() - 1 && !selected.Any(x => x.ReadIndex() == row.ReadIndex() + 1)) {
        row.SetCalcerLiteral(ScaledValueRow.Index, false, row.ReadIndex() + 1);
      }
    }

    foreach (ScaledValueRow row in others.ToArray()) {
      // Each unselected row displaced by the move steps up until its index is free; in the example
      // old row 3 goes 3, 2, 1.
      while (selected.Any(x => x.ReadIndex() == row.ReadIndex())) {
        row.SetCalcerLiteral(ScaledValueRow.Index, false, row.ReadIndex() - 1);
      }
    }

    int index = 0;

    // The final pass rewrites indices to 0..n-1, so the example ends as old 0, old 3, old 1, old
    // 2.
    foreach (ScaledValueRow row in Items.OrderBy(x => x.ReadIndex()).ToArray())
      row.SetCalcerLiteral(ScaledValueRow.Index, false, index++);
  }

  internal void MoveUp(IEnumerable<ScaledValueRow> rows) {
    // Mirrors MoveDown: sorting top-first lets a contiguous block move up together.
    List<ScaledValueRow> selected = new List<ScaledValueRow>(rows.OrderBy(x => x.ReadIndex()));
    List<ScaledValueRow> others = new List<ScaledValueRow>(Items.Except(selected).OrderBy(x => -x.ReadIndex()));

    if (selected.Count == 0 || others.Count == 0) {
      return;
    }

    foreach (ScaledValueRow row in selected.ToArray()) {
      // A selected row at index 0, or under a selected row above it that could not move, stays
      // put.
      if (row.ReadIndex() > 0 && !selected.Any(x => x.ReadIndex() == row.ReadIndex() - 1)) {
        row.SetCalcerLiteral(ScaledValueRow.Index, false, row.ReadIndex() - 1);
      }
    }

    foreach (ScaledValueRow row in others.ToArray()) {
      // Each displaced unselected row steps down past the moved block.
      while (selected.Any(x => x.ReadIndex() == row.ReadIndex())) {
        row.SetCalcerLiteral(ScaledValueRow.Index, false, row.ReadIndex() + 1);
      }
    }

    int index = 0;

    foreach (ScaledValueRow row in Items.OrderBy(x => x.ReadIndex()).ToArray())
      row.SetCalcerLiteral(ScaledValueRow.Index, false, index++);
  }

  /// <summary>
  /// A null anchor creates a row only when Items is empty and returns it without assigning an
  /// index; on a non-empty list it returns null.
  /// </summary>
  internal ScaledValueRow InsertAfter(ScaledValueRow anchor, TileStyle style) {
    if (anchor == null) {
      if (Items.Count() == 0) {
        return new ScaledValueRow(Items, this.GetCommand(), this, style, 5d, Array.Empty<Dialogs.ICalcerHost>());
      }

      return null;
    }

    // before and after are built with ToArray before the new row is constructed, so the new row
    // cannot appear in either. Example: indices 0,1,2 with anchor 1 give before 0,1 and after 2;
    // the new row gets 2 and old 2 becomes 3.
    ScaledValueRow[] before = Items.Where(x => x.ReadIndex() <= anchor.ReadIndex()).OrderBy(x => x.ReadIndex()).ToArray();
    ScaledValueRow added;
    int index;
    ScaledValueRow[] after = Items.Where(x => x.ReadIndex() > anchor.ReadIndex()).OrderBy(x => x.ReadIndex()).ToArray();
    added = new ScaledValueRow(Items, this.GetCommand(), this, style, 5d, Array.Empty<Dialogs.ICalcerHost>());
    IEnumerable<ScaledValueRow> ordered = before.Concat(new ScaledValueRow[] { added }).Concat(after);
    index = 0;

    foreach (ScaledValueRow row in ordered)
      row.SetCalcerLiteral(ScaledValueRow.Index, false, index++);

    return added;
  }

  /// <summary>
  /// Same as InsertAfter, except the anchor joins after, so the new row takes the anchor's index:
  /// anchor 1 in 0,1,2 puts it at 1 and shifts old 1,2 to 2,3.
  /// </summary>
  internal ScaledValueRow InsertBefore(ScaledValueRow anchor, TileStyle style) {
    if (anchor == null) {
      if (Items.Count() == 0) {
        return new ScaledValueRow(Items, this.GetCommand(), this, style, 5d, Array.Empty<Dialogs.ICalcerHost>());
      }

      return null;
    }

    ScaledValueRow[] before = Items.Where(x => x.ReadIndex() < anchor.ReadIndex()).OrderBy(x => x.ReadIndex()).ToArray();
    ScaledValueRow added;
    int index;
    ScaledValueRow[] after = Items.Where(x => x.ReadIndex() >= anchor.ReadIndex()).OrderBy(x => x.ReadIndex()).ToArray();
    added = new ScaledValueRow(Items, this.GetCommand(), this, style, 5d, Array.Empty<Dialogs.ICalcerHost>());
    IEnumerable<ScaledValueRow> ordered = before.Concat(new ScaledValueRow[] { added }).Concat(after);
    index = 0;

    foreach (ScaledValueRow row in ordered)
      row.SetCalcerLiteral(ScaledValueRow.Index, false, index++);

    return added;
  }

  /// <summary>
  /// Negating the index reverses the order when descending, so indices 0,1,2 sort as 2,1,0.
  /// </summary>
  private double GetSortKey(ScaledValueRow row) {
    return this.descending ? -row.ReadIndex() : row.ReadIndex();
  }
}
