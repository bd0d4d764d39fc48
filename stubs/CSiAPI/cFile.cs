// Stand-in for the CSI API's file, analysis and view calls (CSiAPIv1.cFile, cAnalyze, cView) of
// ETABS/SAFE/SAP2000, host programs that can't run here. No file is read or written and nothing is analysed:
// opening and saving only record the model's file name, running the analysis only locks the model, and
// refreshing the view does nothing.
namespace CSiAPIv1
{
    public class cFile : cModelPart
    {
        internal cFile(StandInModel store) : base(store) { }

        public int OpenFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return 1;
            Store.FileName = fileName;
            return 0;
        }

        public int Save(string fileName = "")
        {
            if (!string.IsNullOrEmpty(fileName)) Store.FileName = fileName;
            Store.Saves++;
            return 0;
        }
    }

    public class cAnalyze : cModelPart
    {
        internal cAnalyze(StandInModel store) : base(store) { }

        public int RunAnalysis()
        {
            Store.Locked = true;
            return 0;
        }
    }

    public class cView : cModelPart
    {
        internal cView(StandInModel store) : base(store) { }

        public int RefreshView(int window = 0, bool zoom = true) => 0;
    }
}
