/*
 * Contract for a controller that shows a notification element for a given duration and closes it,
 * announcing each stage through events: attach started, attached, opened, closing, closed, detach
 * started and detached.
 */
using System;
using System.Windows;
using Common;

namespace ReminderSystem.NotificationCenter
{
    public interface INotificationsController
    {
        event EventHandler<INotificationsController, FrameworkElement>
            NotificationAttachStarted;
        event EventHandler<INotificationsController, FrameworkElement>
            NotificationAttached;
        event EventHandler<INotificationsController, FrameworkElement>
            NotificationOpened;
        /// <summary>
        /// Unlike the other events, closing uses a forwarded handler and carries CancelEventArgs,
        /// so a subscriber can set Cancel on the element's close.
        /// </summary>
        event ForwardedEventHandler<INotificationsController, FrameworkElement, System.ComponentModel.CancelEventArgs>
            NotificationClosing;
        event EventHandler<INotificationsController, FrameworkElement>
            NotificationClosed;
        event EventHandler<INotificationsController, FrameworkElement>
            NotificationDetachStarted;
        event EventHandler<INotificationsController, FrameworkElement>
            NotificationDetached;
        void Notify(FrameworkElement notificationControl, Duration showDuration);
        void Close(FrameworkElement notificationControl, bool canBeCanceled);
    }
}
