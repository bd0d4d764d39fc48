// Stand-in for the CSI API's load patterns, load cases and stories (CSiAPIv1.cLoadPatterns, cLoadCases,
// cStory) of ETABS/SAFE/SAP2000, host programs that can't run here: they read and change what the model's
// store holds. A case's loads are kept in its Data as columns, in the GetLoads call's order ("StaticLinear",
// "StaticNonlinear", "ResponseSpectrum"; "Eccentricity" holds one value).
using System.Linq;
using static CSiAPIv1.StandInModel;

namespace CSiAPIv1
{
    public class cLoadPatterns : cModelPart
    {
        internal cLoadPatterns(StandInModel store) : base(store) { }

        public int GetNameList(ref int numberNames, ref string[] names)
        {
            names = Store.LoadPatterns.Keys.ToArray();
            numberNames = names.Length;
            return 0;
        }

        public int GetLoadType(string name, ref eLoadPatternType patternType)
        {
            if (!Store.LoadPatterns.TryGetValue(name, out var p)) return 1;
            patternType = p.Type;
            return 0;
        }

        public int GetSelfWTMultiplier(string name, ref double multiplier)
        {
            if (!Store.LoadPatterns.TryGetValue(name, out var p)) return 1;
            multiplier = p.SelfWeightMultiplier;
            return 0;
        }
    }

    public class cLoadCases : cModelPart
    {
        internal cLoadCases(StandInModel store) : base(store)
        {
            StaticLinear = new cCaseStatic(store, "StaticLinear");
            StaticNonlinear = new cCaseStatic(store, "StaticNonlinear");
            ResponseSpectrum = new cCaseResponseSpectrum(store);
        }

        public cCaseStatic StaticLinear { get; }
        public cCaseStatic StaticNonlinear { get; }
        public cCaseResponseSpectrum ResponseSpectrum { get; }

        public int GetNameList(ref int numberNames, ref string[] names)
        {
            names = Store.LoadCases.Keys.ToArray();
            numberNames = names.Length;
            return 0;
        }

        public int GetTypeOAPI_1(string name, ref eLoadCaseType caseType, ref int subType, ref eLoadPatternType designType, ref int designTypeOption, ref int autoCreated)
        {
            if (!Store.LoadCases.TryGetValue(name, out var c)) return 1;
            caseType = c.Type;
            subType = c.SubType;
            designType = c.DesignType;
            designTypeOption = c.DesignOption;
            autoCreated = c.AutoCreated;
            return 0;
        }
    }

    /// <summary>Static cases (linear or nonlinear): Data[kind] = { string[] load types, string[] load names, double[] scale factors }.</summary>
    public class cCaseStatic : cModelPart
    {
        private readonly string kind;

        internal cCaseStatic(StandInModel store, string kind) : base(store)
        {
            this.kind = kind;
        }

        public int GetLoads(string name, ref int numberLoads, ref string[] loadTypes, ref string[] loadNames, ref double[] scaleFactors)
        {
            var v = DataOf(Store.LoadCases, name, kind);
            if (v == null) return 1;
            loadTypes = At<string[]>(v, 0) ?? new string[0];
            loadNames = At<string[]>(v, 1) ?? new string[0];
            scaleFactors = At<double[]>(v, 2) ?? new double[0];
            numberLoads = loadNames.Length;
            return 0;
        }
    }

    /// <summary>Data["ResponseSpectrum"] = { string[] load names, string[] functions, double[] scale factors,
    /// string[] coordinate systems, double[] angles }; Data["Eccentricity"] = { double }.</summary>
    public class cCaseResponseSpectrum : cModelPart
    {
        internal cCaseResponseSpectrum(StandInModel store) : base(store) { }

        public int GetLoads(string name, ref int numberLoads, ref string[] loadNames, ref string[] functions, ref double[] scaleFactors, ref string[] coordinateSystems, ref double[] angles)
        {
            var v = DataOf(Store.LoadCases, name, "ResponseSpectrum");
            if (v == null) return 1;
            loadNames = At<string[]>(v, 0) ?? new string[0];
            functions = At<string[]>(v, 1) ?? new string[0];
            scaleFactors = At<double[]>(v, 2) ?? new double[0];
            coordinateSystems = At<string[]>(v, 3) ?? new string[0];
            angles = At<double[]>(v, 4) ?? new double[0];
            numberLoads = loadNames.Length;
            return 0;
        }

        public int GetEccentricity(string name, ref double eccentricity)
        {
            var v = DataOf(Store.LoadCases, name, "Eccentricity");
            if (v == null) return 1;
            eccentricity = At<double>(v, 0);
            return 0;
        }
    }

    /// <summary>Stories: the list read back starts with the base level, as the callers read it.</summary>
    public class cStory : cModelPart
    {
        internal cStory(StandInModel store) : base(store) { }

        public int SetStories_2(double baseElevation, int numberStories, ref string[] names, ref double[] heights, ref bool[] isMasterStory, ref string[] similarToStory,
            ref bool[] spliceAbove, ref double[] spliceHeight, ref int[] color)
        {
            if (numberStories < 1 || names.Length < numberStories || heights.Length < numberStories) return 1;
            Store.BaseElevation = baseElevation;
            Store.Stories.Clear();
            double elevation = baseElevation;
            for (int i = 0; i < numberStories; i++)
            {
                elevation += heights[i];
                Store.Stories.Add(new StoredStory
                {
                    Name = names[i], Height = heights[i], Elevation = elevation, IsMaster = isMasterStory[i], SimilarTo = similarToStory[i],
                    SpliceAbove = spliceAbove[i], SpliceHeight = spliceHeight[i], Color = color[i]
                });
            }
            return 0;
        }

        public int GetStories(ref int numberStories, ref string[] names, ref double[] elevations, ref double[] heights, ref bool[] isMasterStory, ref string[] similarToStory,
            ref bool[] spliceAbove, ref double[] spliceHeight)
        {
            var all = new[] { new StoredStory { Name = Store.BaseName, Elevation = Store.BaseElevation } }.Concat(Store.Stories).ToArray();
            numberStories = all.Length;
            names = all.Select(s => s.Name).ToArray();
            elevations = all.Select(s => s.Elevation).ToArray();
            heights = all.Select(s => s.Height).ToArray();
            isMasterStory = all.Select(s => s.IsMaster).ToArray();
            similarToStory = all.Select(s => s.SimilarTo).ToArray();
            spliceAbove = all.Select(s => s.SpliceAbove).ToArray();
            spliceHeight = all.Select(s => s.SpliceHeight).ToArray();
            return 0;
        }
    }
}
