using System.Linq;
using System.Windows;
using PrilaFens.DB_SettingsData;

namespace PrilaFens
{
    /// <summary>
    /// The help file's upkeep (btn_CleanHelps_Click): Generated_CleanAllHelps drops from the open
    /// help file (WinMain.curr_Help) the help entries no keyword leads to, which no button can
    /// show any more; askFirst asks before, save writes the help file after.
    /// </summary>
    internal static class ShowDocumentOptions
    {
        internal static void Generated_CleanAllHelps(bool askFirst, bool save)
        {
            DBFile_Solid helpFile = WinMain.curr_Help;
            if (helpFile == null) return;
            DBD_Help[] unreachable = helpFile.Datas.OfType<DBD_Help>().Where(help => help.KeyWords == null || help.KeyWords.Length == 0).ToArray();
            if (unreachable.Length == 0) return;
            if (askFirst && MessageBox.Show($"{unreachable.Length} help entries have no keyword. Remove them?", helpFile.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            foreach (DBD_Help help in unreachable)
            {
                helpFile.RomoveData(help);
            }
            if (save)
            {
                helpFile.Save();
            }
        }
    }
}
