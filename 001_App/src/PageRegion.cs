/// <summary>
/// Where the report writer puts the page header text: none, left, center or right of the header,
/// or left, center or right of the footer. The other names (Footer, FirstPage, AllPages,
/// Iso19005_2005) place no header text of their own: the writer leaves the text justified.
/// </summary>
internal enum PageRegion
{
    none,
    left,
    center,
    right,
    footerleft,
    footercenter,
    footerright,
    Footer,
    FirstPage,
    AllPages,
    Iso19005_2005
}
