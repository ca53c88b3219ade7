/*
 * Reminder subclass that only loads its XAML layout; all button and event logic lives in Reminder.
 */
using System.Windows.Controls;
using ReminderSystem.NotificationCenter;

namespace ReminderSystem.Controls
{
    /// <summary>
    /// Логика взаимодействия для ReminderScanFiles.xaml
    /// </summary>
    public partial class ReminderScanFiles : Reminder
    {
        public ReminderScanFiles()
        {
            InitializeComponent();
        }
    }
}
