// Stand-in for the CSI API's database tables (CSiAPIv1.cDatabaseTables) of ETABS/SAFE/SAP2000, host programs
// that can't run here. Tables are the rows kept in the model's store (StandInModel.Tables): a table edited
// through SetTableForEditingArray replaces the stored one when ApplyEditedTables runs. Table data goes in and
// out as one flat array, one row after another, one cell per field. The group argument is not used.
using System.Linq;

namespace CSiAPIv1
{
    public class cDatabaseTables : cModelPart
    {
        internal cDatabaseTables(StandInModel store) : base(store) { }

        private int Read(string tableKey, string[] fieldKeyList, ref int tableVersion, ref string[] fieldsKeysIncluded, ref int numberRecords, ref string[] tableData)
        {
            if (tableKey == null || !Store.Tables.TryGetValue(tableKey, out var table)) return 1;
            var columns = fieldKeyList == null || fieldKeyList.Length == 0
                ? Enumerable.Range(0, table.Fields.Length).ToArray()
                : fieldKeyList.Select(f => System.Array.IndexOf(table.Fields, f)).Where(i => i >= 0).ToArray();
            tableVersion = table.Version;
            fieldsKeysIncluded = columns.Select(i => table.Fields[i]).ToArray();
            numberRecords = table.Rows.Count;
            tableData = table.Rows.SelectMany(r => columns.Select(i => i < r.Length ? r[i] : string.Empty)).ToArray();
            return 0;
        }

        public int GetTableForDisplayArray(string tableKey, ref string[] fieldKeyList, string groupName, ref int tableVersion, ref string[] fieldsKeysIncluded, ref int numberRecords, ref string[] tableData)
            => Read(tableKey, fieldKeyList, ref tableVersion, ref fieldsKeysIncluded, ref numberRecords, ref tableData);

        public int GetTableForEditingArray(string tableKey, string groupName, ref int tableVersion, ref string[] fieldsKeysIncluded, ref int numberRecords, ref string[] tableData)
            => Read(tableKey, null, ref tableVersion, ref fieldsKeysIncluded, ref numberRecords, ref tableData);

        public int SetTableForEditingArray(string tableKey, ref int tableVersion, ref string[] fieldsKeysIncluded, int numberRecords, ref string[] tableData)
        {
            int width = fieldsKeysIncluded?.Length ?? 0;
            if (tableKey == null || width == 0 || tableData == null || tableData.Length < numberRecords * width) return 1;
            var table = new StoredTable { Fields = (string[])fieldsKeysIncluded.Clone(), Version = tableVersion };
            for (int r = 0; r < numberRecords; r++) table.Rows.Add(tableData.Skip(r * width).Take(width).ToArray());
            Store.EditedTables[tableKey] = table;
            return 0;
        }

        public int ApplyEditedTables(bool fillImportLog, ref int numFatalErrors, ref int numErrorMsgs, ref int numWarnMsgs, ref int numInfoMsgs, ref string importLog)
        {
            foreach (var edited in Store.EditedTables)
            {
                edited.Value.Version = Store.Tables.TryGetValue(edited.Key, out var old) ? old.Version + 1 : 1;
                Store.Tables[edited.Key] = edited.Value;
            }
            numInfoMsgs = Store.EditedTables.Count;
            Store.EditedTables.Clear();
            numFatalErrors = numErrorMsgs = numWarnMsgs = 0;
            importLog = string.Empty;
            return 0;
        }

        public int SetLoadPatternsSelectedForDisplay(ref string[] names)
        {
            Store.PatternsForDisplay = names ?? new string[0];
            return 0;
        }

        public int SetLoadCasesSelectedForDisplay(ref string[] names)
        {
            Store.CasesForDisplay = names ?? new string[0];
            return 0;
        }

        public int SetLoadCombinationsSelectedForDisplay(ref string[] names)
        {
            Store.CombosForDisplay = names ?? new string[0];
            return 0;
        }
    }
}
