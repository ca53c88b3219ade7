/*
 * Current creates one instance on first read through ReloadCurrent, which fills two dictionaries
 * keyed by ReminderType from the registry; if the key is missing, both stay empty. The getters
 * give false or null for any type with no entry, so a fresh user sees every type as enabled and
 * never shown. Each setter updates its dictionary first and then writes the single changed value,
 * so memory and registry agree without a separate save step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common;
using Microsoft.Win32;

namespace ReminderSystem.Reminders
{
    /// <summary>
    /// Per-type settings of the reminders, kept in HKEY_CURRENT_USER\Software\CleanMyPC\Reminders:
    /// whether the user turned a type off and when it was shown last. Every change is written back
    /// at once.
    /// </summary>
    public class ReminderSettings
    {
        #region Fields

        private const string SettingsKey = @"Software\CleanMyPC\Reminders";
        private const string DisabledByUserValue = "DisabledByUser";
        private const string LastTimeShownValue = "LastTimeShown";

        /// <summary>
        /// ReloadCurrent replaces this instance rather than updating it, so a caller that kept the
        /// old instance goes on seeing the old values.
        /// </summary>
        private static ReminderSettings current;
        private readonly Dictionary<ReminderType, bool> disabledByUser = new Dictionary<ReminderType, bool>();
        private readonly Dictionary<ReminderType, DateTime> lastTimeShown = new Dictionary<ReminderType, DateTime>();

        #endregion // Fields

        #region Current

        /// <summary>
        /// The settings read by the last ReloadCurrent, read on first use.
        /// </summary>
        public static ReminderSettings Current
        {
            get
            {
                if (current == null)
                    ReloadCurrent();
                return current;
            }
        }

        /// <summary>
        /// Reads the settings of every type from the registry into a new current instance.
        /// </summary>
        public static void ReloadCurrent()
        {
            Logger.Log("Start ReloadCurrent");
            ReminderSettings settings = new ReminderSettings();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey, false))
            {
                if (key != null)
                {
                    foreach (ReminderType type in Enum.GetValues(typeof(ReminderType)))
                    {
                        // Value names join the type name and a suffix, for example ScanFiles with
                        // DisabledByUser gives ScanFilesDisabledByUser; a missing value reads as
                        // 0, which means false.
                        settings.disabledByUser[type] = Convert.ToInt32(key.GetValue(type + DisabledByUserValue, 0)) != 0;
                        DateTime time;
                        string shown = key.GetValue(type + LastTimeShownValue) as string;
                        // Parsing with round-trip kind matches the "o" format that
                        // SetLastTimeShown writes. A value that is not a string or does not parse
                        // leaves the type with no entry, so GetLastTimeShown returns null.
                        if (shown != null && DateTime.TryParse(shown, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time))
                            settings.lastTimeShown[type] = time;
                    }
                }
            }
            current = settings;
            Logger.Log("End ReloadCurrent");
        }

        #endregion // Current

        #region Settings of a type

        public bool IsDisabledByUser(ReminderType reminderType)
        {
            bool disabled;
            // A type that has no entry counts as not disabled.
            return disabledByUser.TryGetValue(reminderType, out disabled) && disabled;
        }

        public void SetDisabledByUser(ReminderType reminderType, bool disabled)
        {
            disabledByUser[reminderType] = disabled;
            Write(reminderType + DisabledByUserValue, disabled ? 1 : 0, RegistryValueKind.DWord);
        }

        /// <returns>Null when the type was never shown.</returns>
        public DateTime? GetLastTimeShown(ReminderType reminderType)
        {
            DateTime time;
            return lastTimeShown.TryGetValue(reminderType, out time) ? time : (DateTime?)null;
        }

        public void SetLastTimeShown(ReminderType reminderType, DateTime time)
        {
            lastTimeShown[reminderType] = time;
            Write(reminderType + LastTimeShownValue, time.ToString("o", CultureInfo.InvariantCulture), RegistryValueKind.String);
        }

        private static void Write(string name, object value, RegistryValueKind kind)
        {
            // CreateSubKey opens the key for writing, or creates it first, so writes also work
            // when ReloadCurrent found no key.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
            {
                key.SetValue(name, value, kind);
            }
        }

        #endregion // Settings of a type
    }
}
