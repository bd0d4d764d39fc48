// Stand-in for the CSI API's frame sections (CSiAPIv1.cPropFrame) of ETABS/SAFE/SAP2000, host programs that
// can't run here: sections defined through it are kept in the model's store and read back from it. Rebar
// layouts are kept in the section's Data ("RebarColumn", "RebarBeam", "AutoSelectSteel"), in the Get call's order.
using System.Linq;
using static CSiAPIv1.StandInModel;

namespace CSiAPIv1
{
    public class cPropFrame : cModelPart
    {
        internal cPropFrame(StandInModel store) : base(store) { }

        private StoredFrameProp Define(string name, eFramePropType type, string material)
        {
            if (!Store.FrameProps.TryGetValue(name, out var prop)) Store.FrameProps[name] = prop = new StoredFrameProp();
            prop.Type = type;
            prop.Material = material;
            return prop;
        }

        public int SetRectangle(string name, string matProp, double t3, double t2, int color = -1, string notes = "", string guid = "")
        {
            if (string.IsNullOrEmpty(name) || t3 <= 0 || t2 <= 0) return 1;
            var prop = Define(name, eFramePropType.Rectangular, matProp);
            prop.T3 = t3;
            prop.T2 = t2;
            prop.Tf = prop.Tw = prop.T2b = prop.Tfb = 0;
            prop.Color = color;
            prop.Notes = notes;
            prop.Guid = guid;
            return 0;
        }

        public int SetCircle(string name, string matProp, double t3, int color = -1, string notes = "", string guid = "")
        {
            if (string.IsNullOrEmpty(name) || t3 <= 0) return 1;
            var prop = Define(name, eFramePropType.Circle, matProp);
            prop.T3 = t3;
            prop.T2 = prop.Tf = prop.Tw = prop.T2b = prop.Tfb = 0;
            prop.Color = color;
            prop.Notes = notes;
            prop.Guid = guid;
            return 0;
        }

        /// <summary>Defines a section taken from a section file; its shape is not read, so its type is General.</summary>
        public int ImportProp(string name, string matProp, string fileName, string nameInFile, int color, string notes, string guid)
        {
            if (string.IsNullOrEmpty(name)) return 1;
            var prop = Define(name, eFramePropType.General, matProp);
            prop.FileName = fileName;
            prop.NameInFile = nameInFile;
            prop.Color = color;
            prop.Notes = notes;
            prop.Guid = guid;
            return 0;
        }

        public int GetAllFrameProperties(ref int numberNames, ref string[] names, ref eFramePropType[] propTypes, ref double[] t3, ref double[] t2, ref double[] tf, ref double[] tw, ref double[] t2b, ref double[] tfb)
        {
            var props = Store.FrameProps.ToArray();
            numberNames = props.Length;
            names = props.Select(p => p.Key).ToArray();
            propTypes = props.Select(p => p.Value.Type).ToArray();
            t3 = props.Select(p => p.Value.T3).ToArray();
            t2 = props.Select(p => p.Value.T2).ToArray();
            tf = props.Select(p => p.Value.Tf).ToArray();
            tw = props.Select(p => p.Value.Tw).ToArray();
            t2b = props.Select(p => p.Value.T2b).ToArray();
            tfb = props.Select(p => p.Value.Tfb).ToArray();
            return 0;
        }

        public int GetMaterial(string name, ref string matProp)
        {
            if (!Store.FrameProps.TryGetValue(name, out var prop)) return 1;
            matProp = prop.Material;
            return 0;
        }

        public int GetTypeRebar(string name, ref int rebarType)
        {
            if (!Store.FrameProps.TryGetValue(name, out var prop)) return 1;
            rebarType = prop.RebarType;
            return 0;
        }

        public int GetNameInPropFile(string name, ref string nameInFile, ref string fileName, ref string matProp, ref eFramePropType propType)
        {
            if (!Store.FrameProps.TryGetValue(name, out var prop) || prop.FileName.Length == 0) return 1;
            nameInFile = prop.NameInFile;
            fileName = prop.FileName;
            matProp = prop.Material;
            propType = prop.Type;
            return 0;
        }

        public int SetRebarColumn(string name, string matPropLong, string matPropConfine, int pattern, int confineType, double cover, int numberCBars, int numberR3Bars, int numberR2Bars,
            string rebarSize, string tieSize, double tieSpacing, int number2DirTieBars, int number3DirTieBars, bool toBeDesigned)
        {
            if (!Store.FrameProps.TryGetValue(name, out var prop)) return 1;
            prop.RebarType = 1;
            prop.Data["RebarColumn"] = new object[] { matPropLong, matPropConfine, pattern, confineType, cover, numberCBars, numberR3Bars, numberR2Bars, rebarSize, tieSize, tieSpacing, number2DirTieBars, number3DirTieBars, toBeDesigned };
            return 0;
        }

        public int GetRebarColumn_1(string name, ref string matPropLong, ref string matPropConfine, ref int pattern, ref int confineType, ref double cover, ref int numberCBars, ref int numberR3Bars, ref int numberR2Bars,
            ref string rebarSize, ref string tieSize, ref double tieSpacing, ref int number2DirTieBars, ref int number3DirTieBars, ref bool toBeDesigned, ref string cornerBarSize, ref double barArea, ref double cornerBarArea)
        {
            var v = DataOf(Store.FrameProps, name, "RebarColumn");
            if (v == null) return 1;
            matPropLong = At<string>(v, 0);
            matPropConfine = At<string>(v, 1);
            pattern = At<int>(v, 2);
            confineType = At<int>(v, 3);
            cover = At<double>(v, 4);
            numberCBars = At<int>(v, 5);
            numberR3Bars = At<int>(v, 6);
            numberR2Bars = At<int>(v, 7);
            rebarSize = At<string>(v, 8);
            tieSize = At<string>(v, 9);
            tieSpacing = At<double>(v, 10);
            number2DirTieBars = At<int>(v, 11);
            number3DirTieBars = At<int>(v, 12);
            toBeDesigned = At<bool>(v, 13);
            cornerBarSize = At<string>(v, 14);
            barArea = At<double>(v, 15);
            cornerBarArea = At<double>(v, 16);
            return 0;
        }

        public int SetRebarBeam(string name, string matPropLong, string matPropConfine, double coverTop, double coverBottom, double topLeftArea, double topRightArea, double bottomLeftArea, double bottomRightArea)
        {
            if (!Store.FrameProps.TryGetValue(name, out var prop)) return 1;
            prop.RebarType = 2;
            prop.Data["RebarBeam"] = new object[] { matPropLong, matPropConfine, coverTop, coverBottom, topLeftArea, topRightArea, bottomLeftArea, bottomRightArea };
            return 0;
        }

        public int GetRebarBeam(string name, ref string matPropLong, ref string matPropConfine, ref double coverTop, ref double coverBottom, ref double topLeftArea, ref double topRightArea, ref double bottomLeftArea, ref double bottomRightArea)
        {
            var v = DataOf(Store.FrameProps, name, "RebarBeam");
            if (v == null) return 1;
            matPropLong = At<string>(v, 0);
            matPropConfine = At<string>(v, 1);
            coverTop = At<double>(v, 2);
            coverBottom = At<double>(v, 3);
            topLeftArea = At<double>(v, 4);
            topRightArea = At<double>(v, 5);
            bottomLeftArea = At<double>(v, 6);
            bottomRightArea = At<double>(v, 7);
            return 0;
        }

        public int GetAutoSelectSteel(string name, ref int numberItems, ref string[] sectionNames, ref string autoStartSection, ref string text2, ref string text3)
        {
            var v = DataOf(Store.FrameProps, name, "AutoSelectSteel");
            if (v == null) return 1;
            sectionNames = At<string[]>(v, 0) ?? new string[0];
            numberItems = sectionNames.Length;
            autoStartSection = At<string>(v, 1);
            text2 = At<string>(v, 2);
            text3 = At<string>(v, 3);
            return 0;
        }
    }
}
