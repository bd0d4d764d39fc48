/// <summary>
/// Keys that the section kinds and their evaluators name on the section base and no file declares.
/// They carry no descriptor of their own; what one caller sets under a key another reads under it.
/// </summary>
internal abstract partial class NamedItem3
{
    internal static readonly CalcerKey ActiveKey = CalcerKey.Framework(typeof(NamedItem3), "ActiveKey", typeof(bool));
    internal static readonly CalcerKey ExpandProperty = CalcerKey.Framework(typeof(NamedItem3), "ExpandProperty", typeof(bool));
    internal static readonly CalcerKey RotationKey = CalcerKey.Framework(typeof(NamedItem3), "RotationKey", typeof(double));
    internal static readonly CalcerKey DepthProperty = CalcerKey.Framework(typeof(NamedItem3), "DepthProperty", typeof(double));
    internal static readonly CalcerKey ReferenceProperty = CalcerKey.Framework(typeof(NamedItem3), "ReferenceProperty", typeof(double));
    internal static readonly CalcerKey AngleKey = CalcerKey.Framework(typeof(NamedItem3), "AngleKey", typeof(double));
    internal static readonly CalcerKey ThresholdKey = CalcerKey.Framework(typeof(NamedItem3), "ThresholdKey", typeof(double));
    internal static readonly CalcerKey TypeNameKey = CalcerKey.Framework(typeof(NamedItem3), "TypeNameKey", typeof(string));
    internal static readonly CalcerKey CentroidKey = CalcerKey.Framework(typeof(NamedItem3), "CentroidKey", typeof(devDept.Geometry.Point2D));
    internal static readonly CalcerKey ScaledPoint = CalcerKey.Framework(typeof(NamedItem3), "ScaledPoint", typeof(devDept.Geometry.Point2D));
    internal static readonly CalcerKey ProfilePointKey = CalcerKey.Framework(typeof(NamedItem3), "ProfilePointKey", typeof(devDept.Geometry.Point2D));
    internal static readonly CalcerKey PositionKey = CalcerKey.Framework(typeof(NamedItem3), "PositionKey", typeof(devDept.Geometry.Point2D));
    internal static readonly CalcerKey SupportKey = CalcerKey.Framework(typeof(NamedItem3), "SupportKey", typeof(object));
    internal static readonly CalcerKey ArithmeticKey = CalcerKey.Framework(typeof(NamedItem3), "ArithmeticKey", typeof(object));
    internal static readonly CalcerKey SegmentKey = CalcerKey.Framework(typeof(NamedItem3), "SegmentKey", typeof(object));
    internal static readonly CalcerKey LayoutKey = CalcerKey.Framework(typeof(NamedItem3), "LayoutKey", typeof(object));
    internal static readonly CalcerKey OutlineKey = CalcerKey.Framework(typeof(NamedItem3), "OutlineKey", typeof(object));
    internal static readonly CalcerKey StressKey = CalcerKey.Framework(typeof(NamedItem3), "StressKey", typeof(object));
    internal static readonly CalcerKey GeometryKey = CalcerKey.Framework(typeof(NamedItem3), "GeometryKey", typeof(object));
    internal static readonly CalcerKey SymbolKey = CalcerKey.Framework(typeof(NamedItem3), "SymbolKey", typeof(object));
    internal static readonly CalcerKey PointsKey = CalcerKey.Framework(typeof(NamedItem3), "PointsKey", typeof(object));
    internal static readonly CalcerKey SectionKey = CalcerKey.Framework(typeof(NamedItem3), "SectionKey", typeof(object));
    internal static readonly CalcerKey PointSelection = CalcerKey.Framework(typeof(NamedItem3), "PointSelection", typeof(object));
    internal static readonly CalcerKey ChildList = CalcerKey.Framework(typeof(NamedItem3), "ChildList", typeof(object));
    internal static readonly CalcerKey Description = CalcerKey.Framework(typeof(NamedItem3), "Description", typeof(object));
    internal static readonly CalcerKey Properties = CalcerKey.Framework(typeof(NamedItem3), "Properties", typeof(object));
    internal static readonly CalcerKey Units = CalcerKey.Framework(typeof(NamedItem3), "Units", typeof(object));
    internal static readonly CalcerKey Kind = CalcerKey.Framework(typeof(NamedItem3), "Kind", typeof(object));
    internal static readonly CalcerKey Operator = CalcerKey.Framework(typeof(NamedItem3), "Operator", typeof(object));
    internal static readonly CalcerKey Sections = CalcerKey.Framework(typeof(NamedItem3), "Sections", typeof(object));
    internal static readonly CalcerKey Reinforcements = CalcerKey.Framework(typeof(NamedItem3), "Reinforcements", typeof(object));
    internal static readonly CalcerKey BeamList = CalcerKey.Framework(typeof(NamedItem3), "BeamList", typeof(object));
    internal static readonly CalcerKey SegmentList = CalcerKey.Framework(typeof(NamedItem3), "SegmentList", typeof(object));
    internal static readonly CalcerKey KindKey = CalcerKey.Framework(typeof(NamedItem3), "KindKey", typeof(object));
    internal static readonly CalcerKey ElementsKey = CalcerKey.Framework(typeof(NamedItem3), "ElementsKey", typeof(object));
    internal static readonly CalcerKey OperatorKey = CalcerKey.Framework(typeof(NamedItem3), "OperatorKey", typeof(object));
    internal static readonly CalcerKey RecordsKey = CalcerKey.Framework(typeof(NamedItem3), "RecordsKey", typeof(object));
    internal static readonly CalcerKey NamedItemsKey = CalcerKey.Framework(typeof(NamedItem3), "NamedItemsKey", typeof(object));
    internal static readonly CalcerKey SizeCatalogKey = CalcerKey.Framework(typeof(NamedItem3), "SizeCatalogKey", typeof(object));
    internal static readonly CalcerKey LayoutsKey = CalcerKey.Framework(typeof(NamedItem3), "LayoutsKey", typeof(object));

    /// <summary>The section's material: the value of its material key.</summary>
    internal MaterialCode GetMaterial() => GetValue(CalcValueKey) as MaterialCode;

    /// <summary>
    /// The section's text (CalcerBase.DisplayTextKey, which the constructor's text binder computes); its row
    /// is listed only while there is one.
    /// </summary>
    internal object dje_zAJR4CMYNNAM2DF2_ejd => GetValue(CalcerBase.DisplayTextKey);

    /// <summary>The read-only row of the section's text (DisplayTextKey), between the caption and name rows.</summary>
    internal AlignmentProperty BuildTextRow()
    {
        return AlignmentProperty.GetOrCreate(CalcerBase.DisplayTextKey, CalcerBase.DisplayTextKey, this, true, true, ColumnMode.Auto, false, false, false, false, false, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// Whether this section is the given one: the sub-section tool offers every section but the
    /// main one it is building on.
    /// </summary>
    internal bool Matches(CalcerBase other) => ReferenceEquals(this, other);

    /// <summary>
    /// The definition a group built on the section starts from (StopLayout.CreateGroup): the value
    /// the section is built from (its CalcValueKey, which GridLevelCommand tests for a FrameSection).
    /// </summary>
    internal ConvertedValue GetDefinition() => GetCalcValue();
}

internal abstract partial class NamedItem3
{
    /// <summary>
    /// The copy constructor with the hosts of the copy (a member design's Duplicate passes the
    /// design's children): as the other copy constructor, no literals, registered with the source table.
    /// </summary>
    internal NamedItem3(CalcerNode owner, AnnotationToolCommand command, string name, CalcerBase source, Dialogs.ICalcerHost[] hosts) : base(owner, command, name, source, hosts ?? System.Array.Empty<Dialogs.ICalcerHost>())
    {
        GetCommand().GetSourceTable().DoAddValue(this);
    }
}
