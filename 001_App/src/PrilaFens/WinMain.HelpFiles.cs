/*
 * Handles help-project files for the main window: zipping the help folder, saving the project,
 * deleting files that no media entry references, and opening the shortcuts window. Saving commits
 * pending edits first, then writes to the current file if it exists on disk, otherwise through a
 * dialog. IsSaving is checked on entry so a save in progress is not started again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using App.Views;
using PrilaFens.DB_SettingsData;
using Microsoft.Win32;

namespace PrilaFens
{
    public partial class WinMain
    {
        private async void ExportHelpArchive()
        {
            var saveDialog = new SaveFileDialog
            {
                Filter = string.Concat(StringDecoder.GetString(994796085).ToUpper(), StringDecoder.GetString(994796239),
                    StringDecoder.GetString(994796252).ToLower()),
                AddExtension = true,
                CheckPathExists = true
            };

            if (saveDialog.ShowDialog().Value)
            {
                // ZipFile.CreateFromDirectory fails when the target file already exists, so an
                // existing file is removed first.
                if (File.Exists(saveDialog.FileName))
                {
                    File.Delete(saveDialog.FileName);
                }
                // Passing true makes the help folder's own name the root entry inside the archive.
                ZipFile.CreateFromDirectory(new FileInfo(curr_Help.path).Directory.FullName, saveDialog.FileName,
                    CompressionLevel.Fastest, true);
            }
        }

        public async Task SaveProject()
        {
            if (IsSaving) return;

            try
            {
                // Commits pending edits first so the written file includes them.
                building.CM.CommitPendingChanges();

                if (FileCurr != null && FileCurr.Exists)
                {
                    RunSave(FileCurr);
                }
                else
                {
                    await SaveWithDialog();
                }
            }
            catch (Exception exception)
            {
                // Clears the busy indicator and IsSaving after a failure so the user can save
                // again.
                busyIndicator.IsBusy = false;
                Activation.ErrorDialog.ShowError(exception.ToString(), StringDecoder.GetString(994804124));
                IsSaving = false;
            }
        }

        private async void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsSaving) return;

            await SaveOnClick(sender, e);
        }

        private async void CleanupUnusedMedia()
        {
            if (MessageBox.Show(StringDecoder.GetString(994796432), StringDecoder.GetString(994807438),
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes) return;

            // Case-insensitive, so paths differing only in letter case count as one file.
            var usedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var helpDirectory = new FileInfo(curr_Help.path).Directory;

            foreach (var media in curr_Help.FindHelps().Where(help => help is DBDH_Media).Cast<DBDH_Media>().ToArray())
            {
                // SubPath is joined to the directory path with no separator added.
                var mediaFile = new FileInfo(helpDirectory.FullName + media.SubPath);
                usedFiles.Add(mediaFile.FullName);
            }

            foreach (var file in new FileInfo(curr_Help.path).Directory.GetFiles(StringDecoder.GetString(994805984),
                         SearchOption.AllDirectories))
            {
                // Skips referenced files and the help file itself, which is compared by
                // upper-cased full path.
                if (usedFiles.Contains(file.FullName) || file.FullName.ToUpper() == curr_Help.path.ToUpper()) continue;

                try
                {
                    // A file that cannot be deleted is skipped, and the loop continues with the
                    // rest.
                    file.Delete();
                }
                catch
                {
                }
            }
        }

        private async void ShowShortcutsWindow()
        {
            new ShortcutsWindow(shortKeys) { Owner = GetToppestDialog() }.Show();
        }
    }
}
