using System.CodeDom.Compiler;
using System.Configuration;

namespace XWP.Properties
{
  [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
  internal sealed class Settings : ApplicationSettingsBase
  {
    public Settings()
    {
    }

    private static Settings defaultInstance = (Settings)SettingsBase.Synchronized((SettingsBase) new Settings());

    public static Settings GetInstance()
    {
      return Settings.defaultInstance;
    }
  }
}
