using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Members of the analysis data that its callers use and no other file holds.
/// </summary>
internal sealed partial class EtabsData2
{
    /// <summary>
    /// A length read from the analysis program's tables, in the program's length unit: Factor
    /// turns it into the unit used here (1 for centimetres, 2.54 for inches).
    /// </summary>
    internal double ConvertLength(double value)
    {
        return value * Factor;
    }

    /// <summary>
    /// The first value of the rebar material that the pier design's settings table names (what
    /// MainView.Read reads first from GetORebar_1 into DampingRatio: the bar's yield strength);
    /// XReadPierDesign writes it and the wall design reads it as the shear bars' fy.
    /// </summary>
    internal double SelectedDampingRatio;

    /// <summary>
    /// The names of the model's diaphragms, pier labels and spandrel labels: geometry labels that
    /// a refresh carries over to the earlier data together with the stories and the points.
    /// </summary>
    internal List<string> Diaphragms = new List<string>();

    internal List<string> PierLabels = new List<string>();

    internal List<string> SpandrelLabels = new List<string>();
    /// <summary>
    /// The ETABS frame each analysis frame of the solver stands for (GetAs reads the design rows
    /// of a frame under its unique name, the "F" of a frame name turned into "C" or "S").
    /// </summary>
    [System.NonSerialized]
    internal Dictionary<FrameElement, FrameLink> anbg = new Dictionary<FrameElement, FrameLink>();

    /// <summary>An analysis frame's ETABS object (Area: the object, by its unique name).</summary>
    internal sealed class FrameLink
    {
        internal FrameLink(string uniqueName)
        {
            Area = new ObjectName(uniqueName);
        }

        internal ObjectName Area { get; }
    }

    /// <summary>An ETABS object's unique name.</summary>
    internal sealed class ObjectName
    {
        internal ObjectName(string uniqueName)
        {
            UniqueName = uniqueName;
        }

        internal string UniqueName { get; }
    }
    /// <summary>The unit options as StartOptions found them (null until it runs).</summary>
    [System.NonSerialized]
    private (double Factor, double Ratio, int Digits)? startOptions;

    /// <summary>
    /// Remembers the data's unit options (Factor, Ratio, Digits) before an autosave, so that a
    /// failed save can put them back (RestartOptions).
    /// </summary>
    internal void StartOptions()
    {
        startOptions = (Factor, Ratio, Digits);
    }

    /// <summary>Puts back the unit options StartOptions remembered; nothing happens when none were.</summary>
    internal void RestartOptions()
    {
        if (startOptions.HasValue)
        {
            (Factor, Ratio, Digits) = startOptions.Value;
        }
    }

    /// <summary>
    /// Writes a whole copy of the data to path (the autosave's numbered backup), with the
    /// serializer the model files use; the scene objects are not written, as for any save.
    /// </summary>
    internal void DeepCloneInstance(string path)
    {
        Serializer.SerializeToFile(path, this, 1, 1, 1, 1);
    }

    /// <summary>
    /// The pier result rows read from the analysis program (story, pier, output case, case type,
    /// location, in the table's column order): the texts of the pier force rows that
    /// XReadPierDesign stores in Bands; null until read. The pier dialog lists the locations of a
    /// pier's rows.
    /// </summary>
    internal List<(string, string, string, string, string)> PierResults =>
        Bands?.Select(row => (row.Item1, row.Item2, row.Item3, row.Item4, row.Item5)).ToList();

    /// <summary>
    /// The frames that have design rows (the beam design tables Pieces and Ridges, by frame name);
    /// empty until a design is read. RebarSizingCommand sizes no beam without them.
    /// </summary>
    internal IEnumerable<string> DesignedFrames =>
        (Pieces?.Select(row => row.Item1) ?? Enumerable.Empty<string>())
        .Concat(Ridges?.Select(row => row.Item1) ?? Enumerable.Empty<string>())
        .Distinct();

    /// <summary>
    /// The load cases XReadLoads2020 reads (Columns, which CalcDrift reads after that same call);
    /// null until loads were read once. StoryDriftTable reports an error without them.
    /// </summary>
    internal Dictionary<string, LoadCase> Lds => Columns;
}
