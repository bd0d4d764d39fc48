/*
 * Keeps an editable table of BandSeriesCalculator rows, each a width and height pair, and reports
 * a build error when two rows share a width. The constructor registers a literal and the main
 * output calcer, creates the row collection and adds itself to the command's source table. The
 * table's add and remove commands create or delete rows, then add an undo stop point and commit
 * the context.
 */
using devDept.Eyeshot.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

[Serializable]
internal sealed class SummaryDialog : IPathSegment
{
    internal dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<BandSeriesCalculator> items;
    internal SummaryDialog(CalcerNode parent, AnnotationToolCommand command, string name, params Dialogs.ICalcerHost[] hosts) : base(parent, command, name, hosts)
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        new SummaryDialogCalcer(CreateCalcerSlot(IPathSegment.MainOutput, false), IPathSegment.MainOutput, this);
        items = new dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<BandSeriesCalculator>(this, true, GetContext());
        GetCommand().GetSourceTable().DoAddValue(this);
    }
    internal override void Leave(BuildOptions b)
    {
        base.Leave(b);
        // Each row is tested against every other row, so one duplicate pair is enough; widths 0.1,
        // 0.1, 0.3 add the error message once.
        if (items.Where(HasDuplicateWidth).Any())
        {
            b.GetErrors().Add(StringDecoder.GetString(994591171));
            b.SetHasErrors(true);
        }
    }
    protected override void AddPropertyRows(Dictionary<object, Dialogs.IPropertyItem> b)
    {
        base.AddPropertyRows(b);
        AddPropertyItem(CreateItemList());
        AddPropertyItem(GetOutputPart());
    }
    public SortedObservableList<BandSeriesCalculator> CreateItemList()
    {
        // Shows the rows as a table sorted by each row's width, with the add and remove commands
        // attached.
        return SortedObservableList<BandSeriesCalculator>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994591120)), StringDecoder.GetString(994590789), StringDecoder.GetString(994590789), StringDecoder.GetString(994818859), default(Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), items, true, CaseTextSource, false, false, ViewMode.Table, CreateCommands(), null, (BandSeriesCalculator b) =>
        {
            return b.GetWidth();
        }, null, false);
    }
    internal IList<double[]> GetPoints()
    {
        // Sorted by width ascending into [width, height] pairs; an empty collection gives an empty
        // array.
        return items.OrderBy(b => b.GetWidth()).Select(b => new double[]{b.GetWidth(), b.GetHeight()}).ToArray();
    }
    private ItemCommand[] CreateCommands()
    {
        return new ItemCommand[]{new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)(20), StringDecoder.GetString(994590809)), StringDecoder.GetString(994774351), string.Empty, string.Empty, default(Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), AddItem, StringDecoder.GetString(994774351), null, string.Empty), new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)(20), StringDecoder.GetString(994590834)), StringDecoder.GetString(994835995), string.Empty, string.Empty, default(Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), RemoveItems, StringDecoder.GetString(994835995), null, string.Empty)};
    }
    private void AddItem(System.Collections.IEnumerable selection)
    {
        BandSeriesCalculator item = null;
        // The new row goes 0.02 past the largest width and copies its height; last row 0.5, 3
        // gives 0.52, 3, and an empty table starts at 0, 0.
        BandSeriesCalculator last = items.OrderBy(b => b.GetWidth()).LastOrDefault();
        if (last != null)
        {
            item = new BandSeriesCalculator(items, GetCommand(), this, last.GetWidth() + 0.02, last.GetHeight(), System.Array.Empty<Dialogs.ICalcerHost>());
        }
        else
        {
            item = new BandSeriesCalculator(items, GetCommand(), this, 0, 0, System.Array.Empty<Dialogs.ICalcerHost>());
        }
        if (item != null)
        {
            GetContext().AddStopPoint(StringDecoder.GetString(994615156));
            GetContext().Commit();
        }
    }
    private void RemoveItems(System.Collections.IEnumerable selection)
    {
        bool removed = false;
        // Each selected object is cast to BandSeriesCalculator, so any other type throws here.
        foreach (BandSeriesCalculator p in selection)
        {
            p.Delete();
            removed = true;
        }
        // Commits only when at least one row was deleted, so an empty selection adds no stop
        // point.
        if (removed)
        {
            GetContext().AddStopPoint(StringDecoder.GetString(994615069));
            GetContext().Commit();
        }
    }
    private bool HasDuplicateWidth(BandSeriesCalculator b)
    {
        // The reference check keeps a row from matching itself; widths are compared exactly, so
        // 0.1 and 0.1000001 do not count as duplicates.
        return items.Where(other => (object)other != (object)b && b.GetWidth() == other.GetWidth()).Any();
    }
}
