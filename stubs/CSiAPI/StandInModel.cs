// Stand-in for the model held by a running ETABS, SAFE or SAP2000 (CSI API, CSiAPIv1): those host programs
// can't run here. This is the in-memory store behind cSapModel: what 001_App puts into the model through the
// API is kept here and given back by the matching Get calls. Nothing is analysed or designed: results and
// design results are only the rows a caller stored into Results first. A test may fill any collection directly.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CSiAPIv1
{
    /// <summary>Any named item of the model; Data holds the values of the API calls that have no field here,
    /// keyed by the call's name without Get/Set (e.g. "OConcrete_1", "RebarColumn"), in the call's order.</summary>
    public class StoredItem
    {
        public readonly Dictionary<string, object[]> Data = new Dictionary<string, object[]>();
        public bool Selected;
    }

    public class StoredPoint : StoredItem
    {
        public double X, Y, Z;
        public eDiaphragmOption DiaphragmOption;
        public string Diaphragm = string.Empty;
    }

    public class StoredFrame : StoredItem
    {
        public string Point1, Point2, Section = string.Empty, Pier = string.Empty, Spandrel = string.Empty, DesignSection = string.Empty;
        public double Angle;
        public double[] Modifiers;
    }

    public class StoredArea : StoredItem
    {
        public string[] Points = new string[0];
        public string Property = string.Empty, Pier = string.Empty, Spandrel = string.Empty, Diaphragm = string.Empty;
        public double Angle;
        public bool AdvancedAxes, IsOpening;
        public double[] Modifiers;
    }

    public class StoredMaterial : StoredItem
    {
        public eMatType Type;
    }

    /// <summary>A frame section. RebarType: 0 none, 1 column, 2 beam (as the callers read it).</summary>
    public class StoredFrameProp : StoredItem
    {
        public eFramePropType Type;
        public string Material = string.Empty, Notes = string.Empty, Guid = string.Empty, FileName = string.Empty, NameInFile = string.Empty;
        public double T3, T2, Tf, Tw, T2b, Tfb;
        public int Color = -1, RebarType;
    }

    /// <summary>An area section; Type is its eSlabType, eDeckType or eWallPropType.</summary>
    public class StoredAreaProp : StoredItem
    {
        public Enum Type;
        public eShellType ShellType;
        public string Material = string.Empty, Notes = string.Empty, Guid = string.Empty;
        public double Thickness;
        public int Color = -1;
    }

    public class StoredRebar : StoredItem
    {
        public double Area, Diameter;
        public string Info = string.Empty;
    }

    public class StoredLoadPattern : StoredItem
    {
        public eLoadPatternType Type;
        public double SelfWeightMultiplier;
    }

    public class StoredLoadCase : StoredItem
    {
        public eLoadCaseType Type;
        public int SubType, DesignOption, AutoCreated;
        public eLoadPatternType DesignType;
    }

    public class StoredStory
    {
        public string Name = string.Empty, SimilarTo = string.Empty;
        public double Elevation, Height, SpliceHeight;
        public bool IsMaster, SpliceAbove;
        public int Color;
    }

    /// <summary>A database table: field keys and rows of text, one cell per field.</summary>
    public class StoredTable
    {
        public string[] Fields = new string[0];
        public readonly List<string[]> Rows = new List<string[]>();
        public int Version = 1;
    }

    public sealed class StandInModel
    {
        public readonly Dictionary<string, StoredPoint> Points = new Dictionary<string, StoredPoint>();
        public readonly Dictionary<string, StoredFrame> Frames = new Dictionary<string, StoredFrame>();
        public readonly Dictionary<string, StoredArea> Areas = new Dictionary<string, StoredArea>();
        public readonly Dictionary<string, StoredMaterial> Materials = new Dictionary<string, StoredMaterial>();
        public readonly Dictionary<string, StoredFrameProp> FrameProps = new Dictionary<string, StoredFrameProp>();
        public readonly Dictionary<string, StoredAreaProp> AreaProps = new Dictionary<string, StoredAreaProp>();
        public readonly Dictionary<string, StoredRebar> Rebars = new Dictionary<string, StoredRebar>();
        public readonly Dictionary<string, StoredLoadPattern> LoadPatterns = new Dictionary<string, StoredLoadPattern>();
        public readonly Dictionary<string, StoredLoadCase> LoadCases = new Dictionary<string, StoredLoadCase>();
        public readonly List<StoredStory> Stories = new List<StoredStory>();
        public double BaseElevation;
        public string BaseName = "Base";
        public readonly Dictionary<string, HashSet<string>> Groups = new Dictionary<string, HashSet<string>>();
        public readonly Dictionary<string, StoredTable> Tables = new Dictionary<string, StoredTable>();
        internal readonly Dictionary<string, StoredTable> EditedTables = new Dictionary<string, StoredTable>();
        /// <summary>Analysis and design results: rows keyed by the API call that returns them ("FrameForce",
        /// "JointDispl", ...); each row holds that call's values in order, after the count.</summary>
        public readonly Dictionary<string, List<object[]>> Results = new Dictionary<string, List<object[]>>();
        public readonly HashSet<string> CasesForOutput = new HashSet<string>();
        public string[] PatternsForDisplay = new string[0], CasesForDisplay = new string[0], CombosForDisplay = new string[0];
        public readonly Dictionary<string, double> DesignPreferences = new Dictionary<string, double>();
        public string DesignCode = string.Empty, ProgramVersion = string.Empty, FileName = string.Empty;
        public double VersionNumber, MergeTolerance;
        public bool Locked, DesignDone;
        public eForce Force = eForce.kgf;
        public eLength Length = eLength.cm;
        public eTemperature Temperature = eTemperature.C;
        public int Saves;

        public void AddResult(string call, params object[] row)
        {
            if (!Results.TryGetValue(call, out var rows)) Results[call] = rows = new List<object[]>();
            rows.Add(row);
        }

        internal List<object[]> ResultRows(string call) => Results.TryGetValue(call, out var rows) ? rows : new List<object[]>();

        /// <summary>Column i of the rows as an array of T.</summary>
        internal static T[] Column<T>(List<object[]> rows, int i) => rows.Select(r => r[i] is T t ? t : (T)Convert.ChangeType(r[i], typeof(T))).ToArray();

        /// <summary>Value i as T; default when the stored row is shorter or holds null there.</summary>
        internal static T At<T>(object[] values, int i) => i >= values.Length || values[i] == null ? default(T) : values[i] is T t ? t : (T)Convert.ChangeType(values[i], typeof(T));

        /// <summary>The values an item holds for a call, or null when the item or the values are missing.</summary>
        internal static object[] DataOf<T>(Dictionary<string, T> items, string name, string key) where T : StoredItem
            => name != null && items.TryGetValue(name, out var item) && item.Data.TryGetValue(key, out var v) ? v : null;

        internal static string NextName<T>(Dictionary<string, T> items)
        {
            int n = items.Count + 1;
            while (items.ContainsKey(n.ToString())) n++;
            return n.ToString();
        }

        /// <summary>The point at these coordinates, added if none is there yet.</summary>
        internal string PointAt(double x, double y, double z)
        {
            foreach (var p in Points)
                if (Math.Abs(p.Value.X - x) <= MergeTolerance && Math.Abs(p.Value.Y - y) <= MergeTolerance && Math.Abs(p.Value.Z - z) <= MergeTolerance)
                    return p.Key;
            string name = NextName(Points);
            Points[name] = new StoredPoint { X = x, Y = y, Z = z };
            return name;
        }

        /// <summary>The story holding this elevation: the highest story at or below it, else the base.</summary>
        internal string StoryAt(double z)
        {
            var story = Stories.Where(s => s.Elevation <= z + 1e-9).OrderBy(s => s.Elevation).LastOrDefault();
            return story?.Name ?? BaseName;
        }

        /// <summary>Names an eItemType call reaches: the object itself, the group's members or the selected ones.</summary>
        internal IEnumerable<string> Reach<T>(Dictionary<string, T> items, string name, eItemType itemType) where T : StoredItem
        {
            switch (itemType)
            {
                case eItemType.Group:
                    return Groups.TryGetValue(name, out var members) ? members.Where(items.ContainsKey).ToArray() : new string[0];
                case eItemType.SelectedObjects:
                    return items.Where(i => i.Value.Selected).Select(i => i.Key).ToArray();
                default:
                    return items.ContainsKey(name) ? new[] { name } : new string[0];
            }
        }
    }
}
