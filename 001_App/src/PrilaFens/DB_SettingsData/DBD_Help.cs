/*
 * Holds a titled help record with a keyword array. KeyWords drops duplicates on assignment, while
 * the constructor copies the keywords as given. Distinct keeps first-occurrence order, so {a, b,
 * a} becomes {a, b}.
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
    class DBD_Help : DBData
    {
        protected string[] keyWords;

        internal DBD_Help(IEnumerable<string> keyWords, string title) : base (title)
        {
            this.keyWords = keyWords.ToArray();
        }

        internal string[] KeyWords
        {
            get
            {
                return keyWords;
            }
            set
            {
                keyWords = value.Distinct().ToArray();
            }
        }
    }
}
