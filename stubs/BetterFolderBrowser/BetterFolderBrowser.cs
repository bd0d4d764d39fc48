// Stand-in for the BetterFolderBrowser dialog (WK.Libraries.BetterFolderBrowserNS), which no registry serves here:
// a Windows Forms common dialog that holds its title, root folder and selection mode and shows nothing, so
// ShowDialog() answers Cancel and no folder is selected.
using System;
using System.Windows.Forms;

namespace WK.Libraries.BetterFolderBrowserNS
{
    public class BetterFolderBrowser : CommonDialog
    {
        public string Title { get; set; } = string.Empty;

        public string RootFolder { get; set; } = string.Empty;

        public bool Multiselect { get; set; }

        public string[] SelectedFolders { get; private set; } = new string[0];

        public override void Reset()
        {
            SelectedFolders = new string[0];
        }

        protected override bool RunDialog(IntPtr hwndOwner) => false;
    }
}
