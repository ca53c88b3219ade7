using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Configuration;

namespace ReminderSystem.Properties
{
  [CompilerGenerated]
  [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
  internal sealed class Settings : ApplicationSettingsBase
  {
    private static Settings defaultInstance = (Settings) SettingsBase.Synchronized((SettingsBase) new Settings());

    public static Settings Default
    {
      get
      {
        return ReminderSystem.Properties.Settings.defaultInstance;
      }
    }
  }
}
