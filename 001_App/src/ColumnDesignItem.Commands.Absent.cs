using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrilaFens;

internal sealed partial class ColumnDesignItem
{
    /// <summary>
    /// The table's second add command (the same labels and icon as DefaultLiteralInitializer's
    /// ApplySelectionCommand, the twin table's handler at that place): a row is added after the first
    /// selected row, where WriteMaxSummary adds it after the last; with no selection the table's last
    /// row is the reference.
    /// </summary>
    private void WriteMinSummary(IEnumerable b)
    {
        List<LiteralCalcer> list = new List<LiteralCalcer>();
        foreach (LiteralCalcer item in b)
        {
            list.Add(item);
        }
        if (list.Count == 0)
        {
            list.Add(Items.LastOrDefault());
        }
        LiteralCalcer inserted = InsertAfter(list.FirstOrDefault());
        if (inserted != null)
        {
            GetContext().AddUndoPoint(StringDecoder.GetString(994648022));
            GetContext().Refresh();
        }
    }

    /// <summary>
    /// The copy command (the same labels as DefaultLiteralInitializer's ApplyRebarCommand): the paste
    /// commands after it (ApplyRebarSettings and the one-column ones) write the rows from WinMain's
    /// copyData_* fields; this one fills them from the first selected row, under the same properties
    /// ApplyRebarSettings writes them back to.
    /// </summary>
    private void ApplyRebarGroups(IEnumerable b)
    {
        LiteralCalcer source = null;
        foreach (LiteralCalcer item in b)
        {
            source = item;
            break;
        }
        if (source == null)
        {
            return;
        }
        WinMain.copyData_RebarsNumber = source.GetValue(LiteralCalcer.NameProperty);
        WinMain.copyData_EdgeRebars = source.GetValue(LiteralCalcer.CaptionProperty);
        WinMain.copyData_CornerRebars = source.GetValue(LiteralCalcer.DescriptionProperty);
        WinMain.copyData_LowerRebarDiameter = source.GetValue(LiteralCalcer.IsVisibleProperty);
        WinMain.copyData_LowerRebarNumber = source.GetValue(LiteralCalcer.IsEnabledProperty);
        WinMain.copyData_DifferentCornerBar = source.GetValue(LiteralCalcer.IsDirtyProperty);
    }
}
