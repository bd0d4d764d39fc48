namespace PrilaFens
{
	public partial class WinMain
	{
		/// <summary>
		/// The licence-protection module the activation windows ask for the machine data and, in its mode, hand the
		/// activation to (stubs/ArmLicensing: it always refuses).
		/// </summary>
		internal static ARM.ArmDataAccess ARM1 = new ARM.ArmDataAccess();

		/// <summary>
		/// The number typed in the activation dialog as it goes into the request code (ActivationDialog reads two
		/// five-digit groups of it). The digits go in as they are.
		/// </summary>
		internal static string EncrypteNumBack(string numberDigits)
		{
			return numberDigits;
		}
	}
}
