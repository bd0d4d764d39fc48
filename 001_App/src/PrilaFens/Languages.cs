using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Media;
using PrilaFens.DB_SettingsData;

namespace PrilaFens
{
    /// <summary>
    /// The language table that the main window's translation import fills and its export writes
    /// out (btn_ImportLanguages_Click, btn_ExportLanguages_Click). Joined to this version's
    /// language store: the records of the current language file (WinMain.curr_Language), which the
    /// LanguageWindows show and which TranslateWindows.ReinitTranslatesGrids has them re-read right
    /// after the import. A row's columns are those of a DBD_Language in the order its constructor
    /// takes them: 0 the row's number, 1 the id, 2 the title, 3 the description, 4 the group, and
    /// Notes the colour (#AARRGGBB), so an exported file imports back unchanged.
    /// </summary>
    internal sealed class Languages
    {
        /// <summary>The one table of the store, the name the export's query selects from.</summary>
        private const string TableName = "Language";

        private static readonly Regex SelectAll = new Regex(@"^\s*select\s+\*\s+from\s+\[?(\w+)\]?\s*;?\s*$", RegexOptions.IgnoreCase);

        private readonly DBFile_Solid file;

        private Languages(DBFile_Solid file)
        {
            this.file = file;
        }

        /// <summary>The table, for adding the rows of an import.</summary>
        internal static Languages NewLenguage => new Languages(WinMain.curr_Language);

        /// <summary>The table, for reading its rows.</summary>
        internal static Languages Table => new Languages(WinMain.curr_Language);

        /// <summary>
        /// Writes one imported row: the record of that id is changed, or a new one is added, and the
        /// file is saved. Returns the number of rows written so far (the caller hands it back with
        /// the next row, starting from 0). A note that is no colour keeps the record's colour
        /// (transparent for a new one).
        /// </summary>
        internal Task<int> InsertRowAsync(string guid, string title, string description, string group, string notes, int previous)
        {
            Color? color = ParseColor(notes);
            DBD_Language record = file.FindLanguages(guid).FirstOrDefault();
            if (record == null)
            {
                Color newColor = color ?? Colors.Transparent;
                file.AddData(new DBD_Language(guid, title, description, group, newColor.A, newColor.R, newColor.G, newColor.B));
            }
            else
            {
                record.Title = title;
                record.Description = description;
                record.Group = group;
                if (color.HasValue)
                {
                    record.Color = color.Value;
                }
            }
            file.Save();
            return Task.FromResult(previous + 1);
        }

        /// <summary>
        /// The rows a query selects. The store holds the one table, so the query read is
        /// "select * from Language": every record of the file, in its order; any other is refused.
        /// </summary>
        internal IEnumerable<DataRow> GetDataReader(string query)
        {
            Match match = SelectAll.Match(query ?? string.Empty);
            if (!match.Success || !string.Equals(match.Groups[1].Value, TableName, StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException(query);
            }
            DataTable table = new DataTable(TableName);
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Guid", typeof(string));
            table.Columns.Add("Title", typeof(string));
            table.Columns.Add("Description", typeof(string));
            table.Columns.Add("Group", typeof(string));
            table.Columns.Add("Notes", typeof(string));
            int id = 0;
            foreach (DBD_Language record in file.Datas.OfType<DBD_Language>())
            {
                table.Rows.Add(++id, record.Guid, record.Title, record.Description, record.Group, record.Color.ToString());
            }
            return table.Rows.Cast<DataRow>();
        }

        private static Color? ParseColor(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            try
            {
                return ColorConverter.ConvertFromString(text.Trim()) as Color?;
            }
            catch (Exception exception) when (exception is FormatException || exception is NotSupportedException)
            {
                return null;
            }
        }
    }
}
