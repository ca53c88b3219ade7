/*
 * Contract for a notification element that can be opened and closed, reporting each step through
 * events; Closing carries cancel arguments.
 */
using System;
using System.Windows;
using Common;

namespace ReminderSystem.NotificationCenter
{
    public interface INotificationFrameworkElement
    {
        event Action<FrameworkElement> Opened;
        event EventHandler<FrameworkElement, System.ComponentModel.CancelEventArgs> Closing;
        event Action<FrameworkElement> Closed;
        void Open();
        void Close(bool canBeCanceled);
    }
}
