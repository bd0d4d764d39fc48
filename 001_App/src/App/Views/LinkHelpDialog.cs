using System;
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Panel for one stored link entry in the help editor's list, beside EntryEditor (text) and
    /// MediaPlayerView (media). No page of the program lays it out, so it is built here: the
    /// entry's title, its link and the file's editor.
    /// </summary>
    internal sealed class LinkHelpDialog : UserControl
    {
        /// <summary>
        /// onChanged is the host's rebuild callback, which the other entry panels call after an edit;
        /// this panel offers no edit, so it is not called.
        /// </summary>
        internal LinkHelpDialog(PrilaFens.DB_SettingsData.DBFile file, PrilaFens.DB_SettingsData.DBDH_Link link, Func<bool> onChanged)
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = link.Title, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = link.Link });
            panel.Children.Add(new TextBlock { Text = file.Editor.Title, ToolTip = file.Editor.Description });
            Content = panel;
        }
    }
}
