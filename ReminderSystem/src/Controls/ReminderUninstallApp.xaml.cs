using System.Windows.Controls;

namespace ReminderSystem.Controls
{
    /// <summary>
    /// Логика взаимодействия для ReminderUninstallApp.xaml
    /// </summary>
    public partial class ReminderUninstallApp : Reminder
    {
        /// <summary>
        /// All template parts and behaviour come from Reminder.
        /// </summary>
        public ReminderUninstallApp()
        {
            InitializeComponent();
        }
    }
}
