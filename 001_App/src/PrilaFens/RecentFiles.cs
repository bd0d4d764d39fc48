using System.Collections.ObjectModel;
using Microsoft.Win32;

namespace PrilaFens
{
    /// <summary>
    /// The recent imports and exports the main window's backstage lists show, as the registry keeps them: one
    /// multi-string value each (AddImports, AddExports and the lists' Clear and Close buttons write it).
    /// </summary>
    internal static class RecentFiles
    {
        /// <summary>Fills files with the list stored in valueName under keyName; nothing stored leaves it empty.</summary>
        internal static void Read(ObservableCollection<string> files, string keyName, string valueName)
        {
            files.Clear();
            foreach (string path in Registry.GetValue(keyName, valueName, null) as string[] ?? new string[0])
            {
                files.Add(path);
            }
        }
    }
}
