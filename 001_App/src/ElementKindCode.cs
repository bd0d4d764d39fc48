/// <summary>The drawing tool a toolbar button starts, and the anchor (corner or centre) a placed item is aligned by.</summary>
internal enum ElementKindCode
{
    Frame,
    BottomCenter,
    BottomLeft,
    BottomRight,
    MiddleCenter,
    MiddleLeft,
    MiddleRight,
    TopCenter,
    TopLeft,
    TopRight,
    agli,
    btn_Cir,
    btn_DimLine,
    btn_Line,
    btn_MultipLines,
    btn_Note,
    btn_PolyLine,
    btn_Rec,
    btn_RecSize,
    btn_Text
}
