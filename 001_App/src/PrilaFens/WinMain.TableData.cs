/*
 * Holds a save-as routine for the main window and a nested table that stores cells in one flat
 * row-major array with case-insensitive column lookup. Lookups read that array directly, and Merge
 * appends further cells to it. ExpandRows copies the cells into a separate per-row list, which
 * FilterByColumn and AddRow then change. After expansion, GetAllCells and GetRowCount report from
 * that row list instead of the flat array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PrilaFens
{

    public partial class WinMain : Fluent.RibbonWindow
    {
        private async Task SaveAsAndDelete()
        {
            // Returns without opening the dialog while a save is already in progress.
            if (IsSaving)
            {
                return;
            }
            CM();
            // The dialog's suggested name is only the current file's name, without its folder, or
            // empty when no file is open.
            string filePath = string.Empty;
            if (FileCurr != null)
            {
                filePath = System.IO.Path.GetFileName(FileCurr.FullName);
            }
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = filePath,
                Filter = App.Views.UIChanger.GetThirdLabel(),
                AddExtension = true, // Automatically adds the selected extension to the file name
                CheckPathExists = true
            };
            // ShowDialog returns a nullable bool, so the comparison with true treats both cancel
            // and null as no save.
            if (saveFileDialog.ShowDialog() == true)
            {
                RunSave(new FileInfo(saveFileDialog.FileName));
                // Waits briefly after RunSave before the task completes.
                await Task.Delay(100);
            }
        }

        internal sealed class TableData
        {
            internal readonly int TableId;
            internal readonly string[] FieldKeys;
            internal readonly string[] ColumnNames;
            internal int RowCount;
            internal readonly int ColumnCount;
            internal string[] Cells;
            private List<string[]> rows;
            /// <summary>
            /// Maps lower-cased column names to positions; if two names differ only by case, the
            /// later column's position wins.
            /// </summary>
            internal Dictionary<string, int> ColumnIndex = new Dictionary<string, int>();

            public TableData(int tableId, string[] fieldKeys, string[] columnNames, int rowCount, string[] cells)
            {
                TableId = tableId;
                FieldKeys = fieldKeys;
                ColumnNames = columnNames;
                RowCount = rowCount;
                ColumnCount = ColumnNames.Length;
                Cells = cells;
                for (int i = 0; i < ColumnNames.Length; i++)
                {
                    ColumnIndex[ColumnNames[i].ToLower()] = i;
                }
            }

            internal string GetCell(int row, string column)
            {
                // The lookup key is lower-cased, so column names match regardless of case.
                column = column.ToLower();
                if (!ColumnIndex.ContainsKey(column))
                {
                    return string.Empty;
                }
                try
                {
                    // Cells are row-major: with 3 columns, row 2 of the column at position 1 is
                    // Cells[2 * 3 + 1] = Cells[7]; a row beyond the array lands in the catch and
                    // yields an empty string.
                    return Cells[row * ColumnCount + ColumnIndex[column]];
                }
                catch
                {
                    return string.Empty;
                }
            }

            internal int FindRow(string column, string value)
            {
                column = column.ToLower();
                if (!ColumnIndex.ContainsKey(column))
                {
                    return -1;
                }
                // Scans only the flat array, so rows added or removed through the row list are not
                // seen here.
                for (int row = 0; row < RowCount; row++)
                {
                    if (Cells[row * ColumnCount + ColumnIndex[column]] == value)
                    {
                        return row;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Each matching row gives a dictionary keyed by the caller's spelling of each
            /// requested column, with null for names the table lacks; an unknown match column gives
            /// an empty list.
            /// </summary>
            internal List<Dictionary<string, string>> SelectRows(string column, string value, string[] columns)
            {
                var result = new List<Dictionary<string, string>>();
                column = column.ToLower();
                if (!ColumnIndex.ContainsKey(column))
                {
                    return result;
                }
                for (int row = 0; row < RowCount; row++)
                {
                    if (Cells[row * ColumnCount + ColumnIndex[column]] == value)
                    {
                        var values = new Dictionary<string, string>();
                        result.Add(values);
                        foreach (string name in columns)
                        {
                            if (ColumnIndex.ContainsKey(name.ToLower()))
                            {
                                values[name] = Cells[row * ColumnCount + ColumnIndex[name.ToLower()]];
                            }
                            else
                            {
                                values[name] = null;
                            }
                        }
                    }
                }
                return result;
            }

            internal void Merge(TableData other)
            {
                // Only the flat array and RowCount grow, so the other table must have the same
                // column order; a row list that was already built does not change.
                RowCount += other.RowCount;
                Cells = Cells.Concat(other.Cells).ToArray();
            }

            internal void ExpandRows()
            {
                rows = new List<string[]>();
                for (int row = 0; row < RowCount; row++)
                {
                    string[] values = new string[ColumnNames.Length];
                    for (int col = 0; col < ColumnNames.Length; col++)
                    {
                        values[col] = Cells[row * ColumnNames.Length + col];
                    }
                    rows.Add(values);
                }
            }

            /// <summary>
            /// Keeps only rows whose value in the column does not start with the prefix; an unknown
            /// column throws KeyNotFoundException from the dictionary.
            /// </summary>
            internal void FilterByColumn(string column, string prefix)
            {
                if (rows == null)
                {
                    // Builds the row list on first use, so later filters narrow the already
                    // filtered rows.
                    ExpandRows();
                }
                int index = ColumnIndex[column.ToLower()];
                rows = rows.Where(r => !r[index].StartsWith(prefix)).ToList();
            }

            internal string[] GetAllCells()
            {
                if (rows == null)
                {
                    return Cells;
                }
                return rows.SelectMany(r => r).ToArray();
            }

            internal int GetRowCount()
            {
                if (rows == null)
                {
                    return RowCount;
                }
                return rows.Count;
            }

            /// <summary>
            /// Appends to the row list, so ExpandRows or FilterByColumn must have built it first.
            /// </summary>
            internal void AddRow(ValueTuple<string, string>[] values)
            {
                var row = new List<string>();
                for (int col = 0; col < ColumnNames.Length; col++)
                {
                    string name = ColumnNames[col].ToLower();
                    // Matches names case-insensitively and takes the first pair when a name
                    // repeats; with no match the default tuple has a null Item1, so that column
                    // gets an empty string.
                    ValueTuple<string, string> match = values.Where(v => v.Item1.ToLower() == name).FirstOrDefault();
                    if (match.Item1 != null)
                    {
                        row.Add(match.Item2);
                    }
                    else
                    {
                        row.Add(string.Empty);
                    }
                }
                rows.Add(row.ToArray());
            }
        }
    }
}
