using System.IO;

namespace PrilaFens
{
    /// <summary>
    /// Where the autosave writes a file: the path asked for when its folder exists, otherwise a
    /// file of the same name in the user's temporary folder.
    /// </summary>
    internal static class HelpJSON
    {
        internal static string TempPathToUse(string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                return path;
            }
            return Path.Combine(Path.GetTempPath(), Path.GetFileName(path));
        }
    }
}
