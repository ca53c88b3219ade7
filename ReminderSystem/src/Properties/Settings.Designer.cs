using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Configuration;

namespace ReminderSystem.Properties
{
  [CompilerGenerated]
  [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
  internal sealed class Settings : ApplicationSettingsBase
  {
    private static Settings defaultInstance = (Settings) SettingsBase.Synchronized(new Settings());

    public static Settings Default
    {
      get
      {
        return ReminderSystem.Properties.Settings.defaultInstance;
      }
    }

    /// <summary>
    /// The main program that a reminder's action button starts, relative to this program's folder.
    /// </summary>
    [ApplicationScopedSetting]
    [DefaultSettingValue("Cleaner.exe")]
    public string MainProgramPath
    {
      get
      {
        return (string) this["MainProgramPath"];
      }
    }
  }
}
