using System.Configuration;

namespace PrilaFens
{
	public partial class WinMain
	{
		/// <summary>
		/// The folder of the update download server (Download): the application setting "UpdateServer" in the
		/// program's .config file, this machine when the setting is absent.
		/// </summary>
		private static string UpdateServer => ConfigurationManager.AppSettings["UpdateServer"] ?? "ftp://localhost/TorsavexAutoUpdate/";
	}
}
