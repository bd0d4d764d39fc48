/*
 * Describes a brace item backed by an external XML file. It keeps the file's path, a file name,
 * the XML text and an origin setting as calculated values, under the static keys below. The
 * constructor sets literal defaults and attaches value sources to several inherited keys, and
 * EnsureDefaults puts the point-list source back if a source of another type has replaced it.
 * CollectOutputItems exposes the path, origin, name and XML as property rows. BrowseForFile lets
 * the user pick a file, loads the matching element values into the private name list, clears the
 * file name, stores the new path and then recalculates.
 */
namespace ETABS_Integration.Model.ETABS_Object.Data.Files
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Windows;
    using global::System.Xml.Linq;

    [Serializable]
    internal sealed partial class Brace : NamedItem3
    {
        /// <summary>
        /// Each key binds a value slot of Brace to a descriptor and a declared value type: string
        /// for the path and name, XElement for the XML and OriginSetting for the origin.
        /// </summary>
        internal static readonly CalcerKey FilePathKey = new CalcerKey(typeof(Brace), new CalcerDescriptor(new global::ResourceKey(11, StringDecoder.GetString(995060273)), StringDecoder.GetString(995060458), string.Empty, StringDecoder.GetString(995060467)), typeof(string));
        internal static readonly CalcerKey FileNameKey = new CalcerKey(typeof(Brace), new CalcerDescriptor(new global::ResourceKey(11, StringDecoder.GetString(995060376)), StringDecoder.GetString(995061069), string.Empty, StringDecoder.GetString(995060467)), typeof(string));
        internal static readonly CalcerKey XmlKey = new CalcerKey(typeof(Brace), new CalcerDescriptor(new global::ResourceKey(11, StringDecoder.GetString(995061083)), StringDecoder.GetString(995061004), string.Empty, StringDecoder.GetString(995060467)), typeof(XElement));
        internal static readonly CalcerKey OriginKey = new CalcerKey(typeof(Brace), new CalcerDescriptor(new global::ResourceKey(11, StringDecoder.GetString(995061021)), StringDecoder.GetString(995061046), StringDecoder.GetString(994768457), StringDecoder.GetString(995060467)), typeof(OriginSetting));
        /// <summary>
        /// Names read from the chosen XML file; it starts empty and BrowseForFile replaces it whole
        /// rather than appending to it.
        /// </summary>
        private CalcerHolder<string[]> xmlNames;

        internal Brace
        (
            global::CalcerNode b,
            global::AnnotationToolCommand e,
            string i,
            global::ConvertedValue m,
            string p, string r, XElement s

        )
            : base(b, e, m, i, true)
        {
            // The label is set first, then xmlNames is created before anything else in the
            // constructor can read it.
            this.SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995059996));
            xmlNames =
            new global::CalcerHolder<string[]>(this, GetContext(), false, false);

            // An empty array rather than null, so readers of the holder see zero names until a
            // file is loaded.
            xmlNames.SetValue(new string[0]);

            // The link object is discarded, so any effect comes from its constructor receiving the
            // design-section source and key; the same pattern repeats for the other value-source
            // objects below.
            _ = new ReferenceLink(GetValueSource(NamedItem3.DesignSectionKey, false), NamedItem3.DesignSectionKey, this);
            // Region and point lists start as empty arrays, and the bar position starts at the 2D
            // point (0, 0).
            this.SetCalcerLiteral(NamedItem3.RegionList, false, new CalcerInterop.BodySet[0]);
            this.SetCalcerLiteral(NamedItem3.PointList, false, new CalcerInterop.BDSRRIS[0]);
            this.SetCalcerLiteral(NamedItem3.BarPosition, false, (new devDept.Geometry.Point2D(0d, 0d)));
            // The origin defaults to a millimetre-based setting; path and name take the
            // constructor arguments as given, including null.
            this.SetCalcerLiteral(OriginKey, false, new OriginSetting(ScaleUnit.Millimetre));
            this.SetCalcerLiteral(FilePathKey, false, p);
            this.SetCalcerLiteral(FileNameKey, false, r);
            _ = new DiameterShapeBuilder(GetValueSource(NamedItem3.PointList, false), NamedItem3.PointList);
            // A null XElement is stored as an empty string; otherwise its serialized text is
            // stored.
            this.SetCalcerLiteral(XmlKey, false, s != null ? s.ToString() : string.Empty);
            _ = new SchemaLink(GetValueSource(NamedItem3.Caption, false), NamedItem3.Caption);
            _ = new EmptyCompositePath(GetValueSource(NamedItem3.Unit, false), NamedItem3.Unit);
            _ = new GroupLink(GetValueSource(NamedItem3.Description, false), NamedItem3.Description);
        }

        internal override void EnsureDefaults()
        {
            // Only a point-list source of another type is replaced; if no source is registered,
            // nothing is attached here and only the base defaults run.
            if (TryGetValueSource(NamedItem3.PointList, out CalcerInterop.IValueSource source) && ((object)source is DiameterShapeBuilder) is false)
            {
                _ = new DiameterShapeBuilder(GetValueSource(NamedItem3.PointList, false), NamedItem3.PointList);
            }
            base.EnsureDefaults();
        }

        protected override void CollectOutputItems
            (Dictionary<object, CalcerInterop.IPropertyItem> e)
        {
            // Base rows come first, then the value cell, then the four file rows in the order
            // path, origin, name, XML.
            base.CollectOutputItems(e);
            AddItem(BuildValueCell());
            AddItem(CreateFilePathItem());
            AddItem(CreateOriginItem());
            AddItem(CreateFileNameItem());
            AddItem(CreateXmlItem());
        }

        /// <summary>
        /// The three text rows differ only in their key; all share the same text-box layout and
        /// left alignment.
        /// </summary>
        internal AlignmentProperty CreateFilePathItem() => AlignmentProperty.GetOrCreate(FilePathKey, FilePathKey, this, true, true, ColumnMode.TextBox, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
        internal AlignmentProperty CreateFileNameItem() => AlignmentProperty.GetOrCreate(FileNameKey, FileNameKey, this, true, true, ColumnMode.TextBox, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
        internal AlignmentProperty CreateXmlItem() => AlignmentProperty.GetOrCreate(XmlKey, XmlKey, this, true, true, ColumnMode.TextBox, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);

        /// <summary>
        /// The origin is shown as a combo box whose choices come from OriginSetting.GetOptions.
        /// </summary>
        internal CalcItem<OriginSetting> CreateOriginItem()
            => CalcItem<OriginSetting>.GetOrCreate(false, OriginKey, OriginKey, this, false, true, OriginSetting.GetOptions(), ColumnMode.ComboBox, false, false, false, true, false, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
        /// <summary>
        /// A brace has no child hosts.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal override IEnumerable<CalcerInterop.ICalcerHost> EnumerateChildren() => Enumerable.Empty<CalcerInterop.ICalcerHost>();

        private void BrowseForFile()
        {
            Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog() { Filter = StringDecoder.GetString(994753176), Multiselect = false, AddExtension = true, CheckFileExists = true, CheckPathExists = true };
            // A cancelled dialog returns false, leaving every stored value unchanged.
            if (fileDialog.ShowDialog().Value)
            {
                // The file is loaded before any value changes, so if XDocument.Load throws, the
                // path, name and names keep their previous values.
                xmlNames.SetValue(LoadXmlStrings(fileDialog.FileName));
                this.SetCalcerLiteral(FileNameKey, false, string.Empty);

                // The path is set through its property row rather than as a literal. Recalculate
                // runs only after the names, the file name and the path have all been updated.
                CreateFilePathItem().Value = fileDialog.FileName;
                Recalculate();
            }
        }

        internal override void RefreshValues()
        {
        }

        /// <summary>
        /// For example, if the root's first child holds two matching elements and its second child
        /// holds one, the result has three strings in document order; other names and deeper
        /// nesting are ignored.
        /// </summary>
        internal string[] LoadXmlStrings(string b)
        /*
        Reads the xml file and returns the values of the matching elements found under each child of the root.
        */
        => XDocument.Load(@b).Root.Elements().SelectMany(element => element.Elements().Where(child => child.Name.LocalName == StringDecoder.GetString(994757254))).Select(child => child.Value).ToArray();
    }
}
