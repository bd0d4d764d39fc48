namespace PrilaFens
{
	/// <summary>
	/// The main window's start: the window is made from MainWindow.xaml (the application's StartupUri) once the
	/// licence gate has let the program run (PrilaFensApplication.Main).
	/// </summary>
	public partial class WinMain
	{
		/// <summary>The main window, as the other classes reach it.</summary>
		internal static WinMain winMainThis;

		/// <summary>The file named on the command line (PrilaFensApplication sets it at start-up), or empty.</summary>
		internal static string startupFileName;

		public WinMain()
		{
			winMainThis = this;
			_winXtraMainWindowThis = this;
			this.InitializeComponent();
		}
	}
}
