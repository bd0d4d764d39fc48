/*
 * Two calcer-backed pieces share this code: a calcer that reads a label text from a sensitivity
 * report's risk factor, and an entity that lets the user pick an XML file and lists values read
 * from it. The calcer pairs the host's first item, or an empty data source, with the report's risk
 * factor and looks up the label text key. The entity seeds three calcer literals in its
 * constructor and registers a dimension list, a browse button and a files list as controls.
 * Browsing fills the shared Files collection, and ReadElementValues refreshes Elements in the same
 * pass, so both hold the same items in the same order after each load.
 */
using System.Collections.Generic;
using System.Linq;
using Dialogs;
[System.Serializable]
internal sealed class LabelTextCalcer : EvaluatingCalcer {
    /// <summary>
    /// Kept for the calcer's lifetime; each evaluation asks it for its current risk factor instead
    /// of caching one at construction.
    /// </summary>
    private SensitivityReport report;
    internal LabelTextCalcer(CalcerContext context, CalcerKey key, SensitivityReport sensitivityReport) : base(context, key, false, StringDecoder.GetString(994725065)) {
        report = sensitivityReport;
    }
    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object value) {
        Dialogs.ICalcerHost source;
        // Only a ValuePair host contributes data, and only its first element becomes the lookup
        // source.
        if (host is ValuePair pair) {
            source = pair.First();
        } else {
            // Any other host, including null, falls back to an empty source so the lookup below
            // still runs against the risk factor.
            source = new EmptyDataSource([]);
        }
        new ValuePair(source, report);
        RiskFactor riskFactor = report.GetRiskFactor();
        ValuePair valuePair = new ValuePair(source, riskFactor);
        string text;
        dynamic raw;
        // A miss leaves value null and reports failure to the caller.
        if (!valuePair.TryGetValue(RiskFactor.LabelText, out raw)) {
            value = null;
            return false;
        }
        // The dynamic result is converted to string at run time, so a found value that cannot
        // convert to string throws instead of returning false.
        text = raw;
        value = text;
        return true;
    }
}

[System.Serializable]
internal sealed class XmlImportEntity : EntityBase {
    private AnnotationToolCommand command;
    /// <summary>
    /// Filled by BrowseForFile with one string per matching element and cleared before each new
    /// load.
    /// </summary>
    internal System.Collections.ObjectModel.ObservableCollection<string> Files;
    /// <summary>
    /// Replaced as a whole by ReadElementValues; entry i corresponds to Files entry i after a
    /// browse.
    /// </summary>
    internal System.Collections.Generic.List<System.Xml.Linq.XElement> Elements;
    internal XmlImportEntity(AnnotationToolCommand toolCommand) : base(toolCommand.allies, new CalcerSettings()) {
        command = toolCommand;
        // The dimension list literal is seeded from the command's lookup table.
        SetCalcerLiteral(CalcItemsMeta, false, toolCommand.GetLookupTable());
        Files = [];
        Elements = [];
        SetCalcerLiteral(PathMeta, false, string.Empty);
        SetCalcerLiteral(FilesMeta, false, new string[0]);
    }
    internal static readonly CalcerKey CalcItemsMeta = new(typeof(XmlImportEntity), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994753343)), StringDecoder.GetString(994796004), StringDecoder.GetString(994784327), StringDecoder.GetString(994748363), default), typeof(ConvertedValue), null, false, false);
    internal static readonly CalcerKey PathMeta = new(typeof(XmlImportEntity), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994753488)), StringDecoder.GetString(994753413), StringDecoder.GetString(994753441), StringDecoder.GetString(994753088), default), typeof(string), null, false, false);
    internal static readonly CalcerKey FilesMeta = new(typeof(XmlImportEntity), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994753130)), StringDecoder.GetString(994753055), StringDecoder.GetString(994753068), StringDecoder.GetString(994753088), default), typeof(System.Collections.IList), null, true, true);
    protected override void RegisterSections(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> parts) {
        base.RegisterSections(parts);

        // Controls are added as dimension list, browse button, files list; the path editor is only
        // created once a file has been chosen.
        AddControl(CreateCalcItemsView());

        AddControl(CreateBrowseCommand());
        AddControl(CreateFilesView());
    }
    /// <summary>
    /// Create list of the dimension items that have no transformation.
    /// </summary>
    internal CalcItem<ConvertedValue> CreateCalcItemsView() =>
        CalcItem<ConvertedValue>.GetOrCreate(false, CalcItemsMeta, CalcItemsMeta, this, false, true, command.BuildCalcList().Where(b => b is Dimension && b.GetPrimaryItem() != CalcerTypeCodeValue.HasTransformation), ColumnMode.FullWidth, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);

    /// <summary>
    /// Create list with all of the entries in the file selected above.
    /// </summary>
    internal CalcItem<string> CreateFilesView() =>
        CalcItem<string>.GetOrCreate(true, FilesMeta, FilesMeta, this, false, true, Files, ColumnMode.FullWidth, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Default, null, false, null);
    /// <summary>
    /// Textbox containing the path of the XML file selected by the user at CreateBrowseCommand.
    /// </summary>
    internal AlignmentProperty CreatePathEditor() => AlignmentProperty.GetOrCreate(PathMeta, PathMeta, this, true, true, ColumnMode.Inline, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    /// <summary>
    /// ButtonControl. Give the user a file browser dialog where they can select an XML file. 
    /// </summary>
    internal ActionItem CreateBrowseCommand() => new ActionItem(StringDecoder.GetString(994753087), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994753224)), StringDecoder.GetString(994753087), StringDecoder.GetString(994753277), StringDecoder.GetString(994753088), default), false, BrowseForFile, ButtonStyle.Compact);
    /// <summary>
    /// Cancelling the dialog changes nothing, so Files, Elements and the path keep their previous
    /// values.
    /// </summary>
    private void BrowseForFile() {
        var saveFile = new Microsoft.Win32.OpenFileDialog { Filter = StringDecoder.GetString(994753176), Multiselect = false, AddExtension = true, CheckFileExists = true, CheckPathExists = true };

        if ((bool)saveFile.ShowDialog()) {
            // Clearing first makes a new file replace the earlier list rather than append to it.
            Files.Clear();
            foreach (string func in ReadElementValues(saveFile.FileName)) {
                Files.Add(func);
            }
            // The path editor returned for PathMeta receives the chosen file name.
            CreatePathEditor().Value = saveFile.FileName;

            // Raised after both updates, so listeners see the new files and path together.
            RaisePropertiesChanged();
        }
    }

    internal string[] ReadElementValues(string path) {

        // Only direct children of the root are checked, and each must have an element with the
        // expected local name as its first node; a leading text or comment node excludes it. With
        // x as that name, root children <a><x/></a> and <b>text<x/></b> yield only a.
        IEnumerable<System.Xml.Linq.XElement> funcs = System.Xml.Linq.XDocument.Load(path).Root.Nodes().Where(i => i is System.Xml.Linq.XElement e && (e.FirstNode as System.Xml.Linq.XElement)?.Name.LocalName == StringDecoder.GetString(994757254)).Cast<System.Xml.Linq.XElement>();
        Elements = [.. funcs];
        // Each result is the Value of that first child element, which joins all of its descendant
        // text.
        return [.. Elements.Select(i => ((i.FirstNode as System.Xml.Linq.XElement).Value))];
    }
}
