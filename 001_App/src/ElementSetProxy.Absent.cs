using System;
using System.IO;

internal sealed partial class ElementSetProxy
{
    /// <summary>
    /// The folder of the file the proxy stands for (its name is that file's path), ending in a
    /// separator, so Duplicate can put the database file name right after it; empty when the name
    /// holds no folder.
    /// </summary>
    internal string GetDirectory()
    {
        string path = GetName();
        string folder = string.IsNullOrEmpty(path) ? string.Empty : Path.GetDirectoryName(path) ?? string.Empty;
        if (folder.Length == 0 || folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            return folder;
        }
        return folder + Path.DirectorySeparatorChar;
    }
}
