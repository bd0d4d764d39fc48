/*
 * Builds an options page of property items: a mode choice, two typed-value nodes, an editable
 * folder path and two buttons. One button lets the user pick a folder with a folder browser,
 * writes the choice into the path editor and the global auto-save directory, then saves the
 * options. The other button opens the stored folder. EnsureFolderExists sits under both the browse
 * step and the path read, creating a missing folder or falling back to a folder under common
 * application data when that fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;

using WK.Libraries.BetterFolderBrowserNS;

[Serializable]
internal sealed partial class ProgramOptions : EntityBase
{
    private AnnotationToolCommand owner;
    internal System.Collections.ObjectModel.ObservableCollection<string> Paths;
    internal List<XElement> XmlElements;


    /// <summary>
    /// Passes the parent's allies to the base, with a fresh calculation context and no dialog
    /// hosts.
    /// </summary>
    internal ProgramOptions(AnnotationToolCommand parent) : base(parent.allies, new CalcerContext(), Array.Empty<Dialogs.ICalcerHost>())
    {
        owner = parent;
    }
    /// <summary>
    /// These descriptors are static, so every instance shares them; GetOrCreate receives each one
    /// twice, as key and as definition.
    /// </summary>
    internal static readonly ViewModelProperty FolderPathItemInfo = new ViewModelProperty(typeof(ProgramOptions),
        new CalcerDescriptor(new ResourceKey((byte)11, "Auto"), "Auto Save Directory", "App will Auto save models to the following folder, in case of a program crash.", StringDecoder.GetString2(995019003)),
        typeof(ModeValue), null, false, false);

    internal static readonly TypedValueNode StartupOptionInfo = new TypedValueNode(typeof(ProgramOptions),
        new CalcerDescriptor(new ResourceKey((byte)12, "Second App"), "App 2", "If not Using GalaxyROC, you may select another application here, to be deployed when the user launches the GalaxyROC.", StringDecoder.GetString2(995019003)),
        AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode AutoSaveOptionInfo = new TypedValueNode(typeof(ProgramOptions),
        new CalcerDescriptor(new ResourceKey((byte)12, "Third App"), "App 3", "If not Using GalaxyROC, you may select another application here, to be deployed when the user launches the GalaxyROC.", StringDecoder.GetString2(995019003)),
        AnnotationToolCommand.Standard2, null, null);

    /// <summary>
    /// Both button actions read the folder through this string property, and BrowseAutoSaveFolder
    /// writes it back through CreateFolderPathEditor.
    /// </summary>
    internal static readonly ViewModelProperty FolderPath = new ViewModelProperty(typeof(ProgramOptions),
        new CalcerDescriptor(new ResourceKey((byte)11, "ETABSExe"), "Etabs_Exe_Path", "If your settings doesn't locate your ETABS folder automatically, you may override the settings by providing a path to the Etabs_EXE here.", StringDecoder.GetString2(995019003)),
        typeof(string), null, false, false);

    protected override void RegisterItems(Dictionary<object, Dialogs.IPropertyItem> items)
    {
        // The base items are registered before this page's six items, which are then added in this
        // order.
        base.RegisterItems(items);
        AddItem(CreateFolderPathItem());
        AddItem(CreateStartupOptionItem());
        AddItem(CreateAutoSaveOptionItem());
        AddItem(CreateBrowseButton());
        AddItem(CreateFolderPathEditor());
        AddItem(CreateOpenFolderButton());
    }
    internal CalcItem<ModeValue> CreateFolderPathItem() {
        // Offers every value from ModeValue.GetValues() as a choice.
        return CalcItem<ModeValue>.GetOrCreate(false, FolderPathItemInfo, FolderPathItemInfo, this, false, true, ModeValue.GetValues(), ColumnMode.Span, false, false, false, true, false, GetContext(), CaseTextSource, false, StringDecoder.GetString2(994812518), ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateStartupOptionItem() {
        return DoublePropertyItem.GetOrCreate(StartupOptionInfo, StartupOptionInfo, this, false, true, ColumnMode.Span, false, true, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateAutoSaveOptionItem() {
        return DoublePropertyItem.GetOrCreate(AutoSaveOptionInfo, AutoSaveOptionInfo, this, false, true, ColumnMode.Span, false, true, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }
    internal AlignmentProperty CreateFolderPathEditor() {
        return AlignmentProperty.GetOrCreate(FolderPath, FolderPath, this, true, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal ActionItem CreateBrowseButton() {
        return new ActionItem("Browse", new CalcerDescriptor(new ResourceKey((byte)1, "Browse"), "Browse", "Locate your etabs executable in case the app doesn't locate it automatically.", StringDecoder.GetString2(995019003)), false, new Action(BrowseAutoSaveFolder), ButtonStyle.Flat);
    }
    internal ActionItem CreateOpenFolderButton() {
        string caption = StringDecoder.GetString2(995019438);
        return new ActionItem(caption, new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString2(995020108)), caption, StringDecoder.GetString2(995020129), StringDecoder.GetString2(995019003)), false, new Action(OpenAutoSaveFolder), ButtonStyle.Flat);
    }

    /// <summary>
    /// Returns the input unchanged when the folder exists or can be created. Any exception, such as
    /// one thrown for a null, empty or invalid path or for denied access, returns a fallback path
    /// instead. That path joins the common application data folder, a decoded separator and the
    /// main window's folderName, and it is not created here.
    /// </summary>
    internal static string EnsureFolderExists(string folder)
    {
        try
        {
            DirectoryInfo directory = new DirectoryInfo(folder);
            if (!directory.Exists)
                directory.Create();
            return folder;
        }
        catch
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString2(994823733) + PrilaFens.WinMain.winMainThis.folderName;
        }
    }

    private void BrowseAutoSaveFolder()
    {
        string folder = GetPropertyValue(FolderPath);
        // The stored path is checked or created first so the dialog's RootFolder names a real
        // directory.
        folder = EnsureFolderExists(folder);

        BetterFolderBrowser browser = new BetterFolderBrowser();
        browser.Title = StringDecoder.GetString2(995020070);
        browser.RootFolder = folder;
        browser.Multiselect = false;
        // Cancelling leaves the editor, the global directory and the saved options unchanged.
        if (browser.ShowDialog() != DialogResult.OK)
            return;

        // Multiselect is off, so the first selected folder is the user's choice; it is checked or
        // created again because it may be replaced by the fallback.
        folder = EnsureFolderExists(browser.SelectedFolders[0]);
        CreateFolderPathEditor().Value = folder;
        // The global auto-save directory is updated before SaveChanges persists the options.
        PrilaFens.WinMain.DirectoryAutoSave = new DirectoryInfo(folder);
        SaveChanges();
    }

    private void OpenAutoSaveFolder()
    {
        string folder = GetPropertyValue(FolderPath);
        try
        {
            // Only an existing folder is passed to Process.Start, which opens it through the
            // shell; any exception is swallowed, so the button silently does nothing on failure.
            if (new DirectoryInfo(folder).Exists)
                Process.Start(folder);
        }
        catch
        {
        }
    }
}
