/*
 * Holds two string lists, one read from a binary file and one from an XML file, and shows each as
 * a browse button, a path editor and a text box in the item's property output. The constructor
 * starts both lists and all four string properties empty. A browse handler reads the chosen file,
 * stores the list, clears the matching text property, records the path and calls Recalculate. The
 * text boxes read their list from the holders when they are built, so a load must come before they
 * are built again.
 */
using System;
using System.Linq;
using System.Xml.Linq;

[System.Serializable]
internal sealed class ShellFrameCommand : NamedItem3
{
    #region internal ShellFrameCommand(CalcerNode owner, AnnotationToolCommand command, string name, ConvertedValue value) : base(owner, command, value, name, false)

    /// <summary>
    /// Words scanned from the last chosen binary file; it starts as an empty array and
    /// BrowseBinaryFile replaces it whole rather than appending to it.
    /// </summary>
    private CalcerHolder<string[]> binaryWords;
    /// <summary>
    /// Values read from the last chosen XML file; it is kept the same way as binaryWords and passed
    /// to the XML text box when that box is built.
    /// </summary>
    private CalcerHolder<string[]> xmlValues;
    internal ShellFrameCommand(CalcerNode owner, AnnotationToolCommand command, string name, ConvertedValue value) : base(owner, command, value, name, false)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995059996));

        // Both holders get empty arrays here, so a text box built before any file is chosen
        // receives an empty list.
        this.binaryWords = new CalcerHolder<string[]>(this, this.GetContext(), false, false);
        this.binaryWords.SetValue(new string[0]);

        this.xmlValues = new CalcerHolder<string[]>(this, this.GetContext(), false, false);
        this.xmlValues.SetValue(new string[0]);

        // Each literal starts empty: no regions, no points, a bar position at the origin, and
        // empty strings for the two paths and the two texts.
        this.SetCalcerLiteral(NamedItem3.RegionList, false, new Dialogs.BodySet[0]);
        this.SetCalcerLiteral(NamedItem3.PointList, false, new Dialogs.BDSRRIS[0]);
        this.SetCalcerLiteral(NamedItem3.BarPosition, false, new devDept.Geometry.Point2D(0d, 0d));
        this.SetCalcerLiteral(ShellFrameCommand.BinaryPathProperty, false, string.Empty);
        this.SetCalcerLiteral(ShellFrameCommand.BinaryTextProperty, false, string.Empty);
        this.SetCalcerLiteral(ShellFrameCommand.XmlPathProperty, false, string.Empty);
        this.SetCalcerLiteral(ShellFrameCommand.XmlTextProperty, false, string.Empty);

        // These three objects are created against the caption, unit and description calcers, and
        // no reference to them is stored here.
        new EtabsVersionReader(
            this.GetCalcer(NamedItem3.Caption, false),
                      NamedItem3.Caption);
        new UnitBinding(
            this.GetCalcer(NamedItem3.Unit, false),
                      NamedItem3.Unit);
        new DescriptionBinding(
            this.GetCalcer(NamedItem3.Description, false),
                      NamedItem3.Description);
    }
    #endregion internal ShellFrameCommand(CalcerNode owner, AnnotationToolCommand command, string name, ConvertedValue value) : base(owner, command, value, name, false)


    #region BinaryPathProperty
    /// <summary>
    /// Key for the binary file path, shown by CreateBinaryPathEditor and written by
    /// BrowseBinaryFile; like the other three keys it holds a string, and it shares its last two
    /// descriptor strings with BinaryTextProperty.
    /// </summary>
    internal static readonly CalcerKey BinaryPathProperty = new CalcerKey(
                                                  typeof(ShellFrameCommand),
                                                  new CalcerDescriptor(
                                                      new ResourceKey((byte)11, StringDecoder.GetString(995060017)),
                                                      StringDecoder.GetString(995060202), StringDecoder.GetString(995060101), StringDecoder.GetString(995060132), null),
                                                  typeof(string), null, false, false);

    #endregion BinaryPathProperty

    #region BinaryTextProperty
    /// <summary>
    /// Key for the text shown over the binary word list; BrowseBinaryFile resets it to empty after
    /// each load.
    /// </summary>
    internal static readonly CalcerKey BinaryTextProperty = new CalcerKey(
                                                  typeof(ShellFrameCommand),
                                                  new CalcerDescriptor(
                                                      new ResourceKey((byte)11, StringDecoder.GetString(995059789)),
                                                      StringDecoder.GetString(995059814), StringDecoder.GetString(995060101), StringDecoder.GetString(995060132), null),
                                                  typeof(string), null, false, false);

    #endregion BinaryTextProperty

    #region XmlPathProperty
    /// <summary>
    /// Key for the XML file path; its last two descriptor strings are the same as
    /// XmlTextProperty's.
    /// </summary>
    internal static readonly CalcerKey XmlPathProperty = new CalcerKey(
                                                  typeof(ShellFrameCommand),
                                                  new CalcerDescriptor(
                                                      new ResourceKey((byte)11, StringDecoder.GetString(995059714)),
                                                      StringDecoder.GetString(994753413), StringDecoder.GetString(994753441), StringDecoder.GetString(994753088), null),
                                                  typeof(string), null, false, false);

    #endregion XmlPathProperty

    #region XmlTextProperty
    /// <summary>
    /// Key for the text shown over the XML value list; BrowseXmlFile resets it to empty after each
    /// load.
    /// </summary>
    internal static readonly CalcerKey XmlTextProperty = new CalcerKey(
                                                  typeof(ShellFrameCommand),
                                                  new CalcerDescriptor(
                                                      new ResourceKey((byte)11, StringDecoder.GetString(995059767)),
                                                      StringDecoder.GetString(995059944), StringDecoder.GetString(994753441), StringDecoder.GetString(994753088), null),
                                                  typeof(string), null, false, false);

    #endregion XmlTextProperty

    #region protected override void CollectOutputItems(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items)

    /// <summary>
    /// Adds the base items first, then seven items in a fixed order: the binary browse button, path
    /// and text box, the same three for XML, and the value cell last. Each item is built from
    /// current state, so the text boxes take whatever lists the holders hold at this call.
    /// </summary>
    protected override void CollectOutputItems(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items)
    {
        base.CollectOutputItems(items);

        this.AddItem(this.CreateBinaryBrowseButton());
        this.AddItem(this.CreateBinaryPathEditor());
        this.AddItem(this.CreateBinaryTextBox());
        this.AddItem(this.CreateXmlBrowseButton());
        this.AddItem(this.CreateXmlPathEditor());
        this.AddItem(this.CreateXmlTextBox());
        this.AddItem(this.BuildValueCell());
    }

    #endregion protected override void CollectOutputItems(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items)


    #region internal AlignmentProperty CreateBinaryPathEditor()
    /// <summary>
    /// Builds a left-aligned editor bound to BinaryPathProperty; BrowseBinaryFile writes the chosen
    /// path through the Value of the object this returns.
    /// </summary>
    internal AlignmentProperty CreateBinaryPathEditor()
    {
        return AlignmentProperty.GetOrCreate(
            ShellFrameCommand.BinaryPathProperty,
            ShellFrameCommand.BinaryPathProperty,
            this,
            true, true, ColumnMode.Default,
            false, false, false, false, false,
            this.GetContext(),
            CaseTextSource,
            ButtonStyle.Small,
            null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    #endregion internal AlignmentProperty CreateBinaryPathEditor()


    #region internal CalcItem<string> CreateBinaryTextBox()
    /// <summary>
    /// Builds a stretching text item for BinaryTextProperty and passes it the binaryWords array as
    /// it stands at the moment of this call.
    /// </summary>
    internal CalcItem<string> CreateBinaryTextBox()
    {
        return CalcItem<string>.GetOrCreate(false, ShellFrameCommand.BinaryTextProperty,
            ShellFrameCommand.BinaryTextProperty,
            this, false,
            true, this.binaryWords.GetValue(),
            ColumnMode.Stretch,
            false, false, false, false, true,
            this.GetContext(),
            CaseTextSource,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Small,
            null, false, null);
    }
    #endregion internal CalcItem<string> CreateBinaryTextBox()


    #region internal AlignmentProperty CreateXmlPathEditor()
    /// <summary>
    /// Same settings as CreateBinaryPathEditor, but bound to XmlPathProperty; BrowseXmlFile sets
    /// its Value.
    /// </summary>
    internal AlignmentProperty CreateXmlPathEditor()
    {
        return AlignmentProperty.GetOrCreate(
            ShellFrameCommand.XmlPathProperty,
            ShellFrameCommand.XmlPathProperty,
            this,
            true, true, ColumnMode.Default,
            false, false, false, false, false,
            this.GetContext(),
            CaseTextSource,
            ButtonStyle.Small,
            null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    #endregion internal AlignmentProperty CreateXmlPathEditor()


    #region internal CalcItem<string> CreateXmlTextBox()
    /// <summary>
    /// Mirrors CreateBinaryTextBox for XmlTextProperty, passing the xmlValues array current at this
    /// call.
    /// </summary>
    internal CalcItem<string> CreateXmlTextBox()
    {
        return CalcItem<string>.GetOrCreate(false, ShellFrameCommand.XmlTextProperty,
            ShellFrameCommand.XmlTextProperty,
            this, false,
            true, this.xmlValues.GetValue(),
            ColumnMode.Stretch,
            false, false, false, false, true,
            this.GetContext(),
            CaseTextSource,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Small,
            null, false, null);
    }
    #endregion internal CalcItem<string> CreateXmlTextBox()


    #region internal ActionItem CreateBinaryBrowseButton()
    /// <summary>
    /// Button whose action is BrowseBinaryFile; its label and its descriptor's second string come
    /// from the same id.
    /// </summary>
    internal ActionItem CreateBinaryBrowseButton()
    {
        return new ActionItem(StringDecoder.GetString(995059841),
            new CalcerDescriptor(
                new ResourceKey((byte)1, StringDecoder.GetString(995059858)),
                StringDecoder.GetString(995059841), StringDecoder.GetString(995060551), StringDecoder.GetString(995060132), null),
            false,
            this.BrowseBinaryFile,
            ButtonStyle.Small);
    }
    #endregion internal ActionItem CreateBinaryBrowseButton()


    #region internal ActionItem CreateXmlBrowseButton()
    internal ActionItem CreateXmlBrowseButton()
    {
        return new ActionItem(StringDecoder.GetString(994753087),
            new CalcerDescriptor(
                new ResourceKey((byte)1, StringDecoder.GetString(995060578)),
                StringDecoder.GetString(994753087), StringDecoder.GetString(994753277), StringDecoder.GetString(994753088), null),
            false,
            this.BrowseXmlFile,
            ButtonStyle.Small);
    }
    #endregion internal ActionItem CreateXmlBrowseButton()


    /// <summary>
    /// Reports no child hosts, returning an empty array on each call.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Collections.Generic.IEnumerable<Dialogs.ICalcerHost> EnumerateChildren()
    {
        return new Dialogs.ICalcerHost[0];
    }
    internal override void RefreshValues()
    {
    }

    #region private void BrowseBinaryFile()
    private void BrowseBinaryFile()
    {
        var dialog = new Microsoft.Win32.OpenFileDialog
        {
            Filter = StringDecoder.GetString(995060503),
            Multiselect = false,
            AddExtension = true,
            CheckFileExists = true,
            CheckPathExists = true
        };
        // Only a confirmed dialog goes on; a cancelled dialog leaves the list, the text and the
        // path unchanged.
        if (dialog.ShowDialog().Value)
        {
            // The file is read before anything is changed, so if the read throws, the old list,
            // text and path stay as they were.
            this.binaryWords.SetValue(ReadBinaryWords(dialog.FileName));
            this.SetCalcerLiteral(ShellFrameCommand.BinaryTextProperty, false, string.Empty);

            // The path is set after the list, and Recalculate runs last, so it sees the new list,
            // the empty text and the new path together.
            this.CreateBinaryPathEditor().Value = dialog.FileName;

            this.Recalculate();
        }

    }
    #endregion private void BrowseBinaryFile()

    #region private void BrowseXmlFile()
    /// <summary>
    /// Follows the same steps as BrowseBinaryFile for one existing XML file, using xmlValues,
    /// XmlTextProperty and the XML path editor.
    /// </summary>
    private void BrowseXmlFile()
    {
        var dialog = new Microsoft.Win32.OpenFileDialog
        {
            Filter = StringDecoder.GetString(994753176),
            Multiselect = false,
            AddExtension = true,
            CheckFileExists = true,
            CheckPathExists = true
        };
        if (dialog.ShowDialog().Value)
        {
            // XDocument.Load throws on a missing or malformed file, and then none of the later
            // steps run.
            this.xmlValues.SetValue(ReadXmlValues(dialog.FileName));
            this.SetCalcerLiteral(ShellFrameCommand.XmlTextProperty, false, string.Empty);

            this.CreateXmlPathEditor().Value = dialog.FileName;

            this.Recalculate();
        }

    }
    #endregion private void BrowseXmlFile()


    #region internal string[] ReadBinaryWords(string path)

    /// <summary>
    /// Finds fixed-width text fields in a binary file. A 36-byte window of letters, digits and
    /// spaces that ends in spaces and is followed by a letter or digit is taken as a field.
    /// Example: the bytes BEAM1 plus 31 spaces, then C, form a window that splits to the single
    /// word BEAM1, which is added unless it equals the excluded string. The whole file is loaded
    /// into memory at once.
    /// </summary>
    internal string[] ReadBinaryWords(string path)
    {
        var words = new System.Collections.Generic.List<string>();
        var bytes = System.IO.File.ReadAllBytes(path);
        // numOfLetterOrDigit is the length of the current run of letter, digit or space bytes
        // ending at i. numOfSpace counts the spaces directly before the current byte.
        int numOfSpace = 0, numOfLetterOrDigit = 0;
        for (int i = 0; i < bytes.Length; i++)
        {
            // Each byte is cast straight to a char, so it is tested as the character with the same
            // code, one byte per character.
            if (char.IsLetterOrDigit((char)bytes[i]) || bytes[i] == 32)
                numOfLetterOrDigit++;
            else numOfLetterOrDigit = 0;

            // A space only extends the space count. All matching is done on non-space bytes, so a
            // field is taken when the first non-space byte after its padding arrives.
            if (bytes[i] == 32)
                numOfSpace++;
            else
            {
                // The window is the 36 bytes before i, so nothing is tried until 36 bytes have
                // been passed.
                if (i - 36 >= 0)
                {
                    // The run counter includes byte i, so a count of 36 or more means the whole
                    // window and the current byte are letters, digits or spaces. Adding a word
                    // also needs the window's first byte to be a letter or digit.
                    if (char.IsLetterOrDigit((char)bytes[i - 36]) || bytes[i] == 95)
                        if (numOfLetterOrDigit >= 36 && numOfSpace > 0)
                        {
                            // The window is decoded as UTF-8 and split on single spaces;
                            // duplicates are dropped, and empty pieces and one fixed string are
                            // removed. For example, A followed by two spaces and A gives just A,
                            // while A B gives A and B.
                            var parts = System.Text.Encoding.UTF8.GetString(bytes, i - 36, 36).Split(' ').Distinct().Except(new string[] { StringDecoder.GetString(994829768), string.Empty }).ToArray();
                            // Only windows with one or two distinct words count, and only the
                            // first is kept, so COL1 COL2 adds COL1 while A B C adds nothing.
                            if ((parts.Length == 1) || (parts.Length == 2))
                                words.Add(parts[0]);
                        }
                }
                // Zeroing the count here, after the check, is what makes numOfSpace count only the
                // spaces directly before the current byte.
                numOfSpace = 0;
            }
        }
        return words.ToArray();
    }

    #endregion internal string[] ReadBinaryWords(string path)


    #region internal string[] ReadXmlValues(string path)

    /// <summary>
    /// Collects the text of each grandchild of the root whose local name matches one fixed string,
    /// ignoring namespaces. The root's own children and deeper descendants are not returned.
    /// Element.Value joins all text inside each element.
    /// </summary>
    internal string[] ReadXmlValues(string path)
    {
        return XDocument.Load(path)
            .Root.Elements().SelectMany(parent => parent.Elements().Where(child => child.Name.LocalName == StringDecoder.GetString(994757254))).Select(element => element.Value).ToArray();
    }
    #endregion internal string[] ReadXmlValues(string path)
}
