/*
 * Reminder control built from its XAML markup by InitializeComponent; the Reminder base class
 * handles its buttons and events.
 */
using System.Windows.Controls;
using ReminderSystem.NotificationCenter;

namespace ReminderSystem.Controls
{
    /// <summary>
    /// Логика взаимодействия для ReminderScanPrivacyData.xaml
    /// </summary>
    public partial class ReminderScanPrivacyData : Reminder
    {
        public ReminderScanPrivacyData()
        {
            InitializeComponent();
        }
    }
}
