using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Views;
using devDept.Geometry;
using Fluent;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow, System.Windows.Markup.IComponentConnector
    {
		/// <summary>
		/// Saves a numbered snapshot of the current model. A non-null file means a model was just
		/// opened: the snapshot is always taken, after any running save finishes. With null, the
		/// save is skipped while another is running or when the history index equals the last
		/// auto-saved one.
		/// With no ETABS data read, only the timer and the recent opens are kept.
		/// </summary>
		private async void tryToRunEtab(FileInfo fi1) {
            ResetAutoSaveTimer();
            if (fi1 != null) AddOpens(fi1.FullName);
            if (etabsData == null) return; // No ETABS data read: there is no snapshot to take.
            bool IsOpened = fi1 != null;
            if (IsOpened) {
                etabsData.StartOptions();
                while (IsSaving)//on attend que l'enregistrement de l'actuel se finisse
                    await Task.Delay(2000);
            } else if (IsSaving || building.GetPropertyContext().GetHistoryIndex() == currAutoSaved)
                return;//Si quelque chose n'a pas changé alors on ne veut pas enregistrer
            numStepAutoSave = 0;
            var pathDirAutoSave = directoryAutoSave.FullName;
            string nameToAuto = "\\";
            int CurrSave = 0;
            DirectoryInfo currAutoSaveDir = null;
            if (IsOpened) {
                // Drops the last four characters, the extension, and keeps the full source folder
                // path under the backup root, so each project gets its own folder.
                nameToAuto += fi1.Directory.FullName + "\\" + fi1.Name.Remove(fi1.Name.Length - 4, 4);
            } else {
                if (FileCurr != null)
                    nameToAuto += FileCurr.Directory.FullName + "\\" + FileCurr.Name.Remove(FileCurr.Name.Length - 4, 4);
                else
                    nameToAuto += "sample";
                
            }
            // Colons are stripped because a drive letter like "C:" cannot appear inside a path
            // segment.
            while (nameToAuto.IndexOf(':')>=0) //incase there is any ":" in the filename
                nameToAuto = nameToAuto.Remove(nameToAuto.IndexOf(':'), 1);
            pathDirAutoSave += nameToAuto;
            currAutoSaveDir = new DirectoryInfo(pathDirAutoSave);
            if (!currAutoSaveDir.Exists) currAutoSaveDir.Create();

            // The next number is one above the highest numeric file name already present, so with
            // 00000007.e2k present the new one is 00000008.e2k. Non-numeric names are ignored.
            List<int> nums = new List<int>();
            foreach (var fileInfo in currAutoSaveDir.GetFiles()) {
                var name1 = fileInfo.Name;
                if (name1.Length > 4) name1 = name1.Remove(name1.Length - 4, 4);
                if (int.TryParse(name1, out int resInt))
                    nums.Add(resInt);
            }
            if (nums.Count > 0)
                CurrSave = nums.Max();
            CurrSave++;

            // D8 zero-pads to eight digits so the names sort in number order.
            FileInfo finalfi = new FileInfo(currAutoSaveDir.FullName + "\\" +
                                            CurrSave.ToString("D8") + ".e2k");

            try {
                IsSaving = true;
                await Task.Run(() => {
                    string tempPath1 = HelpJSON.TempPathToUse(finalfi.FullName);
                    etabsData.DeepCloneInstance(tempPath1);
                });
                IsSaving = false;
                // The backups over the stored size are pruned after each snapshot, as RunSave does after its save.
                OnTimedEvent0(null, null);
                if (mustCloseAftersave)
                    Close();
            } catch (Exception e1) {
                // On failure the options set at start are restored and IsSaving is cleared, so
                // later saves are not blocked.
                etabsData.RestartOptions();
                Activation.ErrorDialog.ShowError(e1.ToString(), StringDecoder.GetString(994796480));
                IsSaving = false; 
            }
        }

        internal abstract class LineShape : GeometryBase
        {
            protected Segment2D Segment;

            internal abstract (double, double) ProjectPoint(double x, double y);

            internal abstract bool IsNear(double x, double y);

            internal Segment2D GetSegment()
            {
                return Segment;
            }

            internal void SetSegment(Segment2D segment)
            {
                Segment = segment;
            }
        }
    }
}
