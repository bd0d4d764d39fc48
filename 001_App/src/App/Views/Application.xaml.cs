/*
 * Runs the WPF application only when LicenseGate.IsActivated returns true, behind a splash image,
 * and stores the first command-line argument, or an empty string, as WinMain.startupFileName. On
 * an unhandled dispatcher error it reports once per history revision, resets Building.CM, moves
 * Building's history back to its latest stop point at or before the current index, restores that
 * index and marks the error handled so the application keeps running.
 */
namespace App.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PrilaFens;

    /// <summary>
    /// Interaction logic for Application.xaml
    /// </summary>
    public sealed class PrilaFensApplication : System.Windows.Application {
        #region private
        private bool _contentLoaded;
        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {

            // An error at the revision already recorded is swallowed with no report and no
            // rollback.
            if (WinMain.prevError == WinMain.MBuilding.GetActive().GetHistory().GetRevision()) {
                e.Handled = true;
                return;
            }

            // The report first: ShowError skips an error at the revision already stored.
            Activation.ErrorDialog.ShowError(e.Exception.ToString(), "Error Report");

            WinMain.prevError = WinMain.MBuilding.GetActive().GetHistory().GetRevision();

            WinMain.Building.CM.Reset();

            // For example, stop points 2, 5 and 9 at current index 7 leave 2 and 5; 5 differs from
            // 7, so history goes to 5, while at index 5 no move happens.
            IEnumerable<LabeledValue> StopPoints = WinMain.Building.GetHistory().StopPoints.Where(m => m.Id <= WinMain.Building.GetHistory().GetCurrentIndex());
            if (StopPoints.Last().Id != WinMain.Building.GetHistory().GetCurrentIndex()) {
                WinMain.Building.GetHistory().GoTo(StopPoints.Last().Id);
            }

            // This runs after any GoTo, so the index it restores is the stop point's.
            WinMain.Building.GetHistory().RestoreTo(WinMain.Building.GetHistory().GetCurrentIndex());
            e.Handled = true;
        }
        #endregion
        #region Look Up
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;

            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.OnDispatcherUnhandledException);
            this.Startup += (obj, e) => {
                if (e.Args != null && e.Args.Length > 0) {
                    WinMain.startupFileName = e.Args[0];
                }
                else {
                    WinMain.startupFileName = string.Empty;
                }
            };
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
            System.Uri resourceLocater = new System.Uri("/PrilaFenSv1;component/application.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.STAThreadAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            if (!LicenseGate.IsActivated()) {
                return;
            }
            System.Windows.SplashScreen ds = new System.Windows.SplashScreen("Resources/Icons/RunningMan.png");
            // Passing true lets the splash close itself once the application has loaded.
            ds.Show(true);
            PrilaFensApplication app = new PrilaFensApplication();
            // This must come before Run, because it attaches the handlers and sets StartupUri.
            app.InitializeComponent();
            app.Run();
        }
        #endregion
    }
}
