/*
 * Keeps one topmost window per window type T, docked to the right edge of the screen work area,
 * and shows notification controls through that window's container. Notify and Close run on the
 * window's dispatcher thread and pass the request to the container. The container's lifecycle
 * events come back through private handlers, which raise them again with this manager as sender,
 * so subscribers deal with a single controller. The container also asks for the window to be shown
 * or hidden when it needs to be. NotificationAreaWidth must be set before Current is first read,
 * because the constructor reads it only once, when it sizes and places the window.
 */
using Common;
using ReminderSystem.NotificationCenter;
using System;
using System.Windows;
using System.Windows.Threading;

namespace ReminderSystem.NotificationCenter
{
  /// <summary>
  /// The constraints let the private constructor create the window itself: T must be a Window,
  /// implement INotificationWindow and have a parameterless constructor. Each closed type, such as
  /// the manager for one window type and the manager for another, has its own static instance and
  /// its own window.
  /// </summary>
  public class NotificationsPopupManager<T> : INotificationsController where T : Window, INotificationWindow, new()
  {
    /// <summary>
    /// Created on the first read of Current and reused from then on.
    /// </summary>
    private static NotificationsPopupManager<T> _current;
    private T notificationWindow;
    private NotificationsPopupContainer notificationContainer;

    public T NotificationWindow
    {
      get
      {
        return this.notificationWindow;
      }
    }

    /// <summary>
    /// The first read builds the manager and its window on the calling thread. That thread's
    /// dispatcher is then the one Notify and Close invoke on.
    /// </summary>
    public static NotificationsPopupManager<T> Current
    {
      get
      {
        if (NotificationsPopupManager<T>._current == null)
          NotificationsPopupManager<T>._current = new NotificationsPopupManager<T>();
        return NotificationsPopupManager<T>._current;
      }
    }

    /// <summary>
    /// Defaults to 0. Changing it after Current has first been read neither resizes nor moves the
    /// existing window.
    /// </summary>
    public static double NotificationAreaWidth { get; set; }

    private NotificationsPopupManager()
    {
      // Example: with a work area whose right edge is 1920 and a width of 300, Left is 1620. The
      // window runs the full work-area height, starting at its top.
      Rect workArea = SystemParameters.WorkArea;
      this.notificationWindow = new T()
      {
        Height = workArea.Height,
        Width = NotificationsPopupManager<T>.NotificationAreaWidth,
        Top = workArea.Top,
        Left = workArea.Right - NotificationsPopupManager<T>.NotificationAreaWidth,
        Topmost = true
      };
      // Read once here and kept. A null container throws before any handler is attached, so
      // Current stays null and the next read tries again.
      this.notificationContainer = this.notificationWindow.NotificationContainer;
      if (this.notificationContainer == null)
        throw new NullReferenceException("NotificationContainer property of " + typeof (T).Name + " instance returns null.");
      // Each container event is wired to a private handler below, which re-raises it as this
      // manager's own event.
      this.notificationContainer.ParentWindowVisibilityStateRequested += new Common.EventHandler<NotificationsPopupContainer, bool>(this.notificationContainer_ParentWindowVisibilityStateRequested);
      this.notificationContainer.NotificationAttachStarted += new Common.EventHandler<INotificationsController, FrameworkElement>(this.notificationContainer_NotificationAttachStarted);
      this.notificationContainer.NotificationAttached += new Common.EventHandler<INotificationsController, FrameworkElement>(this.notificationContainer_NotificationAttached);
      this.notificationContainer.NotificationOpened += new Common.EventHandler<INotificationsController, FrameworkElement>(this.notificationContainer_NotificationOpened);
      this.notificationContainer.NotificationClosing += new ForwardedEventHandler<INotificationsController, FrameworkElement, System.ComponentModel.CancelEventArgs>(this.notificationContainer_NotificationClosing);
      this.notificationContainer.NotificationClosed += new Common.EventHandler<INotificationsController, FrameworkElement>(this.notificationContainer_NotificationClosed);
      this.notificationContainer.NotificationDetachStarted += new Common.EventHandler<INotificationsController, FrameworkElement>(this.notificationContainer_NotificationDetachStarted);
      this.notificationContainer.NotificationDetached += new Common.EventHandler<INotificationsController, FrameworkElement>(this.notificationContainer_NotificationDetached);
    }

    /// <summary>
    /// Calls Show or Hide only when the current visibility differs from the request. A repeated
    /// request therefore does nothing.
    /// </summary>
    private void notificationContainer_ParentWindowVisibilityStateRequested(NotificationsPopupContainer sender, bool makeVisible)
    {
      if (makeVisible && !this.notificationWindow.IsVisible)
        this.notificationWindow.Show();
      else if (!makeVisible && this.notificationWindow.IsVisible)
        this.notificationWindow.Hide();
    }

    public void Notify(FrameworkElement notificationControl, Duration showDuration)
    {
      // Invoke is synchronous, so the caller waits until the container has handled the request on
      // the window's thread. Any exception the container throws reaches the caller.
      this.notificationWindow.Dispatcher.Invoke(DispatcherPriority.Normal, new Common.Action(() => this.notificationContainer.Notify(notificationControl, showDuration)));
    }

    public void Close(FrameworkElement notificationControl, bool canBeCanceled)
    {
      this.notificationWindow.Dispatcher.Invoke(DispatcherPriority.Normal, new Common.Action(() => this.notificationContainer.Close(notificationControl, canBeCanceled)));
    }

    public event Common.EventHandler<INotificationsController, FrameworkElement> NotificationAttachStarted;

    public event Common.EventHandler<INotificationsController, FrameworkElement> NotificationAttached;

    public event Common.EventHandler<INotificationsController, FrameworkElement> NotificationOpened;

    public event ForwardedEventHandler<INotificationsController, FrameworkElement, System.ComponentModel.CancelEventArgs> NotificationClosing;

    public event Common.EventHandler<INotificationsController, FrameworkElement> NotificationClosed;

    public event Common.EventHandler<INotificationsController, FrameworkElement> NotificationDetachStarted;

    public event Common.EventHandler<INotificationsController, FrameworkElement> NotificationDetached;

    private void RaiseNotificationAttachStarted(FrameworkElement notificationControl)
    {
      // Copying the delegate to a local first means a subscriber removed between the null check
      // and the call cannot turn the call into a null invocation.
      Common.EventHandler<INotificationsController, FrameworkElement> eventHandler = this.NotificationAttachStarted;
      if (eventHandler == null)
        return;
      eventHandler(this, notificationControl);
    }

    private void RaiseNotificationAttached(FrameworkElement notificationControl)
    {
      Common.EventHandler<INotificationsController, FrameworkElement> eventHandler = this.NotificationAttached;
      if (eventHandler == null)
        return;
      eventHandler(this, notificationControl);
    }

    private void RaiseNotificationOpened(FrameworkElement notificationControl)
    {
      Common.EventHandler<INotificationsController, FrameworkElement> eventHandler = this.NotificationOpened;
      if (eventHandler == null)
        return;
      eventHandler(this, notificationControl);
    }

    /// <summary>
    /// Subscribers receive the container's own CancelEventArgs object. A Cancel set by a subscriber
    /// is therefore visible to the container once this call returns.
    /// </summary>
    private void RaiseNotificationClosing(FrameworkElement notificationControl, System.ComponentModel.CancelEventArgs e)
    {
      ForwardedEventHandler<INotificationsController, FrameworkElement, System.ComponentModel.CancelEventArgs> cancelEventHandler = this.NotificationClosing;
      if (cancelEventHandler == null)
        return;
      cancelEventHandler(this, notificationControl, e);
    }

    private void RaiseNotificationClosed(FrameworkElement notificationControl)
    {
      Common.EventHandler<INotificationsController, FrameworkElement> eventHandler = this.NotificationClosed;
      if (eventHandler == null)
        return;
      eventHandler(this, notificationControl);
    }

    private void RaiseNotificationDetachStarted(FrameworkElement notificationControl)
    {
      Common.EventHandler<INotificationsController, FrameworkElement> eventHandler = this.NotificationDetachStarted;
      if (eventHandler == null)
        return;
      eventHandler(this, notificationControl);
    }

    private void RaiseNotificationDetached(FrameworkElement notificationControl)
    {
      Common.EventHandler<INotificationsController, FrameworkElement> eventHandler = this.NotificationDetached;
      if (eventHandler == null)
        return;
      eventHandler(this, notificationControl);
    }

    /// <summary>
    /// The sender the container passes is dropped. Subscribers get this manager as sender instead.
    /// </summary>
    private void notificationContainer_NotificationAttachStarted(INotificationsController controller, FrameworkElement notificationControl)
    {
      this.RaiseNotificationAttachStarted(notificationControl);
    }

    private void notificationContainer_NotificationAttached(INotificationsController controller, FrameworkElement notificationControl)
    {
      this.RaiseNotificationAttached(notificationControl);
    }

    private void notificationContainer_NotificationOpened(INotificationsController controller, FrameworkElement notificationControl)
    {
      this.RaiseNotificationOpened(notificationControl);
    }

    /// <summary>
    /// Passes the container's arguments object through unchanged, so a cancellation made by a
    /// subscriber reaches the container that raised the event.
    /// </summary>
    private void notificationContainer_NotificationClosing(INotificationsController controller, FrameworkElement notificationControl, System.ComponentModel.CancelEventArgs e)
    {
      this.RaiseNotificationClosing(notificationControl, e);
    }

    private void notificationContainer_NotificationClosed(INotificationsController controller, FrameworkElement notificationControl)
    {
      this.RaiseNotificationClosed(notificationControl);
    }

    private void notificationContainer_NotificationDetachStarted(INotificationsController controller, FrameworkElement notificationControl)
    {
      this.RaiseNotificationDetachStarted(notificationControl);
    }

    private void notificationContainer_NotificationDetached(INotificationsController controller, FrameworkElement notificationControl)
    {
      this.RaiseNotificationDetached(notificationControl);
    }
  }
}
