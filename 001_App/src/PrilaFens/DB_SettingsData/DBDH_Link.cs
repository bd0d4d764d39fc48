using System;
using System.Collections.Generic;

namespace PrilaFens.DB_SettingsData
{
    /// <summary>
    /// Help entry that points to a link (an address or a file to open) under the given keywords.
    /// </summary>
    [Serializable]
    class DBDH_Link : DBD_Help
    {
        internal DBDH_Link(IEnumerable<string> keyWords, string link, string title) : base(keyWords, title)
        {
            Link = link;
        }

        internal string Link { get; set; }
    }
}
