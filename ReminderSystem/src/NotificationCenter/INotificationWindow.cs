/*
 * Exposes the popup container a notification window hosts notifications in.
 */
namespace ReminderSystem.NotificationCenter
{
    public interface INotificationWindow
    {
        NotificationsPopupContainer NotificationContainer { get; }
    }
}
