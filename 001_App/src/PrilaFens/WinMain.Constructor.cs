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

		/// <summary>The poll of the live links to ETABS, SAFE and SAP2000 (TimerAPI_Elapsed).</summary>
		private readonly System.Timers.Timer timerAPI = new System.Timers.Timer(1000);

		public WinMain()
		{
			winMainThis = this;
			_winXtraMainWindowThis = this;
			this.InitializeComponent();
			// The auto-save as the options store it (RegistrySettingsLoader): its folder, or the options' own fallback
			// folder when none is stored or it can't be made, then its mode and step.
			DirectoryAutoSave = new System.IO.DirectoryInfo(ProgramOptions.EnsureFolderExists((string)Microsoft.Win32.Registry.GetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994796258), string.Empty)));
			ResetAutoSaveTimer();
			// What the last closing wrote (thisMe_Closing), before the quick-access toolbar is filled from it.
			ReadClosingSettings();
			ReadRecentFiles();
			// What the window's code sets out and nothing else starts: the quick-access toolbar with the help and
			// language files, and the live links' poll (the poll's interval is not in the code; one second).
			LoadQuickAccessToolbar();
			timerAPI.Elapsed += TimerAPI_Elapsed;
			timerAPI.Start();
			// The window's model: the default drawing, then the file named on the command line, opened as Open opens a
			// model file (the loader starts from the model the window holds).
			building = StopLayout.CreateDefaultDrawing();
			// Its first stop point, as a loaded model gets one: the first edit's undo and the rollback after an error
			// go back to it.
			building.GetHistory().Commit();
			InitMe();
			if (!string.IsNullOrEmpty(startupFileName))
			{
				OP(startupFileName);
			}
		}
	}
}
