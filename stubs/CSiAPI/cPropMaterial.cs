// Stand-in for the CSI API's materials and rebar sizes (CSiAPIv1.cPropMaterial, cPropRebar) of
// ETABS/SAFE/SAP2000, host programs that can't run here: it reads the materials kept in the model's store;
// the property calls read the material's Data under the call's name without "Get" ("MPIsotropic",
// "OConcrete_1", ...), in the call's order. The temperature argument is not used.
using System.Linq;
using static CSiAPIv1.StandInModel;

namespace CSiAPIv1
{
    public class cPropMaterial : cModelPart
    {
        internal cPropMaterial(StandInModel store) : base(store) { }

        public int GetNameList(ref int numberNames, ref string[] names, eMatType matType)
        {
            names = Store.Materials.Where(m => m.Value.Type == matType).Select(m => m.Key).ToArray();
            numberNames = names.Length;
            return 0;
        }

        private object[] Values(string name, string key) => DataOf(Store.Materials, name, key);

        public int GetMPIsotropic(string name, ref double e, ref double u, ref double a, ref double g, double temp = 0)
        {
            var v = Values(name, "MPIsotropic");
            if (v == null) return 1;
            e = At<double>(v, 0);
            u = At<double>(v, 1);
            a = At<double>(v, 2);
            g = At<double>(v, 3);
            return 0;
        }

        public int GetMPUniaxial(string name, ref double e, ref double a, double temp = 0)
        {
            var v = Values(name, "MPUniaxial");
            if (v == null) return 1;
            e = At<double>(v, 0);
            a = At<double>(v, 1);
            return 0;
        }

        public int GetWeightAndMass(string name, ref double weight, ref double mass, double temp = 0)
        {
            var v = Values(name, "WeightAndMass");
            if (v == null) return 1;
            weight = At<double>(v, 0);
            mass = At<double>(v, 1);
            return 0;
        }

        public int GetOSteel_1(string name, ref double fy, ref double fu, ref double expectedFy, ref double expectedFu, ref int ssType, ref int ssHysType,
            ref double strainAtHardening, ref double strainAtMaxStress, ref double strainAtRupture, ref double finalSlope, double temp = 0)
        {
            var v = Values(name, "OSteel_1");
            if (v == null) return 1;
            fy = At<double>(v, 0);
            fu = At<double>(v, 1);
            expectedFy = At<double>(v, 2);
            expectedFu = At<double>(v, 3);
            ssType = At<int>(v, 4);
            ssHysType = At<int>(v, 5);
            strainAtHardening = At<double>(v, 6);
            strainAtMaxStress = At<double>(v, 7);
            strainAtRupture = At<double>(v, 8);
            finalSlope = At<double>(v, 9);
            return 0;
        }

        public int GetORebar_1(string name, ref double fy, ref double fu, ref double expectedFy, ref double expectedFu, ref int ssType, ref int ssHysType,
            ref double strainAtHardening, ref double strainUltimate, ref double finalSlope, ref bool useDefaults, double temp = 0)
        {
            var v = Values(name, "ORebar_1");
            if (v == null) return 1;
            fy = At<double>(v, 0);
            fu = At<double>(v, 1);
            expectedFy = At<double>(v, 2);
            expectedFu = At<double>(v, 3);
            ssType = At<int>(v, 4);
            ssHysType = At<int>(v, 5);
            strainAtHardening = At<double>(v, 6);
            strainUltimate = At<double>(v, 7);
            finalSlope = At<double>(v, 8);
            useDefaults = At<bool>(v, 9);
            return 0;
        }

        public int GetOConcrete_1(string name, ref double fc, ref bool isLightweight, ref double factor, ref int ssType, ref int ssHysType,
            ref double strainAtFc, ref double strainUltimate, ref double finalSlope, ref double angle1, ref double angle2, double temp = 0)
        {
            var v = Values(name, "OConcrete_1");
            if (v == null) return 1;
            fc = At<double>(v, 0);
            isLightweight = At<bool>(v, 1);
            factor = At<double>(v, 2);
            ssType = At<int>(v, 3);
            ssHysType = At<int>(v, 4);
            strainAtFc = At<double>(v, 5);
            strainUltimate = At<double>(v, 6);
            finalSlope = At<double>(v, 7);
            angle1 = At<double>(v, 8);
            angle2 = At<double>(v, 9);
            return 0;
        }

        public int GetONoDesign(string name, ref double value1, ref double value2, double temp = 0)
        {
            var v = Values(name, "ONoDesign");
            if (v == null) return 1;
            value1 = At<double>(v, 0);
            value2 = At<double>(v, 1);
            return 0;
        }
    }

    public class cPropRebar : cModelPart
    {
        internal cPropRebar(StandInModel store) : base(store) { }

        public int GetNameListWithData(ref int numberNames, ref string[] names, ref double[] areas, ref double[] diameters, ref string[] info)
        {
            var rebars = Store.Rebars.ToArray();
            numberNames = rebars.Length;
            names = rebars.Select(r => r.Key).ToArray();
            areas = rebars.Select(r => r.Value.Area).ToArray();
            diameters = rebars.Select(r => r.Value.Diameter).ToArray();
            info = rebars.Select(r => r.Value.Info).ToArray();
            return 0;
        }
    }
}
