/*
 * Starts the application: if another instance is already running, it hands its arguments there;
 * otherwise it hosts the single-instance service, configures the notification popup manager and
 * processes the command-line arguments. It also keeps a list of the reminders currently on screen.
 * Each reminder's data is added when its popup starts attaching and removed when the popup
 * detaches.
 */
using ReminderSystem.Controls;
using ReminderSystem.NotificationCenter;
using ReminderSystem.Reminders;
using ReminderSystem.Reminders.ReminderParamaters;
using ReminderSystem.SingleInstance;
using System.Windows;
using System.Collections.Generic;

namespace ReminderSystem {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {

        public static App CurrentApp {
            get { return (App)Application.Current; }
        }

        private List<ReminderInfo> shownReminders = new List<ReminderInfo>(); 
        public List<ReminderInfo> ShownReminders {
            get { return shownReminders; }
        }

        protected override void OnStartup(System.Windows.StartupEventArgs e) {
            base.OnStartup(e);

            // A running instance shows this start's reminder, and this start ends before it shows
            // anything; else this start becomes the instance that later starts reach.
            if (SingleInstanceService.TrySendToRunningInstance(e.Args)) {
                Shutdown();
                return;
            }
            SingleInstanceService.Host();

            NotificationsPopupManager<MainWindow>.NotificationAreaWidth = 330;
            // Subscribing before ProcessArgs lets any reminder that the arguments show be recorded
            // in the list.
            NotificationsPopupManager<MainWindow>.Current.NotificationAttachStarted += PopupManager_NotificationAttachStarted;
            NotificationsPopupManager<MainWindow>.Current.NotificationDetached += PopupManager_NotificationDetached;

            CommandLineArgsProcessor.ProcessArgs(e.Args);
        }

        private void PopupManager_NotificationAttachStarted(INotificationsController sender, System.Windows.FrameworkElement orginalSender) {
            // Notifications that are not Reminder controls are ignored.
            Reminder reminder = orginalSender as Reminder;
            if (reminder != null)
                shownReminders.Add(reminder.DataContainer);
        }

        private void PopupManager_NotificationDetached(INotificationsController sender, System.Windows.FrameworkElement orginalSender) {
            Reminder reminder = orginalSender as Reminder;
            // List.Remove drops only the first equal entry and does nothing when there is none.
            if (reminder != null)
                shownReminders.Remove(reminder.DataContainer);
        }
    }
}
