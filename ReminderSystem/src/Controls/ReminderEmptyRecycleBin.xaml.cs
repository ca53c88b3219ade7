/*
 * Code-behind for a reminder control that loads its layout from the paired XAML; behavior comes
 * from Reminder.
 */
using System.Windows.Controls;

namespace ReminderSystem.Controls
{
    /// <summary>
    /// Логика взаимодействия для ReminderEmptyRecycleBin.xaml
    /// </summary>
    public partial class ReminderEmptyRecycleBin : Reminder
    {
        public ReminderEmptyRecycleBin()
        {
            InitializeComponent();
        }
    }
}
