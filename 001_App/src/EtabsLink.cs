using System.IO;
using CSiAPIv1;

/// <summary>
/// The building's link to the running ETABS (AnnotationToolCommand.ETABSApi): it attaches to the program the main window
/// connects to (the same program id as WinMain.ConnectEtabsAPI), saves and opens the model there and refreshes its view.
/// </summary>
internal sealed class EtabsLink
{
    private cOAPI api;
    private bool redrawPaused;

    /// <summary>The attached program's model; null until AttachToInstance succeeds.</summary>
    internal cSapModel SapModel => api?.SapModel;

    /// <summary>The calls that go to the attached program itself (opening a model file).</summary>
    internal EtabsLink SapObject => this;

    /// <summary>Attaches to the running program (again, when the last one was lost); false when none answers.</summary>
    internal bool AttachToInstance()
    {
        try
        {
            if (api != null)
            {
                api.SapModel.GetModelIsLocked();
                return true;
            }
        }
        catch
        {
            api = null;
        }
        try
        {
            cHelper helper = new Helper();
            api = helper.GetObject(StringDecoder.GetString(994799749));
            if (api == null)
            {
                return false;
            }
            api.SapModel.GetModelIsLocked();
            return true;
        }
        catch
        {
            api = null;
            return false;
        }
    }

    /// <summary>
    /// Saves the attached model as <paramref name="fileName"/>; value tells whether the program reported success, message
    /// what went wrong otherwise.
    /// </summary>
    internal (bool value, string message) SaveFile(string fileName)
    {
        if (!AttachToInstance())
        {
            return (false, "ETABS");
        }
        string folder = Path.GetDirectoryName(fileName);
        if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        int result = SapModel.File.Save(fileName);
        return (result == 0, result == 0 ? string.Empty : result.ToString());
    }

    /// <summary>
    /// Opens <paramref name="fileName"/> in the attached program; the sample folder it is later saved to
    /// (<paramref name="sampleDir"/>) is made first. Returns the program's code, 0 on success.
    /// </summary>
    internal int OpenFile(string fileName, string sampleDir, string sampleName)
    {
        if (!AttachToInstance())
        {
            return 1;
        }
        if (!string.IsNullOrEmpty(sampleDir) && !Directory.Exists(sampleDir))
        {
            Directory.CreateDirectory(sampleDir);
        }
        return SapModel.File.OpenFile(fileName);
    }

    /// <summary>Holds the view redraws back (true) or lets them through again (false).</summary>
    internal void PauseRedrawView(bool pause)
    {
        redrawPaused = pause;
    }

    /// <summary>Redraws the program's view of the model, unless redrawing is paused.</summary>
    internal int RefreshWindow()
    {
        if (redrawPaused)
        {
            return 0;
        }
        return AttachToInstance() ? SapModel.View.RefreshView(0, false) : 1;
    }
}
