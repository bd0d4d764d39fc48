/// <summary>Members of the shear wall design code that its callers name and its file does not hold.</summary>
internal sealed partial class DesignParameterCalcer
{
    // The code's two groups of child items, whose names must be unique (AnnotationToolCommand.Validate): the groups the
    // constructor makes under PrimarySections and SecondarySections.
    internal System.Collections.Generic.IEnumerable<CommandDescriptor> FirstCodeItems => PrimarySections;
    internal System.Collections.Generic.IEnumerable<CommandDescriptor> SecondCodeItems => SecondarySections;

    // The import empties both groups before the combinations and load cases they point at (ArgumentPairReader.AnalysisImport.cs).
    internal bool ResetItems() => PrimarySections.ClearItems() & SecondarySections.ClearItems();
}
