using System.IO;

namespace PrilaFens
{
    /// <summary>
    /// File names, extensions and messages of the main window's open and save paths. The
    /// extensions are the ones the rest of the code names (.EDB for an ETABS model, .ecc for the
    /// program's own data file, see FileOrDirectoryItem); the names and messages are texts of the
    /// resource file, read by name like AppStrings.
    /// </summary>
    internal static class StaticStrs
    {
        internal const string ETABSArbExtend = "EDB";

        internal const string UserDataArbExtend = "ecc";

        internal const string BackupExtend = "bak";

        internal static string Soft_Name => AppStrings.Get(nameof(Soft_Name));

        internal static string BuildingType => AppStrings.Get(nameof(BuildingType));

        internal static string SampleDir => AppStrings.Get(nameof(SampleDir));

        internal static string SampleName => AppStrings.Get(nameof(SampleName));

        internal static string FindSaveErr => AppStrings.Get(nameof(FindSaveErr));

        internal static string FindOpenErr => AppStrings.Get(nameof(FindOpenErr));

        internal static string FindEtabErr => AppStrings.Get(nameof(FindEtabErr));

        internal static string ETABSMDBError => AppStrings.Get(nameof(ETABSMDBError));

        /// <summary>The temporary file the running ETABS model is saved to before it is copied.</summary>
        internal static string ETABSOpenedTempMDBFile => Path.Combine(Path.GetTempPath(), nameof(ETABSOpenedTempMDBFile) + "." + ETABSArbExtend);

        /// <summary>The list of recently opened files, one path a line, in the user's temporary folder.</summary>
        internal static string RecentlyOpenFiles => Path.Combine(Path.GetTempPath(), nameof(RecentlyOpenFiles));
    }
}
