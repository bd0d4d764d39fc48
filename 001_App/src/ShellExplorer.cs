using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>Shows a folder in the Windows file explorer, with a file of it selected.</summary>
internal static class ShellExplorer
{
    /// <summary>
    /// Opens <paramref name="folder"/> in the explorer and selects the first of <paramref name="fileNames"/>
    /// (the explorer selects one item per window); with no name, the folder is only opened.
    /// </summary>
    internal static void ShowInExplorer(string folder, string[] fileNames)
    {
        string name = fileNames?.FirstOrDefault(n => !string.IsNullOrEmpty(n));
        if (name == null)
        {
            _ = Process.Start(new ProcessStartInfo("explorer.exe", "\"" + folder + "\"") { UseShellExecute = true });
            return;
        }
        _ = Process.Start(new ProcessStartInfo("explorer.exe", "/select,\"" + Path.Combine(folder, name) + "\"") { UseShellExecute = true });
    }
}
