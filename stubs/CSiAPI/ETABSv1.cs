// Stand-in for the ETABS-only API namespace (ETABSv1) through which some files of 001_App drive ETABS, a host
// program that can't run here. It has the same shapes as CSiAPIv1, so its types are the CSiAPIv1 stand-ins
// (derived from them, so an ETABSv1 model is also a CSiAPIv1 one); only the unit enums are its own, with the
// unit call that takes them.
namespace ETABSv1
{
    public enum eForce { lb, kip, N, kN, kgf, tonf }

    public enum eLength { inch, ft, micron, mm, cm, m }

    public enum eTemperature { C }

    public interface cHelper : CSiAPIv1.cHelper { }

    public class cOAPI : CSiAPIv1.cOAPI { }

    public class cSapModel : CSiAPIv1.cSapModel
    {
        public int GetDatabaseUnits_2(ref eForce force, ref eLength length, ref eTemperature temperature)
        {
            force = (eForce)System.Enum.Parse(typeof(eForce), Store.Force.ToString());
            length = (eLength)System.Enum.Parse(typeof(eLength), Store.Length.ToString());
            temperature = (eTemperature)System.Enum.Parse(typeof(eTemperature), Store.Temperature.ToString());
            return 0;
        }
    }

    public class cFrameObj : CSiAPIv1.cFrameObj
    {
        private cFrameObj() : base(null) { }
    }

    public class cPropFrame : CSiAPIv1.cPropFrame
    {
        private cPropFrame() : base(null) { }
    }
}
