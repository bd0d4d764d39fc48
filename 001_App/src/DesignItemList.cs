/*
 * Grid row that owns a list of ResultTable rows and shows them through a sorted grid view. The
 * constructor creates the list before it builds one ResultTable for each (key, value) pair.
 * RegisterItems adds the sorted view after the base registrations.
 */
using Dialogs;
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class DesignItemList : GridRow
{
    internal CalcerList<ResultTable> Rows;

    internal DesignItemList(CalcerNode owner, AnnotationToolCommand command, ArcModel model, string name, bool flag, AggregateMode mode, params (ZCoordinateKey key, RowValue value)[] rows)
        : base(owner, command, model, name, flag, mode, Array.Empty<ICalcerHost>())
    {
        // Must exist before the loop, since each ResultTable receives it as its first argument.
        Rows = new CalcerList<ResultTable>(this, false, GetContext());
        foreach ((ZCoordinateKey key, RowValue value) row in rows)
        {
            new ResultTable(Rows, command, this, row.key, row.value);
        }
    }

    internal ArcModel GetHostModel()
    {
        // Casting through object throws InvalidCastException when Owner is not an ArcModel.
        return (ArcModel)(object)Owner;
    }

    protected override void RegisterItems(Dictionary<object, PropertyEntry> b)
    {
        base.RegisterItems(b);
        AddChild(BuildRowSource());
    }

    public SortedObservableList<ResultTable> BuildRowSource()
    {
        return SortedObservableList<ResultTable>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994609364)), StringDecoder.GetString(994621604), StringDecoder.GetString(994621604), StringDecoder.GetString(994621855), default((bool, byte, byte, byte, byte)?)), Rows, true, CaseTextSource, false, false, ViewMode.Grid, null, null, null, null, false);
    }
}
