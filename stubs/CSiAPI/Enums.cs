// Stand-in for the enumerations of the CSI API (CSiAPIv1), through which 001_App drives ETABS, SAFE and
// SAP2000. Those host programs (and their API assembly) can't run or be had here; each enum holds exactly
// the members 001_App names, in the order its callers list them.
namespace CSiAPIv1
{
    public enum eUnits { kgf_cm_C }

    public enum eForce { lb, kip, N, kN, kgf, tonf }

    public enum eLength { inch, ft, micron, mm, cm, m }

    public enum eTemperature { C }

    public enum eItemType { Objects, Group, SelectedObjects }

    public enum eItemTypeElm { GroupElm }

    public enum eMatType { Steel, Concrete, NoDesign, Aluminum, Rebar }

    public enum eFramePropType { Rectangular, Circle, General, ConcreteBox, Trapezoidal, SD, Auto }

    public enum eLoadPatternType { Dead, SuperDead, Live, ReduceLive, Quake, Wind, Snow, Other, Move, Temperature, Rooflive, Notional, Creep, DeadManufacture, DeadWater, DeadWearing, Impact, Hyperstatic, QuakeDrift }

    public enum eLoadCaseType { LinearStatic, NonlinearStatic, ResponseSpectrum, LinearDynamic }

    public enum eCaseType { LinearStatic }

    public enum eType { cSimultaneous }

    public enum eDiaphragmOption { Disconnect }

    public enum eAreaDesignOrientation { }

    public enum eSlabType { Drop, Stiff, Ribbed, Waffle, Footing }

    public enum eShellType { ShellThin, ShellThick, Plate_Thin }

    public enum eDeckType { Filled }

    public enum eWallPropType { Specified }
}
