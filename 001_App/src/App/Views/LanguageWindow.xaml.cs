/*
 * A window that lists, for one group name, the language entries found across a set of database
 * files, and adds one panel for each distinct editor of those files. It lets the user create or
 * edit the entry of one chosen file through ColorPickerWindow. Reload rebuilds both panels and is
 * passed to every LanguageEntryControl.
 */
using PrilaFens.DB_SettingsData;
using GongSolutions.Wpf.DragDrop.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for LanguageWindow.xaml
    /// </summary>
    public sealed partial class LanguageWindow : Window
    {
        IEnumerable<DBFile> dbfs;
        /// <summary>
        /// The only file that EditButton_Click reads and writes; dbfs is used only for the listing.
        /// </summary>
        DBFile_Solid dbfthis;
        string group;
        CalcerDescriptor ucbtn;
        internal LanguageWindow(DBFile_Solid thisdb, IEnumerable<DBFile> dbfs, string thisgrp, CalcerDescriptor ucbtn)
        {
            this.InitializeComponent();
            this.dbfthis = thisdb;
            this.dbfs = dbfs;
            this.group = thisgrp;
            this.ucbtn = ucbtn;
            titleText.Text = thisgrp;
            Reload();
        }

        internal void RefreshItems(object sender, RoutedEventArgs e)
        {
            itemsPanel.Children.Clear();
            stack_editors.Children.Clear();
            // Pairs each file with each of its entries for the group, in file order.
            var allitems = dbfs.SelectMany(z => z.FindLanguages(group).Select(y => (z, y)));
            // The HashSet keeps each editor once, even when it owns several files or entries.
            HashSet<DBEditor> editors = new HashSet<DBEditor>();
            foreach (var s in allitems)
            {
                editors.Add(s.z.Editor);
                itemsPanel.Children.Add(new LanguageEntryControl(s.z, s.y, Reload));
            }
            foreach (var ed in editors)
            {
                var ttt = new TextBlock() { Text = ed.Title };
                ttt.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                ttt.ToolTip = ed.Description;
                stack_editors.Children.Add(ttt);
                stack_editors.Children.Add(new DbEditorPanel(ed));
            }
        }

        /// <summary>
        /// Rebuilds both panels and always returns true.
        /// </summary>
        internal bool Reload()
        {
            RefreshItems(null, null);
            return true;
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the first entry of this file for the group is edited.
            var lang = dbfthis.FindLanguages(group).FirstOrDefault();
            if (lang != null)
            {
                var wnd = new ColorPickerWindow(lang.Title, lang.Description, lang.Group, Color.FromArgb(lang.ColorA, lang.ColorR, lang.ColorG, lang.ColorB), lang.Guid);
                wnd.Owner = this;
                wnd.ShowDialog();
                // Changes count only when confirmed with a non-empty title. Title, description and
                // group are copied back, and then the file is saved.
                if (wnd.isConfirmed && wnd.primaryTextBox.Text.Length > 0)
                {
                    lang.Title = wnd.primaryTextBox.Text;
                    lang.Description = wnd.secondaryTextBox.Text;
                    lang.Group = wnd.tertiaryTextBox.Text;
                    dbfthis.Save();
                    Reload();
                }
            }
            else
            {
                // New-entry path: the colour starts from the descriptor's default value, taking
                // Item2 to Item5 as alpha, red, green and blue, and is transparent otherwise.
                Color color = Colors.Transparent;
                var defaultValue = ucbtn.GetDefaultValue();
                if (defaultValue.HasValue)
                {
                    color = Color.FromArgb(defaultValue.Value.Item2, defaultValue.Value.Item3, defaultValue.Value.Item4, defaultValue.Value.Item5);
                }
                var wnd = new ColorPickerWindow(ucbtn.Title, ucbtn.Description, ucbtn.GetCategory(), color, ucbtn.GetOwner().GetId().ToString());
                wnd.Owner = this;
                wnd.ShowDialog();
                if (wnd.isConfirmed && wnd.primaryTextBox.Text.Length > 0)
                {
                    // The owner's id, which was also shown in the picker, becomes the new entry's
                    // identifier.
                    string guid = ucbtn.GetOwner().GetId().ToString();
                    Color selected = wnd.colorPicker.SelectedColor.Value;
                    dbfthis.AddData(new DBD_Language(guid, wnd.primaryTextBox.Text, wnd.secondaryTextBox.Text, wnd.tertiaryTextBox.Text, selected.A, selected.R, selected.G, selected.B));
                    // The new entry is saved through ZipSerializer with the file's path and inner
                    // file name, unlike the edit path, which calls Save.
                    ZipSerializer.SaveToZip(dbfthis.path, dbfthis.innerFileName, dbfthis);
                    Reload();
                }
            }
        }
    }
}
