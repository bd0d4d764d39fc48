/// <summary>
/// How a list of rows is shown: as a list, grid, table or tree, one or many selectable, and the
/// other modes the dialogs ask for.
/// </summary>
public enum ViewMode
{
    None,
    Default,
    List,
    Grid,
    Table,
    Tree,
    One,
    Mult,
    GMSG,
    Hidden,
    Large,
    Standard,
    SnapBinCenter,
    SnapDefaultLeft,
}
