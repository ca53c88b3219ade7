/*
 * Turns a command line into a reminder popup. ProcessArgs first reloads settings and localized
 * texts. It then asks ReminderTypeInfo to map the arguments to a reminder type and an associated
 * object, and builds a ReminderInfo from them. A reminder the user disabled, or one not allowed
 * now, is dropped. Otherwise open popups of the same type are closed for single-instance types,
 * the show time is stored, and the new popup goes to the notification manager on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Common;
using ReminderSystem.Controls;
using ReminderSystem.NotificationCenter;
using ReminderSystem.Reminders;
using ReminderSystem.Reminders.ReminderParamaters;
using ReminderSystem.Localization;

namespace ReminderSystem
{
    public class CommandLineArgsProcessor
    {

        #region Args Constants

        public const string ProgramName = "ReminderSystem";
        public const string FilesDeletedArg = "/FilesDeleted";
        public const string LinkDeletedArg = "/LinkDeleted";
        public const string AutorunAddedArg = "/AutorunAdded";
        public const string BrowserClosedArg = "/BrowserClosed";
        public const string RegistryDirtyArg = "/RegistryDirty";
        public const string RegularCleanArg = "/RegularClean";

        #endregion // Args Constants

        #region ProcessArgs

        public static void ProcessArgs(string[] args)
        {
            // Reloading before parsing means the disabled and allowed checks below, and the popup
            // text, see the current settings and language.
            ReminderSettings.ReloadCurrent();
			Localization.ReminderSystemLocalizedResources.ReloadCurrentIfNeeded();

            ReminderType reminderType;
            object associatedObject;
            if (ReminderTypeInfo.TryParseCommandLineArgs(args, out reminderType, out associatedObject))
            {
                ReminderInfo newReminderInfo = ReminderInfo.Create(reminderType);
                newReminderInfo.AssociatedObject = associatedObject;

                // Returning here leaves the last-shown time untouched, so a suppressed reminder
                // does not count as shown.
                if (newReminderInfo.IsDisabledByUser || !newReminderInfo.ShowingAllowed)
                    return;

                if (newReminderInfo.MustBeSingle)
                {
                    List<ReminderInfo> shownReminders = App.CurrentApp.ShownReminders;
                    Common.Action closeOperationAction = null;
                    for (int i = 0; i < shownReminders.Count; i++)
                    {
                        if (shownReminders[i].CurrentType == newReminderInfo.CurrentType)
                        {
                            // Invoke runs synchronously at Send priority, so the delegate reads
                            // shownReminders[i] with the current i; one delegate is created lazily
                            // and reused for every match.
                            App.CurrentApp.Dispatcher.Invoke(DispatcherPriority.Send,
                                closeOperationAction ?? (closeOperationAction = delegate
                                { NotificationsPopupManager<MainWindow>.Current.Close(
                                    shownReminders[i].NotificationControl, false); }));
                        }
                    }
                }

                // Remember showing time:
                ReminderTypeInfo.SetLastTimeShown(reminderType, DateTime.Now);

                // Invoke with Send hands the show to the dispatcher thread, since popups are UI
                // elements.
                App.CurrentApp.Dispatcher.Invoke(DispatcherPriority.Send,
                    (Common.Action)delegate { NotificationsPopupManager<MainWindow>.Current.Notify(
                        newReminderInfo.NotificationControl, newReminderInfo.ShowDuration); });
            }
        }

        #endregion // ProcessArgs

    }
}
