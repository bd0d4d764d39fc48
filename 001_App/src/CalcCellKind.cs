public enum CalcCellKind
{
    Default,
    Numeric,
    MAbove,
    MBelow,
    Primary,
    ColorStatic
}
