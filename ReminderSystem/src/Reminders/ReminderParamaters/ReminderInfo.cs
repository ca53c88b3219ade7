using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Common;
using ReminderSystem.Controls;
using ReminderSystem.NotificationCenter;

namespace ReminderSystem.Reminders.ReminderParamaters
{
    /// <summary>
    /// One reminder to show: its type, the object that came with its switch, its settings and the
    /// control that shows it.
    /// </summary>
    public class ReminderInfo
    {
        #region Fields

        private static readonly Duration showDuration = new Duration(TimeSpan.FromSeconds(30));
        private Reminder notificationControl;

        #endregion // Fields

        #region Create

        private ReminderInfo()
        {
        }

        /// <summary>
        /// Takes the time since the type's previous showing from the current settings.
        /// </summary>
        public static ReminderInfo Create(ReminderType reminderType)
        {
            DateTime? lastTimeShown = ReminderSettings.Current.GetLastTimeShown(reminderType);
            return new ReminderInfo
            {
                CurrentType = reminderType,
                TimeSincePreviousShowing = lastTimeShown.HasValue ? DateTime.Now - lastTimeShown.Value : (TimeSpan?)null,
            };
        }

        #endregion // Create

        #region Properties

        public ReminderType CurrentType { get; private set; }

        /// <summary>
        /// The argument after the switch; for ScanFiles the collected byte count, or null.
        /// </summary>
        public object AssociatedObject { get; set; }

        /// <summary>
        /// Null when the type is shown for the first time.
        /// </summary>
        public TimeSpan? TimeSincePreviousShowing { get; private set; }

        /// <summary>
        /// Set by the reminder's "don't show again" check box; the setting is saved at once.
        /// </summary>
        public bool IsDisabledByUser
        {
            get { return ReminderSettings.Current.IsDisabledByUser(CurrentType); }
            set { ReminderSettings.Current.SetDisabledByUser(CurrentType, value); }
        }

        /// <summary>
        /// False while the previous showing is less than a day ago, a week for ScanFiles.
        /// </summary>
        public bool ShowingAllowed
        {
            get
            {
                TimeSpan pause = CurrentType == ReminderType.ScanFiles ? TimeSpan.FromDays(7) : TimeSpan.FromDays(1);
                return TimeSincePreviousShowing == null || TimeSincePreviousShowing.Value >= pause;
            }
        }

        /// <summary>
        /// Only one reminder of the type is shown at a time, but for UninstallApp.
        /// </summary>
        public bool MustBeSingle
        {
            get { return CurrentType != ReminderType.UninstallApp; }
        }

        public Duration ShowDuration
        {
            get { return showDuration; }
        }

        /// <summary>
        /// The type's Reminder control, made on first read.
        /// </summary>
        public Reminder NotificationControl
        {
            get
            {
                if (notificationControl == null)
                {
                    notificationControl = CreateControl(CurrentType);
                    notificationControl.DataContainer = this;
                }
                return notificationControl;
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Starts the main program with the type's switch and closes the reminder.
        /// </summary>
        public void InvokeAction()
        {
            Logger.Log("Start InvokeAction");
            string mainProgram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Properties.Settings.Default.MainProgramPath);
            Process.Start(mainProgram, ReminderTypeInfo.GetCommandLineArg(CurrentType));
            NotificationsPopupManager<MainWindow>.Current.Close(NotificationControl, false);
            Logger.Log("End InvokeAction");
        }

        private static Reminder CreateControl(ReminderType reminderType)
        {
            switch (reminderType)
            {
                case ReminderType.ScanFiles:
                    return new ReminderScanFiles();
                case ReminderType.ScanRegistry:
                    return new ReminderScanRegistry();
                case ReminderType.ScanAutorunItems:
                    return new ReminderScanAutorunItems();
                case ReminderType.ScanPrivacyData:
                    return new ReminderScanPrivacyData();
                case ReminderType.EmptyRecycleBin:
                    return new ReminderEmptyRecycleBin();
                default:
                    return new ReminderUninstallApp();
            }
        }

        #endregion // Methods
    }
}
