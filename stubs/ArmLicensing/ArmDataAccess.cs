// Stand-in for the ARM licence-protection module (namespace ARM), an outside licence server that can't be had
// (PrilaFens.WinMain.ARM1 holds one). The activation windows ask it for the machine data of the request code and,
// in its mode, hand it the accepted name and activation code instead of writing the activation file. Per the
// project's licence rule this stand-in always refuses: it has no licence data (GetARMData answers null, so the
// windows get no machine id and check nothing) and it keeps nothing it is handed (nothing is ever activated
// through it). It makes no key.
namespace ARM
{
    public class ArmDataAccess
    {
        /// <summary>No licence data: always null.</summary>
        public object GetARMData(IWhichData which, uint seed)
        {
            return null;
        }

        /// <summary>Refuses the activation it is handed: nothing is stored.</summary>
        public void SetARMExtraData(byte[] data, int length)
        {
        }
    }
}
