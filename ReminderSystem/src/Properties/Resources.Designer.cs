namespace ReminderSystem.Properties
{
  [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [System.Diagnostics.DebuggerNonUserCode]
  [System.Runtime.CompilerServices.CompilerGenerated]
  internal class Resources
  {
    private static System.Resources.ResourceManager resourceMan;
    private static System.Globalization.CultureInfo resourceCulture;

    internal Resources()
    {
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(ReminderSystem.Properties.Resources.resourceMan, null))
          ReminderSystem.Properties.Resources.resourceMan = new System.Resources.ResourceManager("ReminderSystem.Properties.Resources", typeof (ReminderSystem.Properties.Resources).Assembly);
        return ReminderSystem.Properties.Resources.resourceMan;
      }
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Globalization.CultureInfo Culture
    {
      get
      {
        return ReminderSystem.Properties.Resources.resourceCulture;
      }
      set
      {
        ReminderSystem.Properties.Resources.resourceCulture = value;
      }
    }
  }
}
