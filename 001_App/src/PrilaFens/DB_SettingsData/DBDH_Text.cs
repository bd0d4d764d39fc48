using System;
using System.Collections.Generic;

namespace PrilaFens.DB_SettingsData
{
    /// <summary>
    /// Help entry that shows a formatted text (the document saved as bytes by the note editor)
    /// for its keywords.
    /// </summary>
    [Serializable]
    class DBDH_Text : DBD_Help
    {
        internal DBDH_Text(IEnumerable<string> keyWords, byte[] binaryData, string title) : base(keyWords, title)
        {
            BinaryData = binaryData;
        }

        internal byte[] BinaryData { get; set; }
    }
}
