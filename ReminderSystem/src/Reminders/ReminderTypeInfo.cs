using System;
using System.Collections.Generic;
using System.Globalization;

namespace ReminderSystem.Reminders
{
    /// <summary>
    /// Maps the command line switches to reminder types and keeps the time each type was shown.
    /// </summary>
    public static class ReminderTypeInfo
    {
        #region Fields

        private static readonly Dictionary<string, ReminderType> typesBySwitch =
            new Dictionary<string, ReminderType>(StringComparer.OrdinalIgnoreCase)
            {
                { CommandLineArgsProcessor.RegularCleanArg, ReminderType.ScanFiles },
                { CommandLineArgsProcessor.RegistryDirtyArg, ReminderType.ScanRegistry },
                { CommandLineArgsProcessor.AutorunAddedArg, ReminderType.ScanAutorunItems },
                { CommandLineArgsProcessor.BrowserClosedArg, ReminderType.ScanPrivacyData },
                { CommandLineArgsProcessor.FilesDeletedArg, ReminderType.EmptyRecycleBin },
                { CommandLineArgsProcessor.LinkDeletedArg, ReminderType.UninstallApp },
            };

        #endregion // Fields

        #region Command line

        /// <summary>
        /// The first argument is the switch, case ignored; the argument after it, if any, is the
        /// associated object: for /RegularClean the collected byte count as a number.
        /// </summary>
        /// <returns>False for no argument or an unknown switch.</returns>
        public static bool TryParseCommandLineArgs(string[] args, out ReminderType reminderType, out object associatedObject)
        {
            reminderType = default(ReminderType);
            associatedObject = null;
            if (args == null || args.Length == 0 || !typesBySwitch.TryGetValue(args[0], out reminderType))
                return false;

            if (args.Length > 1)
            {
                long bytesCount;
                if (reminderType != ReminderType.ScanFiles)
                    associatedObject = args[1];
                else if (long.TryParse(args[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out bytesCount))
                    associatedObject = bytesCount;
            }
            return true;
        }

        /// <summary>
        /// The switch that stands for the type, which the main program is started with too.
        /// </summary>
        public static string GetCommandLineArg(ReminderType reminderType)
        {
            foreach (KeyValuePair<string, ReminderType> pair in typesBySwitch)
            {
                if (pair.Value == reminderType)
                    return pair.Key;
            }
            return null;
        }

        #endregion // Command line

        #region Showing time

        public static void SetLastTimeShown(ReminderType reminderType, DateTime time)
        {
            ReminderSettings.Current.SetLastTimeShown(reminderType, time);
        }

        #endregion // Showing time
    }
}
