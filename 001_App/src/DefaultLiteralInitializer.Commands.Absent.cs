using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Members of the optimizer that its callers name and its file does not hold.</summary>
internal sealed partial class DefaultLiteralInitializer
{
    /// <summary>
    /// The second add command (the same target text as ApplyLastSelection): a new row at the first
    /// selected row's place, as ApplyLastSelection puts one at the last selected row's place.
    /// </summary>
    private void ApplySelectionCommand(System.Collections.IEnumerable b)
    {
        System.Collections.Generic.List<BarItem> list = new System.Collections.Generic.List<BarItem>();
        foreach (BarItem item in b)
        {
            list.Add(item);
        }
        if (list.Count == 0)
        {
            // As ApplyLastSelection: with no selection the table's last row is the reference.
            list.Add(System.Linq.Enumerable.LastOrDefault(Children));
        }
        if (InsertBar(System.Linq.Enumerable.FirstOrDefault(list)) != null)
        {
            GetDocument().RecordChange(StringDecoder.GetString(994648022));
            GetDocument().Commit();
        }
    }

    /// <summary>
    /// The copy command: the paste commands after it (CopyRebarDataToItems and the one-column ones)
    /// write the rows from WinMain's copyData_* fields, which nothing else writes; this one fills
    /// them from the first selected row, column for column as CopyRebarDataToItems writes them back.
    /// </summary>
    private void ApplyRebarCommand(System.Collections.IEnumerable b)
    {
        BarItem source = null;
        foreach (BarItem item in b)
        {
            source = item;
            break;
        }
        if (source == null)
        {
            return;
        }
        PrilaFens.WinMain.copyData_RebarsNumber = source.GetValue(BarItem.IdColumn);
        PrilaFens.WinMain.copyData_EdgeRebars = source.GetValue(BarItem.EdgeRebarsColumn);
        PrilaFens.WinMain.copyData_CornerRebars = source.GetValue(BarItem.DescriptionColumn);
        PrilaFens.WinMain.copyData_LowerRebarDiameter = source.GetValue(BarItem.IsVisibleColumn);
        PrilaFens.WinMain.copyData_LowerRebarNumber = source.GetValue(BarItem.LowerRebarNumberColumn);
        PrilaFens.WinMain.copyData_DifferentCornerBar = source.GetValue(BarItem.DifferentCornerBarColumn);
    }
}

internal sealed partial class DefaultLiteralInitializer
{
    /// <summary>
    /// The lost closure of the column search's run (ExportContext.Ordering): the optimizer whose SearchBest the run calls
    /// (Optimizer), the worker it reports to and checks for cancel (Worker) and the indent of its messages (Level), as RunSearch
    /// reads them.
    /// </summary>
    private sealed class ExportArguments
    {
        public DefaultLiteralInitializer Optimizer;
        public PausableWorker Worker;
        public int Level;
    }

    /// <summary>
    /// The lost closure a NamedReference points back to (its Selection): the optimizer the named selection belongs to,
    /// the one field every closure of this class's lambdas keeps.
    /// </summary>
    private sealed class SelectionContext
    {
        public DefaultLiteralInitializer Owner;
    }
}
