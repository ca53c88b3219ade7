using System.Windows;
using ReminderSystem.NotificationCenter;

namespace ReminderSystem
{
    /// <summary>
    /// The borderless, transparent window along the screen's edge that holds the reminders.
    /// </summary>
    public partial class MainWindow : Window, INotificationWindow
    {
        /// <summary>
        /// The window made last; the popup manager makes the one.
        /// </summary>
        public static MainWindow Current { get; private set; }

        public MainWindow()
        {
            InitializeComponent();
            Current = this;
        }

        public NotificationsPopupContainer NotificationContainer
        {
            get { return notificationContainer; }
        }
    }
}
