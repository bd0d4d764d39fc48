/*
 * Pairs a GUID string with keywords in a DBData record whose title is the empty string. The
 * keywords change only through ChangeKeys, which copies the incoming sequence just as the
 * constructor does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PrilaFens.DB_SettingsData
{
    [Serializable]
    class DBD_KeyWords : DBData
    {
        string guid;
        protected string[] keyWords;
        internal DBD_KeyWords(string guid, IEnumerable<string> keyWords) : base (string.Empty)
        {
            this.guid = guid;
            this.keyWords = keyWords.ToArray();
        }
        internal string[] KeyWords
        { 
            get
            {
                return keyWords;
            }
        }

        internal string GUID
        {
            get
            {
                return guid;
            }
            set
            {
                guid = value;
            }
        }

        internal void ChangeKeys(string[] keys)
        {
            // ToArray makes a copy, so later edits to the caller's array do not reach this record.
            // Duplicates are kept, unlike the KeyWords setter of DBD_Help.
            this.keyWords = keys.ToArray();
        }
    }
}
