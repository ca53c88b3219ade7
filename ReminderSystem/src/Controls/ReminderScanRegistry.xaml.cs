using System.Windows.Controls;

namespace ReminderSystem.Controls
{
    /// <summary>
    /// Логика взаимодействия для ReminderScanRegistry.xaml
    /// </summary>
    public partial class ReminderScanRegistry : Reminder
    {
        /// <summary>
        /// All template parts and behaviour come from Reminder.
        /// </summary>
        public ReminderScanRegistry()
        {
            InitializeComponent();
        }
    }
}
