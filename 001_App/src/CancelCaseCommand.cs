using System;

/// <summary>
/// An opening of the building's defaults (AnnotationToolCommand.DefaultContent.cs: two made in the openings list with a tile style and
/// a width): a panel record whose folder style (MODEL_DEFINED_LOAD_FOLDER) gives its tag and colour in the profile
/// (EntityRecord) and whose width is the record's width.
/// </summary>
[Serializable]
internal sealed class CancelCaseCommand : PanelItem
{
    internal static readonly CalcerKey MODEL_DEFINED_LOAD_FOLDER = CalcerKey.Framework(typeof(CancelCaseCommand), "Folder", typeof(TileStyle));

    internal CancelCaseCommand(CalcerNode owner, AnnotationToolCommand command, string name, TileStyle folder, double width) : base(owner, command, name)
    {
        SetCalcerLiteral(MODEL_DEFINED_LOAD_FOLDER, false, folder);
        SetCalcerLiteral(WidthCalcer, false, width);
    }
}
