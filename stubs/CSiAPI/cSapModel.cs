// Stand-in for the CSI API's model object (CSiAPIv1.cSapModel) of ETABS, SAFE and SAP2000, host programs
// that can't run here. Each part of the API is an object over one StandInModel store (see StandInModel.cs);
// calls return 0 on success and 1 when the named item is not in the model.
namespace CSiAPIv1
{
    public class cSapModel
    {
        /// <summary>What the model holds; a test may fill it directly (results rows, materials, tables...).</summary>
        public readonly StandInModel Store;

        public cSapModel() : this(new StandInModel()) { }

        public cSapModel(StandInModel store)
        {
            Store = store;
            FrameObj = new cFrameObj(store);
            PointObj = new cPointObj(store);
            AreaObj = new cAreaObj(store);
            PointElm = new cPointElm(store);
            PropFrame = new cPropFrame(store);
            PropArea = new cPropArea(store);
            PropMaterial = new cPropMaterial(store);
            PropRebar = new cPropRebar(store);
            LoadPatterns = new cLoadPatterns(store);
            LoadCases = new cLoadCases(store);
            Story = new cStory(store);
            GroupDef = new cGroupDef(store);
            SelectObj = new cSelect(store);
            DatabaseTables = new cDatabaseTables(store);
            Results = new cAnalysisResults(store);
            DesignConcrete = new cDesignConcrete(store);
            Analyze = new cAnalyze(store);
            File = new cFile(store);
            View = new cView(store);
        }

        public cFrameObj FrameObj { get; }
        public cPointObj PointObj { get; }
        public cAreaObj AreaObj { get; }
        public cPointElm PointElm { get; }
        public cPropFrame PropFrame { get; }
        public cPropArea PropArea { get; }
        public cPropMaterial PropMaterial { get; }
        public cPropRebar PropRebar { get; }
        public cLoadPatterns LoadPatterns { get; }
        public cLoadCases LoadCases { get; }
        public cStory Story { get; }
        public cGroupDef GroupDef { get; }
        public cSelect SelectObj { get; }
        public cDatabaseTables DatabaseTables { get; }
        public cAnalysisResults Results { get; }
        public cDesignConcrete DesignConcrete { get; }
        public cAnalyze Analyze { get; }
        public cFile File { get; }
        public cView View { get; }

        public bool GetModelIsLocked() => Store.Locked;

        public int SetModelIsLocked(bool locked)
        {
            Store.Locked = locked;
            return 0;
        }

        public string GetModelFilename(bool includePath = true) => includePath ? Store.FileName : System.IO.Path.GetFileName(Store.FileName);

        public int GetVersion(ref string version, ref double number)
        {
            version = Store.ProgramVersion;
            number = Store.VersionNumber;
            return 0;
        }

        public int SetMergeTol(double tolerance)
        {
            Store.MergeTolerance = tolerance;
            return 0;
        }

        /// <summary>Units are only recorded: the stand-in gives back values in the units they were put in.</summary>
        public int SetPresentUnits(eUnits units)
        {
            Store.Force = eForce.kgf;
            Store.Length = eLength.cm;
            Store.Temperature = eTemperature.C;
            return 0;
        }

        public int SetPresentUnits_2(eForce force, eLength length, eTemperature temperature)
        {
            Store.Force = force;
            Store.Length = length;
            Store.Temperature = temperature;
            return 0;
        }

        public int GetPresentUnits_2(ref eForce force, ref eLength length, ref eTemperature temperature)
        {
            force = Store.Force;
            length = Store.Length;
            temperature = Store.Temperature;
            return 0;
        }

        public int GetDatabaseUnits_2(ref eForce force, ref eLength length, ref eTemperature temperature)
        {
            return GetPresentUnits_2(ref force, ref length, ref temperature);
        }
    }

    /// <summary>Base of the model's parts: each works on the model's store.</summary>
    public abstract class cModelPart
    {
        internal readonly StandInModel Store;

        internal cModelPart(StandInModel store)
        {
            Store = store;
        }
    }
}
