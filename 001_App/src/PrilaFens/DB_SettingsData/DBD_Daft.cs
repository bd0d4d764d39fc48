using System;
using System.Collections.Generic;

namespace PrilaFens.DB_SettingsData
{
    /// <summary>
    /// A notebook's draft kept in a settings file: its title (the notebook's display name) and its rows,
    /// as ListEntry.OnSettingsFileLoaded hands them over. Each row: name, text, abbreviated, has
    /// parameters, new text block, where the row is added, its extra text and its font settings.
    /// </summary>
    [Serializable]
    class DBD_Daft : DBData
    {
        List<(string name, string text, bool abbrv, bool HasParameters, bool NewTextBlock, int WhereRowIsAdded, string HongX2, (string Fonttype_, string Fontcolor_, string content_, double BTSize, bool IsSmall, bool IsSuperSet, Aspose.Words.ParagraphAlignment align))> rows;

        internal DBD_Daft(string title, List<(string name, string text, bool abbrv, bool HasParameters, bool NewTextBlock, int WhereRowIsAdded, string HongX2, (string Fonttype_, string Fontcolor_, string content_, double BTSize, bool IsSmall, bool IsSuperSet, Aspose.Words.ParagraphAlignment align))> rows) : base(title)
        {
            // The rows are copied, so the caller's list can change later without affecting this record.
            this.rows = rows == null ? new List<(string, string, bool, bool, bool, int, string, (string, string, string, double, bool, bool, Aspose.Words.ParagraphAlignment))>() : new List<(string, string, bool, bool, bool, int, string, (string, string, string, double, bool, bool, Aspose.Words.ParagraphAlignment))>(rows);
        }

        internal List<(string name, string text, bool abbrv, bool HasParameters, bool NewTextBlock, int WhereRowIsAdded, string HongX2, (string Fonttype_, string Fontcolor_, string content_, double BTSize, bool IsSmall, bool IsSuperSet, Aspose.Words.ParagraphAlignment align))> Rows => rows;
    }
}
