/*
 * Dialog for editing the keyword list stored for one caller in a database file. Rows are shown and
 * edited in KeywordGrid. On Save, the list is written back as the DBD_KeyWords record whose GUID
 * equals the string of caller.ysm(), and the database file is rewritten.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PrilaFens;
using PrilaFens.DB_SettingsData;

namespace App.Scene
{
    /// <summary>
    /// Save_KEY_Window.xaml 的互動邏輯
    /// </summary>
    public sealed partial class KeywordEditorWindow : Window, IF.AUDD
    {
        internal bool Accepted;
        private ParentWindow caller;
        private DB_SettingsData.DBFile_Solid DBFile;
        /// <summary>
        /// Edits are made in place on these items, so SaveButton_Click reads the final names from
        /// here.
        /// </summary>
        private readonly ObservableCollection<KeywordItem> keyList = new ObservableCollection<KeywordItem>();

        internal KeywordEditorWindow(ParentWindow caller, DB_SettingsData.DBFile_Solid aDBFile, params string[] aKeyList)
        {
            InitializeComponent();
            this.caller = caller;
            this.DBFile = aDBFile;

            foreach (string text in aKeyList)
            {
                this.keyList.Add(new KeywordItem(text));
            }
            this.KeywordGrid.ItemsSource = this.keyList;
        }

        public bool IsAccepted()
        {
            return Accepted;
        }



        /// <summary>
        /// Drops duplicates, empty names and the caller's own key string, so "a","a","","b" become
        /// "a","b". An existing record gets the new keys or is removed when none remain; a new
        /// record is added only if names remain. With no record and no names, nothing is written.
        /// Accepted is set in every case.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            string[] array = (from nameto in (from KeywordItem item in this.keyList
                                              select item.Name).Distinct<string>()
                              where nameto != string.Empty && nameto != this.caller.ysm().ToString()
                              select nameto).ToArray<string>();
            // Takes the first record whose GUID matches, or null when there is none.
            DBD_KeyWords DBD = this.DBFile.Datas.Where((DBData data) => data is DBD_KeyWords keyWords && keyWords.GUID == this.caller.ysm().ToString()).FirstOrDefault() as DBD_KeyWords;

            if (DBD != null)
            {
                if (array.Length != 0)
                {
                    DBD.ChangeKeys(array); //Change One
                }
                else
                {
                    DBFile.RomoveData(DBD);//MOVE DATA
                }

                DataBasePublic.OverWriteDataBase(this.DBFile.path, "<database-password>", this.DBFile);
            }
            else if (array.Length != 0)
            {
                DBFile.AddData(new DBD_KeyWords(this.caller.ysm().ToString(), array)); //Add a Data
                DataBasePublic.OverWriteDataBase(this.DBFile.path, "<database-password>", this.DBFile);
            }

            this.Accepted = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Accepted = false;
            this.Close();
        }
    }
}
