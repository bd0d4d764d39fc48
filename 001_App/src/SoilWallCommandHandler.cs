/*
 * Builds a Word report for a set of structural members, and runs an interactive command that
 * collects picked points and then applies them to the model. The export path asks for a file name
 * and picks fonts from those installed. It then creates shared text formats, writes a title block
 * and logo, lets each pair's section writer append content, and finally saves and registers the
 * file. The command handler resets its selection from the drawing and records clicked points while
 * the command stays open. On confirmation with more than two points it passes them to the owning
 * nodes' FindPattern; snapshots taken at start and after success are what Cancel and failures
 * restore.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Aspose.Words;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using Dialogs;

/// <summary>
/// Base for section writers used by ExportFontReport; each subclass appends its own content to the
/// shared ReportBuilder using the formats it is handed.
/// </summary>
internal abstract class ReportExportBase
{

    /// <summary>
    /// Implementations receive one shared report and four formats created once per export;
    /// ExportFontReport passes ignorePointOrigin as true only for the extra leading section of the
    /// first pair.
    /// </summary>
    internal abstract void WriteSection(bool FirstEntry1, bool ignorePointOrigin, StructuralMember objectDtm, bool exportSoilDiscription, ReportBuilder export_Doc, BuildContext Body_Avalot, BuildContext Title_Format, BuildContext DA_Table_Format, BuildContext DA_BoldTable_Format);

    protected ReportExportBase()
    {
    }
    /// <summary>
    /// Nothing is written unless the save dialog returns true. Each tuple pairs a writer with the
    /// member it writes; an empty array yields a report holding only the title block and logo.
    /// </summary>
    internal static void ExportFontReport((ReportExportBase eleSoilWall, StructuralMember objectToExport)[] objectDtms)
    {
        Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog
        {
            Filter = @"Word 2007 File (*.docx) |*.docx",
            AddExtension = true,
            CheckPathExists = true
        };
        if ((bool)saveFile.ShowDialog())
        {
            var selectedAgencyFont = string.Empty;
            var selectedBuildingFont = string.Empty;
            // Agency font defaults to Arial and is replaced by the first installed family whose
            // lower-cased name contains arial, then cairo, then helvetica.
            if (selectedAgencyFont == string.Empty)
            {
                selectedAgencyFont = @"Arial";
                var systemFonts = new System.Drawing.Text.InstalledFontCollection();
                // Concat keeps the order of each Where, so an Arial match wins over Cairo or
                // Helvetica even if those come first in the installed collection.
                var CairoFont = systemFonts
                    .Families.Where(x => x.Name.ToLower().Contains(@"arial".ToLower()))
                    .Concat(systemFonts
                        .Families.Where(x => x.Name.ToLower().Contains(@"cairo".ToLower()))
                        .Concat(systemFonts
                        .Families.Where(x => x.Name.ToLower().Contains(@"helvetica".ToLower())))
                        )
                    .FirstOrDefault();
                if (CairoFont != null) selectedAgencyFont = CairoFont.Name;
            }

            if (selectedBuildingFont == string.Empty)
            {
                // Body font falls back to Arial and is replaced by the first family containing
                // times, else georgia, compared case-insensitively.
                selectedBuildingFont = @"Arial";
                var systemFonts = new System.Drawing.Text.InstalledFontCollection();
                var AdvectaFont = systemFonts
                    .Families.Where(x => x.Name.ToLower().Contains(@"times".ToLower()))
                    .Concat(systemFonts
                        .Families.Where(x => x.Name.ToLower().Contains(@"georgia".ToLower()))
                    )
                    .FirstOrDefault();
                if (AdvectaFont != null) selectedBuildingFont = AdvectaFont.Name;
            }
            // White page, portrait A4, with the four margin values all set to 72.
            var Report = new ReportBuilder(System.Drawing.Color.White, Orientation.Portrait, PaperSize.A4, (72, 72, 72, 72));
            // All six formats share both font names and center alignment; they differ only in size
            // (18 or 10), the fourth argument and the color.
            var agencyFontDarkRed = new BuildContext(
                selectedAgencyFont,
                selectedBuildingFont,
                18,
                true,
                false,
                ParagraphAlignment.Center,
                System.Drawing.Color.DarkRed);
            var agencyFontDarkBlue = new BuildContext(
                selectedAgencyFont,
                selectedBuildingFont,
                18,
                true,
                false,
                ParagraphAlignment.Center,
                System.Drawing.Color.DarkBlue);
            var agencyFontDarkBlueTitle = new BuildContext(
                selectedAgencyFont,
                selectedBuildingFont,
                18,
                false,
                false,
                ParagraphAlignment.Center,
                System.Drawing.Color.DarkBlue);
            var buildingFont = new BuildContext(
                selectedAgencyFont,
                selectedBuildingFont,
                10,
                true,
                false,
                ParagraphAlignment.Center,
                System.Drawing.Color.Black);
            var buildingFontTitle = new BuildContext(
                selectedAgencyFont,
                selectedBuildingFont,
                10,
                false,
                false,
                ParagraphAlignment.Center,
                System.Drawing.Color.Black);
            // Clone leaves buildingFont untouched while the copies get italic; both table formats
            // start from buildingFont.
            var buildingFontTable = buildingFont.Clone();
            buildingFontTable.SetItalic(true);
            var buildingFontTitleTable = buildingFont.Clone();
            buildingFontTitleTable.SetItalic(true);
            // Title block in order: software name in dark red, "Report", a blank line, the
            // embedded logo 450 wide, another blank line.
            Report.AddText(PrilaFens.StaticStrs.Soft_Name, agencyFontDarkRed, true, false, 0);
            Report.AddText("Report", agencyFontDarkBlueTitle, true, false, 0);
            Report.AddText(string.Empty, agencyFontDarkBlueTitle, true, false, 0);
            var strBmp = DocumentHelpers.LoadEmbeddedBitmap("Logo");
            Report.AddImage(strBmp, 450, ParagraphAlignment.Center, true, false, Aspose.Words.Drawing.WrapType.Inline);
            Report.AddText(string.Empty, agencyFontDarkBlueTitle, true, false, 0);
            // Makes only the first pair write an extra leading section, with ignorePointOrigin
            // true, before its regular section.
            var firstEntry1 = true;

            foreach (var objectDtm in objectDtms)
            {
                if (firstEntry1)
                {
                    firstEntry1 = false;
                    objectDtm.eleSoilWall.WriteSection(
                        FirstEntry1: true,
                        ignorePointOrigin: true,
                        objectDtm: objectDtm.objectToExport,
                        exportSoilDiscription: true,
                        export_Doc: Report,
                        Body_Avalot: buildingFont,
                        Title_Format: buildingFontTitle,
                        DA_Table_Format: buildingFontTable,
                        DA_BoldTable_Format: buildingFontTitleTable
                        );
                    Report.AddText(string.Empty, buildingFont, true, false, 0);
                }

                // Only FramePlanItem members get a page break and a position line built from the
                // start point's X, Y and Z and the end point's Z; start (1,2,0) and end (1,2,3)
                // give "Position: X: 1, Y: 2, Z: 0, Height: 3".
                var markerPosition = objectDtm.objectToExport as FramePlanItem;
                if (markerPosition != null)
                {
                    Report.AddBreak(BreakType.PageBreak, false);
                    Report.AddText(
                        "Position: " +
                        "X: " + markerPosition.GetStartPoint().X.ToString() +
                        ", " +
                        "Y: " + markerPosition.GetStartPoint().Y.ToString() +
                        ", " +
                        "Z: " + markerPosition.GetStartPoint().Z.ToString() +
                        ", " +
                        "Height: " + markerPosition.GetEndPoint().Z.ToString(), buildingFontTitle, true, false, 0);
                }

                // Every pair, including the first, writes its regular section and is followed by a
                // blank paragraph.
                objectDtm.eleSoilWall.WriteSection(
                    FirstEntry1: true,
                    ignorePointOrigin: false,
                    objectDtm: objectDtm.objectToExport,
                    exportSoilDiscription: true,
                    export_Doc: Report,
                    Body_Avalot: buildingFont,
                    Title_Format: buildingFontTitle,
                    DA_Table_Format: buildingFontTable,
                    DA_BoldTable_Format: buildingFontTitleTable
                    );
                Report.AddText(string.Empty, buildingFont, true, false, 0);
            }
            // The full path is registered with the main window only after the document has been
            // saved.
            var fileInfo = new System.IO.FileInfo(saveFile.FileName);
            Report.SaveToFile(saveFile.FileName, Aspose.Words.SaveFormat.Docx, PageRegion.Iso19005_2005, string.Empty, string.Empty, string.Empty, string.Empty);
            PrilaFens.WinMain.AddExports(fileInfo.FullName);
        }
    }
}

/// <summary>
/// Interactive command that gathers ProfileSpec picks and applies them on confirmation; its state
/// is split across the picked list, the cached panel items and PlacementContext.
/// </summary>
internal sealed class SoilWallCommandHandler : ScenarioCommandBase
{
    /// <summary>
    /// Allocated only by ResetCore; ExecuteCommand reads its Count, so the start command must run
    /// first. The first entry anchors every later pick.
    /// </summary>
    private List<ProfileSpec> pickedPoints;
    /// <summary>
    /// Panel cache for GetItems; every change to the picks sets it to null so the next GetItems
    /// call rebuilds it.
    /// </summary>
    private List<IPropertyItem> exportPropertyItems = null;
    /// <summary>
    /// Starts with both parts null and is refilled from the drawing by ResetCore.
    /// </summary>
    internal SoilWallSelection PlacementContext;

    internal SoilWallCommandHandler(ToolContext viewmodel) : base(viewmodel, viewmodel.GetContext())
    {
        PlacementContext = new SoilWallSelection(null, null);
    }

    public override string ToString() => @"[ImportImageFromFileTransparentColr]";

    /// <summary>
    /// Takes the design sheet named SoilWallNameText, else the first sheet (may be null), and the
    /// deflection rule named SoilWallLevelText, else the first rule; First throws if the drawing
    /// has no rules.
    /// </summary>
    internal override void ResetCore()
    {
        this.exportPropertyItems = null;
        pickedPoints = new List<ProfileSpec>();
        var soilWall = (GetHost() as StopLayout).GetDrawing().DesignSheets.Where(b => b.GetName() == ComEleSoilWall.SoilWallNameText).FirstOrDefault();
        if (soilWall == null) soilWall = (GetHost() as StopLayout).GetDrawing().DesignSheets.FirstOrDefault();

        var section = (GetHost() as StopLayout).GetDrawing().DeflectionRules.Where(b => b.GetName() == ComEleSoilWall.SoilWallLevelText).FirstOrDefault();
        if (section == null) section = (GetHost() as StopLayout).GetDrawing().DeflectionRules.First();

        PlacementContext = new SoilWallSelection(soilWall, section);
        MarkDirty();
    }

    /// <summary>
    /// Built lazily and cached. Entries are the draw mode, two selectors bound to PlacementContext
    /// (sheets sorted by name, rules in drawing order), OK and Cancel buttons. A list of picks is
    /// added only when at least one point exists.
    /// </summary>
    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (exportPropertyItems == null)
        {
            exportPropertyItems = new List<IPropertyItem>();
            exportPropertyItems.Add(new PropertyItem2(DrawMode.Draw));
            exportPropertyItems.Add(new KeyedPropertyItem("Import Image", new CalcerDescriptor(new ResourceKey(1, "Export image from file."), "Import Image", "Import Image", "Import Image as floors in ETABS Model", null), PlacementContext, "Import Image 1", typeof(NamedItem3), false, true, (GetHost() as StopLayout).GetDrawing().DesignSheets.OrderBy(x => x.GetName()), false, "Export", false));
            exportPropertyItems.Add(new KeyedPropertyItem("Import Image 2", new CalcerDescriptor(new ResourceKey(1, "Export image from file."), "Import Image 2", "Import Image 2", "Import Image as floors in ETABS Model", null), PlacementContext, "Import Image 2", typeof(BuildingLevel), false, true, (GetHost() as StopLayout).GetDrawing().DeflectionRules, false, "Export", false));
            exportPropertyItems.Add(new ActionItem2("Button001", new CalcerDescriptor(new ResourceKey(1, "Button001"), "Button001", "Button001", "Button001", null), false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, "Button001"));
            exportPropertyItems.Add(new ActionItem2("Button002", new CalcerDescriptor(new ResourceKey(1, "Button002"), "Button002", "Button002", "Button001", null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, "Button002"));
            if (pickedPoints.Count > 0)
            {
                exportPropertyItems.Add(new CommandItem("List001", new CalcerDescriptor(new ResourceKey(1, "List001"), "List001", "List001", "List001", null), true, false, pickedPoints.ToArray(), false));
            }
        }
        return exportPropertyItems;
    }

    /// <summary>
    /// The commands this handler listens to: start, point pick, OK, Cancel and right click.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[]
        {
            ComEleSoilWall.AddNewSoilWall,
            BuildingCommands.PointTwoD,
            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel,
            CommonCommandsDa.RightClick,
        };
    }

    /// <summary>
    /// Only the start command with a StoryInfo parameter reports executable here; the other
    /// listened commands are enabled through UpdateCommandState instead.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState callData)
    {
        if (callData.GetCommand() == ComEleSoilWall.AddNewSoilWall && callData.GetCommandParameter() is StoryInfo)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Point picks, OK, Cancel and right click are enabled and keep the command open; any other
    /// command's state is left as it was.
    /// </summary>
    internal override void UpdateCommandState(CommandState callData)
    {
        if (callData.GetCommand() == BuildingCommands.PointTwoD ||
            callData.GetCommand() == CommonCommandsDa.Ok ||
            callData.GetCommand() == CommonCommandsDa.Cancel ||
            callData.GetCommand() == CommonCommandsDa.RightClick)
        {
            callData.SetEnabled(true);
            callData.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState callData)
    {
        // Start resets the selection and takes a snapshot; redo begins equal to undo, so a failure
        // before any success restores the starting state.
        if (callData.GetCommand() == ComEleSoilWall.AddNewSoilWall && callData.GetCommandParameter() is StoryInfo)
        {
            ResetCore();
            UndoSnapshot = GetContext().TakeSnapshot();
            RedoSnapshot = UndoSnapshot;
            callData.SetEnabled(true);
            return CommandResult.KeepCommandExecuting;
        }

        // With no points yet, the first valid pick is stored; OK and right click end the command,
        // and Cancel restores the start snapshot.
        if (pickedPoints.Count < 1)
        {
            if (callData.GetCommand() == BuildingCommands.PointTwoD)
            {
                var parameter = callData.GetCommandParameter();
                // A pick needs a first kind; when its second kind is missing, the currently
                // selected level fills that slot.
                if (parameter is ProfileSpec point && point.GetFirstKind() != null)
                {
                    if (point.GetSecondKind() == null)
                    {
                        pickedPoints.Add(new ProfileSpec(point.GetWidth(), point.GetHeight(), point.GetFirstKind(), PlacementContext.Level, point.GetCount(), point.GetItems()));
                    }
                    else
                    {
                        pickedPoints.Add(point);
                    }
                    callData.SetEnabled(true);
                    // Dropping the cache makes the panel show the new pick list on the next
                    // GetItems call.
                    exportPropertyItems = null;
                    return CommandResult.KeepCommandExecuting;
                }
            }
            if (callData.GetCommand() == CommonCommandsDa.Ok)
            {
                callData.SetEnabled(true);
                return CommandResult.ExitCommandAndSaveChanges;
            }
            if (callData.GetCommand() == CommonCommandsDa.Cancel)
            {
                GetContext().RestoreSnapshot(UndoSnapshot);
                callData.SetEnabled(true);
                return CommandResult.ExitCommandAndSaveChanges;
            }
            if (callData.GetCommand() == CommonCommandsDa.RightClick)
            {
                callData.SetEnabled(true);
                return CommandResult.ExitCommandAndSaveChanges;
            }
        }
        else
        {
            if (callData.GetCommand() == BuildingCommands.PointTwoD)
            {
                var parameter = callData.GetCommandParameter();
                // Later picks also require a selected section and are stored relative to the first
                // pick.
                if (parameter is ProfileSpec point && point.GetFirstKind() != null && PlacementContext.sectionValue != null)
                {
                    var firstPoint = pickedPoints[0];
                    // Offset from the first pick: this count minus the first count plus the
                    // distance between kinds; first count 2, this count 5 and distance 1 give 4.
                    int count = point.GetCount() - firstPoint.GetCount() + firstPoint.GetFirstKind().GetDistanceTo(point.GetFirstKind());
                    // The ancestor of the first pick's kind at its count becomes the first kind of
                    // every later stored pick.
                    StoryInfo anchor = firstPoint.GetFirstKind().GetAncestor(firstPoint.GetCount());
                    if (point.GetSecondKind() == null)
                    {
                        pickedPoints.Add(new ProfileSpec(point.GetWidth(), point.GetHeight(), anchor, PlacementContext.Level, count, point.GetItems()));
                    }
                    else
                    {
                        pickedPoints.Add(new ProfileSpec(point.GetWidth(), point.GetHeight(), anchor, point.GetSecondKind(), count, point.GetItems()));
                    }
                    callData.SetEnabled(true);
                    exportPropertyItems = null;
                    return CommandResult.KeepCommandExecuting;
                }
            }
            // OK or right click acts only with three or more points; with one or two it falls
            // through to the final exit without applying anything.
            if (callData.GetCommand() == CommonCommandsDa.RightClick || callData.GetCommand() == CommonCommandsDa.Ok)
            {
                if (pickedPoints.Count > 2)
                {
                    try
                    {
                        var firstPoint = pickedPoints[0];
                        StoryInfo start = firstPoint.GetFirstKind().GetAncestor(firstPoint.GetCount());
                        var lastPoint = pickedPoints.Last();
                        // If the last pick's items contain the start ancestor, each distinct owner
                        // node of those items gets the pattern; otherwise only the start's owner
                        // node, and nothing when start is null.
                        if (lastPoint.GetItems().Contains(start))
                        {
                            foreach (var element in lastPoint.GetItems().Select(x => x.GetOwnerNode()).Distinct())
                            {
                                // One WeightedEntry per pick in pick order, taking width, height,
                                // second kind and count.
                                element.FindPattern(PlacementContext.Section, pickedPoints.Select(x => new WeightedEntry(x.GetWidth(), x.GetHeight(), x.GetSecondKind(), x.GetCount())).ToArray());
                            }
                        }
                        else if (start != null)
                        {
                            start.GetOwnerNode().FindPattern(PlacementContext.Section, pickedPoints.Select(x => new WeightedEntry(x.GetWidth(), x.GetHeight(), x.GetSecondKind(), x.GetCount())).ToArray());
                        }
                        // After success the new state becomes the redo snapshot, and the picks and
                        // panel cache are cleared.
                        RedoSnapshot = GetContext().TakeSnapshot();
                        exportPropertyItems = null;
                        pickedPoints = new List<ProfileSpec>();
                    }
                    catch
                    {
                        // Any exception restores the redo snapshot, which holds the state captured
                        // at start or after the last successful application.
                        GetContext().RestoreSnapshot(RedoSnapshot);
                        callData.SetEnabled(true);
                        return CommandResult.ExitCommandAndSaveChanges;
                    }
                    callData.SetEnabled(true);
                    return CommandResult.ExitCommandAndSaveChanges;
                }
            }
            if (callData.GetCommand() == CommonCommandsDa.Cancel)
            {
                // Cancel after picks restores the snapshot taken when the command started.
                GetContext().RestoreSnapshot(UndoSnapshot);
                callData.SetEnabled(true);
                return CommandResult.ExitCommandAndSaveChanges;
            }
        }
        // Every other command, or a pick that fails its checks, ends the command with this result.
        return CommandResult.ExitCommandAndSaveChanges;
    }
}
