/*
 * Base WPF control for reminder popups. It finds the action and close buttons in its template. An
 * action click goes to the ReminderInfo held in DataContainer, and a close click goes to a
 * cancelable Close. Open and Close raise the Opened, Closing and Closed events of
 * INotificationFrameworkElement, with Closing first and Closed only if the close was not
 * cancelled. Subscriptions to these events are updated with lock-free compare-and-swap loops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Common;
using ReminderSystem.NotificationCenter;
using System.Threading;

namespace ReminderSystem.Controls
{
    [TemplatePart(Name="PART_btnAction", Type=typeof(Button))]
    [TemplatePart(Name = "PART_btnClose", Type = typeof(Button))]
    public class Reminder : ContentControl, INotificationFrameworkElement
	{
        #region Dependency Properties

        /// <summary>
        /// Holds the reminder data; null by default, in which case the action button does nothing.
        /// </summary>
        public static readonly DependencyProperty DataContainerProperty =
			DependencyProperty.Register("DataContainer", typeof(ReminderSystem.Reminders.ReminderParamaters.ReminderInfo),
            typeof(Reminder), new UIPropertyMetadata(null));
        public ReminderSystem.Reminders.ReminderParamaters.ReminderInfo DataContainer
        {
            get { return (ReminderSystem.Reminders.ReminderParamaters.ReminderInfo)GetValue(DataContainerProperty); }
            set { SetValue(DataContainerProperty, value); }
        }

        #endregion // Dependency Properties

        #region Constructor

        /// <summary>
        /// Points the default style key at Reminder so a style keyed on this type can supply the
        /// template with the PART_ buttons.
        /// </summary>
        static Reminder()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Reminder),
                new FrameworkPropertyMetadata(typeof(Reminder)));
        }

		/// <summary>
		/// Gives each instance its own name scope with itself registered as ucReminder, so markup
		/// inside the control can refer to it by that name.
		/// </summary>
		public Reminder()
        {
            NameScope nameScope = new NameScope();
            nameScope.RegisterName("ucReminder", this);
            NameScope.SetNameScope(this, nameScope);
        }

        #endregion // Constructor

        #region OnApplyTemplate

        private Button btnClose;
        private Button btnAction;
        /// <summary>
        /// Handlers are detached from the previous template parts before the new parts are looked
        /// up, so reapplying a template never leaves a button wired twice; a missing part is simply
        /// left unwired.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (btnAction != null) btnAction.Click -= new RoutedEventHandler(btnAction_Click);
            btnAction = this.GetTemplateChild("PART_btnAction") as Button;
            if (btnAction != null) btnAction.Click += new RoutedEventHandler(btnAction_Click);

            if (btnClose != null) btnClose.Click -= new RoutedEventHandler(btnClose_Click);
            btnClose = this.GetTemplateChild("PART_btnClose") as Button;
            if (btnClose != null) btnClose.Click += new RoutedEventHandler(btnClose_Click);
        }

        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            ReminderSystem.Reminders.ReminderParamaters.ReminderInfo dataContainer = DataContainer;
            if (dataContainer != null) dataContainer.InvokeAction();
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The close button lets Closing handlers veto the close.
            Close(/*canBeCanceled:*/true);
        }

        #endregion // OnApplyTemplate

        #region Event Manager

        /// <summary>
        /// The add and remove accessors below retry until Interlocked.CompareExchange swaps in the
        /// new delegate list, so a concurrent subscribe or unsubscribe on another thread is not
        /// lost.
        /// </summary>
        private Action<FrameworkElement> opened;
		public event Action<FrameworkElement> Opened
		{
			add
			{
				Action<FrameworkElement> initialCombination = this.opened;
				Action<FrameworkElement> current;
				do
				{
					current = initialCombination;
					Action<FrameworkElement> newCombination = (Action<FrameworkElement>)Delegate.Combine(current, value);
					// CompareExchange returns the value it found; if that differs from current,
					// another thread changed the field and the loop retries with that value.
					initialCombination = Interlocked.CompareExchange(ref this.opened, newCombination, current);
				} while (initialCombination != current);
			}
			remove
			{
				Action<FrameworkElement> initialCombination = this.opened;
				Action<FrameworkElement> current;
				do
				{
					current = initialCombination;
					Action<FrameworkElement> newCombination = (Action<FrameworkElement>)Delegate.Remove(current, value);
					initialCombination = Interlocked.CompareExchange(ref this.opened, newCombination, current);
				} while (initialCombination != current);
			}
		}

		private EventHandler<FrameworkElement, CancelEventArgs> closing;
		public event EventHandler<FrameworkElement, CancelEventArgs> Closing
		{
			add
			{
				EventHandler<FrameworkElement, CancelEventArgs> initialCombination = this.closing;
				EventHandler<FrameworkElement, CancelEventArgs> current;
				do
				{
					current = initialCombination;
					EventHandler<FrameworkElement, CancelEventArgs> newCombination = (EventHandler<FrameworkElement, CancelEventArgs>)Delegate.Combine(current, value);
					initialCombination = Interlocked.CompareExchange(ref this.closing, newCombination, current);
				} while (initialCombination != current);
			}
			remove
			{
				EventHandler<FrameworkElement, CancelEventArgs> initialCombination = this.closing;
				EventHandler<FrameworkElement, CancelEventArgs> current;
				do
				{
					current = initialCombination;
					EventHandler<FrameworkElement, CancelEventArgs> newCombination = (EventHandler<FrameworkElement, CancelEventArgs>)Delegate.Remove(current, value);
					initialCombination = Interlocked.CompareExchange(ref this.closing, newCombination, current);
				} while (initialCombination != current);
			}
		}

		private Action<FrameworkElement> closed;
		public event Action<FrameworkElement> Closed
		{
			add
			{
				Action<FrameworkElement> initialCombination = this.closed;
				Action<FrameworkElement> current;
				do
				{
					current = initialCombination;
					Action<FrameworkElement> newCombination = (Action<FrameworkElement>)Delegate.Combine(current, value);
					initialCombination = Interlocked.CompareExchange(ref this.closed, newCombination, current);
				} while (initialCombination != current);
			}
			remove
			{
				Action<FrameworkElement> initialCombination = this.closed;
				Action<FrameworkElement> current;
				do
				{
					current = initialCombination;
					Action<FrameworkElement> newCombination = (Action<FrameworkElement>)Delegate.Remove(current, value);
					initialCombination = Interlocked.CompareExchange(ref this.closed, newCombination, current);
				} while (initialCombination != current);
			}
		}

		protected void RaiseOpened()
		{
			// Copying the field to a local means a handler removed by another thread between the
			// null check and the call cannot cause a null invocation.
			Action<FrameworkElement> eh = this.opened;
			if (eh != null)
			{
				eh(this);
			}
		}

		protected void RaiseClosing(CancelEventArgs e)
		{
			EventHandler<FrameworkElement, CancelEventArgs> eh = this.closing;
			if (eh != null)
			{
				eh(this, e);
			}
		}

		protected void RaiseClosed()
		{
			Action<FrameworkElement> eh = this.closed;
			if (eh != null)
			{
				eh(this);
			}
		}

		#endregion // Event Manager

		#region Base functionality

		/// <summary>
		/// Only raises Opened; derived types can override to add their own opening work.
		/// </summary>
		public virtual void Open()
		{
			RaiseOpened();
		}

		/// <summary>
		/// Closing always fires; Closed fires unless the close is cancelable and a handler set
		/// Cancel. Example: Close(true) with Cancel set raises only Closing, while Close(false)
		/// with Cancel set still raises Closed.
		/// </summary>
		public virtual void Close(bool canBeCanceled)
		{
			var e = new CancelEventArgs();
			RaiseClosing(e);
			if (!(canBeCanceled && e.Cancel))
				RaiseClosed();
		}

		#endregion // Base functionality

	}
}
