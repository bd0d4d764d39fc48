/// <summary>Members of the design code that its callers name and its file does not hold.</summary>
internal sealed partial class DesignCodeKind
{
    // The code's sheet layouts, whose names must be unique (AnnotationToolCommand.Validate): the command list the layouts
    // are made in (CurveSourceBase.commandList).
    internal System.Collections.Generic.IEnumerable<CommandDescriptor> CodeItems => commandList;

    // The import empties the code's items before the combinations and load cases they point at (ArgumentPairReader.AnalysisImport.cs).
    internal bool ResetItems() => commandList.ClearItems();
}

internal sealed partial class DesignCodeKind
{
    // Whether the code takes the joint-shear check (WinMain.ColumnDesign's joint design asks it with SupportsDesign): the third check flag,
    // the one bool key of the block whose first two (transverse check, strong column) the frame design reads and this one nobody.
    internal static CalcerKey JointShear => CheckFlagCKey;
}
