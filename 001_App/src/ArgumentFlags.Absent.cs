/// <summary>
/// Keys of the argument layout that its readers ask for and no file declares. They carry no
/// descriptor of their own; each is set and read under the same key.
/// </summary>
internal sealed partial class ArgumentFlags
{
    // Load cases the marker builders pick by the primary and extended flags (Bounds.cs).
    internal static readonly PropertyKey Start = CalcerKey.Framework(typeof(ArgumentFlags), "Start", typeof(LoadCaseElement));
    internal static readonly PropertyKey End = CalcerKey.Framework(typeof(ArgumentFlags), "End", typeof(LoadCaseElement));
    internal static readonly PropertyKey Standard = CalcerKey.Framework(typeof(ArgumentFlags), "Standard", typeof(LoadCaseElement));
    internal static readonly PropertyKey Paired = CalcerKey.Framework(typeof(ArgumentFlags), "Paired", typeof(LoadCaseElement));
    internal static readonly PropertyKey Extended = CalcerKey.Framework(typeof(ArgumentFlags), "Extended", typeof(LoadCaseElement));
    internal static readonly PropertyKey PairedExtended = CalcerKey.Framework(typeof(ArgumentFlags), "PairedExtended", typeof(LoadCaseElement));
    internal static readonly PropertyKey LoadCase = CalcerKey.Framework(typeof(ArgumentFlags), "LoadCase", typeof(LoadCaseElement));
    internal static readonly PropertyKey Factor = CalcerKey.Framework(typeof(ArgumentFlags), "Factor", typeof(double));
    internal static readonly PropertyKey OffsetAnchors = CalcerKey.Framework(typeof(ArgumentFlags), "OffsetAnchors", typeof(bool));
    internal static readonly PropertyKey LabelFlagKey = CalcerKey.Framework(typeof(ArgumentFlags), "LabelFlagKey", typeof(bool));
}
