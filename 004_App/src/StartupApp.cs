using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.IO.MemoryMappedFiles;
using devDept.Eyeshot.Translators;
using devDept.Eyeshot;
using XPF;

/// <summary>
/// Represents the <see cref="StartupApp"></see> type.
/// </summary>
public sealed class StartupApp : Application
{
  public StartupApp()
  {
  }

  private void OnAppStartup(object sender, StartupEventArgs e)
  {
    if (ArgumentHelper.br<string>(e.Args))
    {
      var importer = new ReadAutodesk(string.Join(StringDecoder.GetCachedString(-421392202), e.Args), null, false, default(ReadAutodesk.hatchImportType));
      importer.DoWork();

      try
      {
        var mmfView = MemoryMappedFile.OpenExisting(StringDecoder.GetCachedString(-421392194)).CreateViewStream();
        var returnData = new XPFData(importer.Layers.ToArray(), importer.TextStyles.ToArray(), importer.LineTypes.ToArray(), importer.Entities, importer.Blocks.ToArray());

        var formatter = new BinaryFormatter();
        try
        {
          formatter.Serialize(mmfView, returnData);
          mmfView.Dispose();
        }
        catch
        {
          // ignore
        }
      }
      catch
      {
        // ignore
      }
      ReadAutodesk.OnApplicationExit(null, null);
    }

    MainWindow?.Close();
    Environment.Exit(0);
  }
  
  /// <summary>Wires the startup handler.</summary>
  [System.Diagnostics.DebuggerNonUserCode]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
  public void WireStartup() {
	this.Startup += new System.Windows.StartupEventHandler(this.OnAppStartup);
  }
  
  /// <summary>Entry Point</summary>
  [System.Diagnostics.DebuggerNonUserCode()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
  [System.STAThreadAttribute()]
  public static void Main()
  {
      if (!StartupGate.cv())
      {
          return;
      }
      StartupApp app = new StartupApp();
      app.WireStartup();
      app.Run();
  }
}
