using System.IO;

/// <summary>
/// The data file the building is kept in (AnnotationToolCommand.SQLite): the main window saves the ETABS model into its
/// folder and shows it in Explorer.
/// </summary>
[System.Serializable]
internal sealed class ModelDataFile
{
    /// <summary>The file's full path; until the model is saved, a file of the program's data extension in the temporary folder.</summary>
    internal string Location { get; set; } = Path.Combine(Path.GetTempPath(), "Model." + PrilaFens.StaticStrs.UserDataArbExtend);
}
