using System;
using System.Collections.Generic;

namespace PrilaFens.DB_SettingsData
{
    /// <summary>
    /// Help entry that plays a recorded media file (its path relative to the help folder) from
    /// TimeStart to TimeEnd, in seconds; IsFilm is the flag the editor passes for the recording.
    /// </summary>
    [Serializable]
    class DBDH_Media : DBD_Help
    {
        internal DBDH_Media(IEnumerable<string> keyWords, string subPath, int timeStart, int timeEnd, bool isFilm, string title) : base(keyWords, title)
        {
            SubPath = subPath;
            TimeStart = timeStart;
            TimeEnd = timeEnd;
            IsFilm = isFilm;
        }

        internal string SubPath { get; set; }

        internal int TimeStart { get; set; }

        internal int TimeEnd { get; set; }

        internal bool IsFilm { get; set; }
    }
}
