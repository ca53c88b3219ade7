namespace ReminderSystem.Reminders
{
    /// <summary>
    /// The kinds of reminder; each has its own Reminder control.
    /// </summary>
    public enum ReminderType
    {
        ScanFiles,
        ScanRegistry,
        ScanAutorunItems,
        ScanPrivacyData,
        EmptyRecycleBin,
        UninstallApp,
    }
}
