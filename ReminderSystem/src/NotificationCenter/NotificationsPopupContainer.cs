/*
 * Shows notification controls stacked in a panel, sliding each one in and fading it out again, and
 * reports each stage of its life through events. Notify wraps a control and its show duration in a
 * NotificationInfo and adds it to Items. The Items CollectionChanged handler does all the visual
 * work, so adding or removing a list entry is what starts the slide-in or the fade-out. Closing
 * runs the other way: Close, a control's own Closed event or an expired NotificationInfo timer all
 * end in notificationItem_Closed, which unhooks handlers and removes the entry from Items. The
 * parent window is asked to show when an item arrives and to hide once the panel is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using Common;
using Common.Animations;

namespace ReminderSystem.NotificationCenter
{
    public partial class NotificationsPopupContainer : UserControl, INotificationsController
    {
        #region Public properties

        /// <summary>
        /// Defaults to int.MaxValue, so no limit applies until a caller sets one.
        /// </summary>
        int maxItemsCount = int.MaxValue;
        public int MaxItemsCount
        {
            get
            {
                return maxItemsCount;
            }
            set
            {
                // Zero or negative limits are rejected, so at least one notification can always
                // stay visible.
                if (value < 1)
                    throw new ArgumentOutOfRangeException("value", value, "MaxItemsCount can't be less then one.");
                maxItemsCount = value;
            }
        }

        /// <summary>
        /// Width used to measure new notifications. ActualWidth wins once layout has run; before
        /// that, an explicit Width is used. With ActualWidth 0 and Width 300 the result is 300;
        /// with Width left as NaN (auto) it is PositiveInfinity, so the element is measured with no
        /// width limit.
        /// </summary>
        public double RealWidth
        {
            get
            {
                double actual = this.ActualWidth;                
                double set = this.Width;

                if (actual > 0)
                    return actual;
                else if (!double.IsNaN(set) && !double.IsInfinity(set) && set >0)
                    return set;
                else
                    return double.PositiveInfinity;
            }
        }

        /// <summary>
        /// Same fallback rule as RealWidth; used only when a new element's desired height comes out
        /// infinite.
        /// </summary>
        public double RealHeight
        {
            get
            {
                double actual = this.ActualHeight;
                double set = this.Height;

                if (actual > 0)
                    return actual;
                else if (!double.IsNaN(set) && !double.IsInfinity(set) && set > 0)
                    return set;
                else
                    return double.PositiveInfinity;
            }
        }

        /// <summary>
        /// Backing list for Items; its CollectionChanged events drive every animation, so entries
        /// should be added and removed only through it.
        /// </summary>
        readonly ObservableList<NotificationInfo> items = new ObservableList<NotificationInfo>();
        public ObservableList<NotificationInfo> Items { get { return items; } }

        #endregion

        public NotificationsPopupContainer()
        {
            InitializeComponent();

            items.CollectionChanged += ItemsCollectionChanged;
        }

        /// <summary>
        /// Add starts the slide-in and fade-in for each new entry, and Remove starts the fade-out.
        /// Detached and the hide request are raised only after the fade-out finishes.
        /// </summary>
        void ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    int newItemsCount = 0;
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        NotificationInfo newInfo = e.NewItems[i] as NotificationInfo;
                        FrameworkElement newElement = null;

                        // Entries that are not NotificationInfo or that carry no control are taken
                        // back out of the list and never shown.
                        if (newInfo != null && (newElement = newInfo.NotificationControl) != null)
                        {
                            // Once the list exceeds the limit, the entry at index newItemsCount is
                            // closed. Nothing in the loop changes that index from zero, so this is
                            // the oldest entry. canBeCanceled is false, so handlers can't keep it.
                            if (items.Count > maxItemsCount)
                            {
                                NotificationInfo oldInfo = items[newItemsCount];
                                Close(oldInfo.NotificationControl, false);
                            }

                            // Measured before it is added to the panel, to learn how tall it will
                            // be at the container's width.
                            Size availableSize = new Size(this.RealWidth, double.PositiveInfinity);
                            newElement.Measure(availableSize);
                            double desiredHeight = newElement.DesiredSize.Height;

                            // Falls back to the container's own height, which can itself be
                            // PositiveInfinity if neither ActualHeight nor Height is usable.
                            if (double.IsInfinity(desiredHeight))
                                desiredHeight = this.RealHeight;

                            // A negative bottom margin of the new element's height offsets the
                            // panel by that amount. The margin animation below then slides it back
                            // to zero over 300 ms.
                            stackPanelContainer.Margin = new Thickness(0, 0, 0, -desiredHeight);

                            // Raised before the child is added, so the window can be shown before
                            // the slide starts.
                            RaiseParentWindowVisibilityStateRequested(true);

                            stackPanelContainer.Children.Add(newElement);
                            // Opacity is set to 0 so the fade-in below starts from fully
                            // transparent.
                            newElement.Opacity = 0;

                            ControlAnimationExtender.CreateAnimationList(stackPanelContainer, stackPanelContainer, true)
                                .LinearMarginSlideTo(300, 0, 0, 0, 0, FillBehavior.Stop)
                                .Begin();

                            // Runs once the 600 ms fade-in ends. The close timer starts only now,
                            // so ShowDuration counts from full visibility. Plain elements have no
                            // Open method, so notificationItem_Opened is called directly and
                            // Opened is raised in both cases.
                            ControlAnimationExtender.CreateAnimationList(newElement, newElement, true)
                                .LinearFadeIn(600)
                                .Begin(delegate 
                            {
                                newInfo.StartCloseTimer();
                                RaiseNotificationAttached(newElement);
                                INotificationFrameworkElement ifElement = newElement as INotificationFrameworkElement;
                                if (ifElement != null)
                                    ifElement.Open();
                                else
                                    notificationItem_Opened(newElement);
                            });
                        }
                        else
                            items.Remove(newInfo);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        NotificationInfo oldInfo = e.OldItems[i] as NotificationInfo;
                        FrameworkElement oldElement = null;

                        if (oldInfo != null && (oldElement = oldInfo.NotificationControl) != null)
                        {
                            // Stopped first so the timer can't fire and close the control again
                            // while it is fading out.
                            oldInfo.StopCloseTimer();

                            // BeginSequential runs the 300 ms fade-out and then the 200 ms size
                            // slide. The callback runs only after both have finished.
                            ControlAnimationExtender.CreateAnimationList(oldElement, oldElement, true)
                                .LinearFadeOut(300)
                                .LinearSizeSlideTo(200, -1, 0)
                                .BeginSequential(delegate
                            {
                                stackPanelContainer.Children.Remove(oldElement);
                                // The hide request is made only when the last child has gone,
                                // after its animations.
                                if (stackPanelContainer.Children.Count == 0)
                                    RaiseParentWindowVisibilityStateRequested(false);

                                RaiseNotificationDetached(oldElement);
                            });
                        }
                    }
                    break;
            }
        }

        #region INotificationsController Members

        /// <summary>
        /// Entry point for showing a control. AttachStarted is raised before anything else, even
        /// before the control is wrapped or added.
        /// </summary>
        public void Notify(FrameworkElement notificationControl, Duration showDuration)
        {
            RaiseNotificationAttachStarted(notificationControl);

            INotificationFrameworkElement iFrameworkElement = notificationControl as INotificationFrameworkElement;
            if (iFrameworkElement != null)
            {
                // These handlers are removed again in notificationItem_Closed, so each
                // notification is hooked only for its lifetime.
                iFrameworkElement.Opened += notificationItem_Opened;
                iFrameworkElement.Closing += notificationItem_Closing;
                iFrameworkElement.Closed += notificationItem_Closed;
            }

            NotificationInfo info = new NotificationInfo 
            { 
                NotificationControl = notificationControl,
                ShowDuration = showDuration,
            };

            // Lets the timer thread close the control when ShowDuration runs out; unhooked in
            // notificationItem_Closed.
            info.NotificationControlLifeEnded += notificationInfo_LifeEnded;
            Items.Add(info);
        }

        /// <summary>
        /// Controls that implement INotificationFrameworkElement close themselves and report back
        /// through their Closing and Closed events. For plain elements, both steps are run directly
        /// here.
        /// </summary>
        public void Close(FrameworkElement notificationControl, bool canBeCanceled)
        {
            INotificationFrameworkElement iControl = notificationControl as INotificationFrameworkElement;
            if (iControl != null)
            {
                iControl.Close(canBeCanceled);
            }
            else
            {
                if (notificationControl != null)
                {
                    var args = new CancelEventArgs();
                    notificationItem_Closing(notificationControl, args);
                    // A Cancel set by a NotificationClosing handler is honoured only when
                    // canBeCanceled is true. Passing false closes the element whatever the
                    // handlers decide.
                    if (!canBeCanceled || !args.Cancel)
                    {
                        notificationItem_Closed(notificationControl);
                    }
                }
            }
        }

        private void notificationItem_Opened(FrameworkElement sender)
        {
            RaiseNotificationOpened(sender);
        }

        void notificationItem_Closing(FrameworkElement sender, CancelEventArgs e)
        {
            RaiseNotificationClosing(sender, e);
        }

        /// <summary>
        /// Common end point for every closing path. It raises Closed and then DetachStarted,
        /// unhooks the handlers added in Notify, and removes the entry. That removal fires the
        /// Remove branch of ItemsCollectionChanged, which animates the element out.
        /// </summary>
        void notificationItem_Closed(FrameworkElement sender)
        {
            if (sender != null)
            {
                RaiseNotificationClosed(sender);
                RaiseNotificationDetachStarted(sender);

                INotificationFrameworkElement iFrameworkElement = sender as INotificationFrameworkElement;
                if (iFrameworkElement != null)
                {
                    iFrameworkElement.Opened -= notificationItem_Opened;
                    iFrameworkElement.Closing -= notificationItem_Closing;
                    iFrameworkElement.Closed -= notificationItem_Closed;
                }

                // Matches by control reference; if the same control were notified twice, the first
                // matching entry is the one removed.
                NotificationInfo info = items.Find(item => item.NotificationControl == sender);
                if (info != null)
                {
                    info.NotificationControlLifeEnded -= notificationInfo_LifeEnded;
                    items.Remove(info);
                }
            }
        }

        #endregion

        /// <summary>
        /// Called on a thread-pool thread by System.Threading.Timer. Dispatcher.Invoke runs the
        /// close synchronously on the control's UI thread, and canBeCanceled is false, so an
        /// expired notification can't be kept open.
        /// </summary>
        void notificationInfo_LifeEnded(NotificationInfo sender)
        {
            if (sender != null && sender.NotificationControl != null)
            {
                sender.NotificationControl.Dispatcher.Invoke(DispatcherPriority.Normal, (Common.Action)delegate
                {
                    Close(sender.NotificationControl, false);
                });
            }
        }

        #region INotificationsController Events

        public event EventHandler<NotificationsPopupContainer, bool> ParentWindowVisibilityStateRequested;

        /// <summary>
        /// Each Raise method copies the delegate to a local before the null check, so a handler
        /// removed between the check and the call can't cause a null invocation.
        /// </summary>
        void RaiseParentWindowVisibilityStateRequested(bool makeVisible)
        {
            EventHandler<NotificationsPopupContainer, bool> openWindow = ParentWindowVisibilityStateRequested;
            if (openWindow != null)
                openWindow(this, makeVisible);
        }

        public event EventHandler<INotificationsController, FrameworkElement> NotificationAttachStarted;

        void RaiseNotificationAttachStarted(FrameworkElement notificationControl)
        {
            var raiseEvent = NotificationAttachStarted;
            if (raiseEvent != null)
                raiseEvent(this, notificationControl);
        }

        public event EventHandler<INotificationsController, FrameworkElement> NotificationAttached;

        void RaiseNotificationAttached(FrameworkElement notificationControl)
        {
            var raiseEvent = NotificationAttached;
            if (raiseEvent != null)
                raiseEvent(this, notificationControl);
        }

        public event EventHandler<INotificationsController, FrameworkElement> NotificationOpened;

        void RaiseNotificationOpened(FrameworkElement notificationControl)
        {
            var raiseEvent = NotificationOpened;
            if (raiseEvent != null)
                raiseEvent(this, notificationControl);
        }

        /// <summary>
        /// Handlers can set Cancel on the forwarded CancelEventArgs to ask that the close be
        /// stopped, subject to the canBeCanceled argument of Close.
        /// </summary>
        public event ForwardedEventHandler<INotificationsController, FrameworkElement, CancelEventArgs> NotificationClosing;

        void RaiseNotificationClosing(FrameworkElement notificationControl, CancelEventArgs e)
        {
            var raiseEvent = NotificationClosing;
            if (raiseEvent != null)
                raiseEvent(this, notificationControl, e);
        }

        public event EventHandler<INotificationsController, FrameworkElement> NotificationClosed;

        void RaiseNotificationClosed(FrameworkElement notificationControl)
        {
            var raiseEvent = NotificationClosed;
            if (raiseEvent != null)
                raiseEvent(this, notificationControl);
        }

        public event EventHandler<INotificationsController, FrameworkElement> NotificationDetachStarted;

        void RaiseNotificationDetachStarted(FrameworkElement notificationControl)
        {
            var raiseEvent = NotificationDetachStarted;
            if (raiseEvent != null)
                raiseEvent(this, notificationControl);
        }

        public event EventHandler<INotificationsController, FrameworkElement> NotificationDetached;

        void RaiseNotificationDetached(FrameworkElement notificationControl)
        {
            var raiseEvent = NotificationDetached;
            if (raiseEvent != null)
                raiseEvent(this, notificationControl);
        }

        #endregion

        /// <summary>
        /// Pairs a notification control with its show duration and a one-shot timer that raises
        /// NotificationControlLifeEnded when that duration has passed.
        /// </summary>
        public class NotificationInfo
        {
            public FrameworkElement NotificationControl { get; set; }

            Duration showDuration = Duration.Forever;
            public Duration ShowDuration
            {
                get { return showDuration; }
                set { showDuration = value; }
            }

            Timer closeTimer;

            public NotificationInfo()
            {
                // Created with an infinite due time and period, so the timer stays idle until
                // StartCloseTimer is called.
                closeTimer = new Timer(OnNotificationLifeEnded, null, Timeout.Infinite, Timeout.Infinite);
            }

            /// <summary>
            /// Restarts the countdown from zero: the timer is stopped first, then set to fire once
            /// after the span worked out from ShowDuration.
            /// </summary>
            public void StartCloseTimer()
            {
                StopCloseTimer();

                TimeSpan spanOfClosing;
                if (showDuration.HasTimeSpan)
                {
                    spanOfClosing = showDuration.TimeSpan;
                }
                else
                {
                    // Forever maps to -1 ms, which Timer.Change treats as never firing. Any other
                    // duration without a TimeSpan, such as Duration.Automatic, gets 30 seconds.
                    if (showDuration == Duration.Forever)
                        spanOfClosing = TimeSpan.FromMilliseconds(Timeout.Infinite);
                    else
                        spanOfClosing = TimeSpan.FromMinutes(0.5);
                }

                // An infinite period makes it fire only once. For example, a ShowDuration of 5
                // seconds raises the event a single time, 5 seconds after the fade-in.
                closeTimer.Change(spanOfClosing, TimeSpan.FromMilliseconds(Timeout.Infinite));
            }

            public void StopCloseTimer()
            {
                closeTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }

            /// <summary>
            /// Timer callback; runs on a thread-pool thread, not the UI thread, so subscribers must
            /// marshal any UI work.
            /// </summary>
            void OnNotificationLifeEnded(object state)
            {
                RaiseLifeEnded();
            }

            public event Action<NotificationInfo> NotificationControlLifeEnded;

            void RaiseLifeEnded()
            {
                var raiseEvent = NotificationControlLifeEnded;
                if (raiseEvent != null)
                    raiseEvent(this);
            }
        }
    }
}
