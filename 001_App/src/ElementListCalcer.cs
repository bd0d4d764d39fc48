/*
 * Holds an ordered list of ElementDescriptor entries whose order is the integer read by
 * ReadIntValue, and shows that list as a grid with an add button and a remove button. Add and
 * remove go through InsertEntryAfter and RenumberEntries. Both rewrite each entry's ValueColumn to
 * 0, 1, 2 … so the sort key stays dense after every change. Each toolbar action commits an
 * undoable step in the shared context only when something changed, and Validate reports an error
 * when fewer than minimumCount entries remain.
 */
using Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

[Serializable]
internal sealed class ElementListCalcer : CalcerBase
{
    internal CalcerCollection<ElementDescriptor> items;
    internal CalcerCollection<ElementDescriptor> Elements => items;
    private string title;
    private string description;
    private int minimumCount;
    internal bool isHighlighted;
    /// <summary>
    /// The title string is stored as the ItemCountKey literal before the collection exists, and the
    /// calcer adds itself to the command's source table only after its fields are set.
    /// </summary>
    internal ElementListCalcer(CalcerNode b, AnnotationToolCommand e, string i, string m, int p, bool r, params ICalcerHost[] s) : base(b, e, s)
    {
      SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, i);
      title = i;
      minimumCount = p;
      isHighlighted = r;
      description = m;
      items = 
        new CalcerCollection<ElementDescriptor>(
          this, true, GetContext());
      GetCommand().GetSourceTable().DoAddValue(this);
    }

    internal override void Validate(BuildOptions b)
    {
      // An empty list fails here whenever minimumCount is above zero.
      if (items.GetCount() < minimumCount)
      {
        b.GetErrors().Add(StringDecoder.GetString(995061923));
        b.SetHasErrors(true);
      }
    }

    protected override void RegisterItems(
      Dictionary<object, ICalcerColumn> b)
    {
      // Base columns are registered first, then this calcer's own column and grid.
      base.RegisterItems(b);
      AddColumn(CreateColumn());
      AddColumn(CreateDataSource());
    }

    internal AlignmentProperty CreateColumn()
    {
      return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Normal, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Icon, null, false, null, false, HorizontalAlignment.Left);
    }

    public SortedObservableList<ElementDescriptor> CreateDataSource()
    {
      // The grid sorts entries by ReadIntValue, the same key the insert and renumber methods
      // rewrite.
      return SortedObservableList<ElementDescriptor>.GetOrCreate(
        new CalcerDescriptor(
          new ResourceKey((byte) 1, 
            StringDecoder.GetString(995062636)), title, description, StringDecoder.GetString(995062529),
          p: null), items, true, CaseTextSource, isHighlighted
        , false, ViewMode.Grid
        , CreateToolbarButtons(), null, 
        (ElementDescriptor b) => b.ReadIntValue(), null, false);
    }

    internal void AddEntry(double b, double e)
    {
      new ElementDescriptor(
        items, GetCommand(), this, b, e, Array.Empty<ICalcerHost>());
    }

    private ItemCommand[] CreateToolbarButtons()
    {
      return new ItemCommand[2]
      {
        new ItemCommand
        (new CalcerDescriptor(
            new ResourceKey(
              20, StringDecoder.GetString(995062560)), StringDecoder.GetString(994647196), string.Empty, string.Empty, p: null)
            , new System.Action<IEnumerable>(AddEntryAfterSelection), imageName: StringDecoder.GetString(994774351), null, string.Empty
          ),
        new ItemCommand
          (new CalcerDescriptor(
              new ResourceKey((byte) 20, 
                StringDecoder.GetString(995062741)), StringDecoder.GetString(994835995), string.Empty, string.Empty, p: null)
        ,
            new System.Action<IEnumerable>(RemoveSelection), imageName: StringDecoder.GetString(994835995), null, string.Empty
          )
      };
    }

    private void AddEntryAfterSelection(System.Collections.IEnumerable b)
    {
      List<ElementDescriptor> selected = new List<ElementDescriptor>();
      foreach (ElementDescriptor x in b)
      {
        selected.Add(x);
      }
      // With nothing selected, the item that LastOrDefault returns from the collection's iteration
      // order is used. On an empty list that is null, so InsertEntryAfter creates the first entry.
      if (selected.Count == 0)
      {
        selected.Add(
          Enumerable.LastOrDefault(items));
      }
      // A null result means nothing was inserted, so no undo step is committed.
      if (InsertEntryAfter(
                Enumerable.LastOrDefault(selected),
                10d, 1d) != null)
      {
        GetContext().SetUndoName(StringDecoder.GetString(994647883));
        GetContext().Commit();
      }
    }

    private void RemoveSelection(System.Collections.IEnumerable b)
    {
      List<ElementDescriptor> selected = new List<ElementDescriptor>();
      foreach (ElementDescriptor x in b)
      {
        selected.Add(x);
      }
      RenumberEntries(
        selected);
      // An undo step is committed only when the selection was not empty.
      if (selected.Count > 0)
      {
        GetContext().SetUndoName(StringDecoder.GetString(994725401));
        GetContext().Commit();
      }
    }
    /// <summary>
    /// Removes the given entries that are not verified. If any TryRemove reports failure, the
    /// transaction is rolled back and no entry is renumbered. Otherwise the remaining items are
    /// renumbered from 0 in their current ReadIntValue order.
    /// </summary>
    internal void RenumberEntries(IEnumerable<ElementDescriptor> b)
    {
      int num = GetContext().BeginTransaction();
      try
      {
        bool flag = false;
        // The filter is copied to an array so the collection is not iterated lazily while it is
        // being changed.
        foreach (ElementDescriptor entry
            in Enumerable.ToArray(
              Enumerable.Where(b, 
                x => !x.IsVerified())))
        {
          flag = flag || !
            items.TryRemove(entry);
        }
        if (flag)
        {
          GetContext().Rollback(num);
        }
        else
        {
          // For example, surviving values 0, 2 and 5 become 0, 1 and 2.
          int num2 = 0;
          foreach (ElementDescriptor entry
              in Enumerable.ToArray(
                Enumerable.OrderBy(items,
                  x => x.ReadIntValue())))
          {
            entry.SetCalcerLiteral(
                ElementDescriptor.ValueColumn, record: false, num2++);
          }
        }
      }
      catch
      {
        GetContext().Rollback(num);
      }
    }

    internal ElementDescriptor InsertEntryAfter(
      ElementDescriptor b, double e, double i
    )
    {
      if (b == null)
      {
        // Without an anchor, an entry is created only when the list is empty.
        if (Enumerable.Count(
              items) != 0)
        {
          return null;
        }
        return new ElementDescriptor(items, 
          GetCommand(), this, e, i, Array.Empty<ICalcerHost>());
      }
      // Both arrays are built before the new entry is constructed, so the new entry can be in
      // neither. Entries whose value equals the anchor's fall before the insertion point.
      ElementDescriptor[] before =
        Enumerable.ToArray(
          Enumerable.OrderBy(
            Enumerable.Where(
              items, 
              x => x.ReadIntValue() <= b.ReadIntValue()),
            x => x.ReadIntValue()));
      ElementDescriptor[] after =
        Enumerable.ToArray(
          Enumerable.OrderBy(
            Enumerable.Where(
              items, 
              x => x.ReadIntValue() > b.ReadIntValue()),
            x => x.ReadIntValue()));
      ElementDescriptor inserted = new 
        ElementDescriptor(items, GetCommand(), this, e, i, Array.Empty<ICalcerHost>());
      int num = 0;
      // Example: values 0, 1 and 2 with the anchor at 1 give before = [0, 1] and after = [2]. The
      // new entry gets 2 and the old 2 becomes 3.
      foreach (ElementDescriptor entry in 
          Enumerable.Concat(
            Enumerable.Concat(before, 
              new[]{inserted}), after))
      {
        entry.SetCalcerLiteral(ElementDescriptor.ValueColumn, record: false, num++);
      }
      return inserted;
    }
}
