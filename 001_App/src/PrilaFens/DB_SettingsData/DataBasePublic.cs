namespace PrilaFens.DB_SettingsData;

/// <summary>
/// Writes a settings database back to its file (the keyword editor saves the file it was opened
/// with after adding, changing or removing a record).
/// </summary>
internal static class DataBasePublic
{
    /// <summary>
    /// Writes <paramref name="file"/> over the database at <paramref name="path"/>, under the
    /// password it is kept with, as DBFile.Save writes it (its zip entry); the version goes up
    /// by one for the change.
    /// </summary>
    internal static void OverWriteDataBase(string path, string password, DBFile file)
    {
        file.path = path;
        file.Password = password;
        file.AddVersion();
        file.Save();
    }
}
