/*
 * Reminder popup whose content comes from the paired XAML; buttons and closing are handled by the
 * Reminder base.
 */
using System.Windows.Controls;
using ReminderSystem.NotificationCenter;

namespace ReminderSystem.Controls
{
    /// <summary>
    /// Логика взаимодействия для ReminderScanAutorunItems.xaml
    /// </summary>
    public partial class ReminderScanAutorunItems : Reminder
    {
        public ReminderScanAutorunItems()
        {
            InitializeComponent();
        }
    }
}
