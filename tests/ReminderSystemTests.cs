/*
 * Tests the reminder program's command-line parsing, its settings kept in the registry, its
 * localized texts, and how it picks a language from a registry value written at install. The
 * fields note whether the program's key already exists under the current user and under the local
 * machine. Dispose deletes each key only if it was absent before, so a key that was already there
 * is never removed.
 */
using System;
using Microsoft.Win32;
using ReminderSystem.Localization;
using ReminderSystem.Reminders;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The parts of the reminder program that hold no WPF type: the switches, the settings in the
    /// registry, the texts and the language.
    /// </summary>
    public class ReminderSystemTests : IDisposable
    {
        const string ProgramKey = @"Software\CleanMyPC";
        readonly bool _userKeyExisted = Registry.CurrentUser.OpenSubKey(ProgramKey) != null;
        readonly bool _machineKeyExisted = Registry.LocalMachine.OpenSubKey(ProgramKey) != null;

        public void Dispose()
        {
            if (!_userKeyExisted)
                Registry.CurrentUser.DeleteSubKeyTree(ProgramKey, false);
            if (!_machineKeyExisted)
                Registry.LocalMachine.DeleteSubKeyTree(ProgramKey, false);
        }

        /// <summary>
        /// Each switch maps to its type regardless of case. The word after it becomes the
        /// associated object: a long for /RegularClean and the plain text for the others, or null
        /// when there is none. The L suffix matters, because a boxed int would not equal the parsed
        /// long.
        /// </summary>
        [Theory]
        [InlineData("/RegularClean 1073741824", "ScanFiles", 1073741824L)]
        [InlineData("/regularclean", "ScanFiles", null)]
        [InlineData("/RegistryDirty", "ScanRegistry", null)]
        [InlineData("/AUTORUNADDED", "ScanAutorunItems", null)]
        [InlineData("/BrowserClosed", "ScanPrivacyData", null)]
        [InlineData("/FilesDeleted C:\\file.txt", "EmptyRecycleBin", "C:\\file.txt")]
        [InlineData("/LinkDeleted", "UninstallApp", null)]
        public void EachSwitchGivesItsReminderTypeAndObject(string commandLine, string expectedType, object expectedObject)
        {
            ReminderType type;
            object associatedObject;

            // Split(' ') puts the switch in args[0] and the word after it, if any, in args[1].
            Assert.True(ReminderTypeInfo.TryParseCommandLineArgs(commandLine.Split(' '), out type, out associatedObject));

            Assert.Equal(expectedType, type.ToString());
            Assert.Equal(expectedObject, associatedObject);
        }

        [Fact]
        public void NoArgumentOrAnUnknownSwitchIsRefused()
        {
            ReminderType type;
            object associatedObject;

            // An empty array is refused before any lookup, and an unknown switch fails the
            // dictionary lookup.
            Assert.False(ReminderTypeInfo.TryParseCommandLineArgs(new string[0], out type, out associatedObject));
            Assert.False(ReminderTypeInfo.TryParseCommandLineArgs(new[] { "/Unknown" }, out type, out associatedObject));
        }

        /// <summary>
        /// Sets a disabled flag for one type and a last-shown time for another, then reloads. Both
        /// survive, while each setting stays at its default for the other type: not disabled, and
        /// no time.
        /// </summary>
        [Fact]
        public void SettingsSurviveReloadCurrent()
        {
            DateTime shown = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Local);
            // Reloading first means the test starts from what is stored rather than from a Current
            // left behind by another test.
            ReminderSettings.ReloadCurrent();
            ReminderSettings.Current.SetDisabledByUser(ReminderType.ScanRegistry, true);
            ReminderTypeInfo.SetLastTimeShown(ReminderType.ScanPrivacyData, shown);

            ReminderSettings.ReloadCurrent();

            Assert.True(ReminderSettings.Current.IsDisabledByUser(ReminderType.ScanRegistry));
            Assert.False(ReminderSettings.Current.IsDisabledByUser(ReminderType.ScanPrivacyData));
            Assert.Equal(shown, ReminderSettings.Current.GetLastTimeShown(ReminderType.ScanPrivacyData));
            Assert.Null(ReminderSettings.Current.GetLastTimeShown(ReminderType.ScanRegistry));
        }

        /// <summary>
        /// Every English instance property is non-empty and no Russian one is null. GbFull is the
        /// same text in both languages, and an unknown culture loads nothing.
        /// </summary>
        [Fact]
        public void EnglishTextsHoldEveryPropertyAndFillTheOtherCulturesGapsAndAnUnknownCultureHasNone()
        {
            ReminderSystemLocalizedResources english = ReminderSystemLocalizedResources.LoadLocalizedResource("en");
            ReminderSystemLocalizedResources russian = ReminderSystemLocalizedResources.LoadLocalizedResource("ru");

            foreach (var property in typeof(ReminderSystemLocalizedResources).GetProperties())
            {
                // Static properties are skipped because they belong to no loaded instance.
                if (property.GetGetMethod().IsStatic)
                    continue;
                Assert.False(string.IsNullOrEmpty((string)property.GetValue(english, null)), property.Name);
                Assert.NotNull(property.GetValue(russian, null));
            }
            Assert.Equal("Registry monitor", english.ReminderHeaderRegistryMonitor);
            Assert.Equal("Монитор реестра", russian.ReminderHeaderRegistryMonitor);
            Assert.Equal(english.GbFull, russian.GbFull);
            Assert.Null(ReminderSystemLocalizedResources.LoadLocalizedResource("xx"));
        }

        /// <summary>
        /// Lower-case language names map to culture codes. The match is case-sensitive, so
        /// "Russian" falls back to English, as a missing value does.
        /// </summary>
        [Theory]
        [InlineData("english", "en")]
        [InlineData("russian", "ru")]
        [InlineData("german", "de")]
        [InlineData("french", "fr")]
        [InlineData("italian", "it")]
        [InlineData("spanish", "es")]
        [InlineData("Russian", "en")]
        [InlineData(null, "en")]
        public void LanguageComesFromTheInstallAndFallsBackToEnglish(string lang, string culture)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProgramKey))
            {
                // False makes DeleteValue do nothing when the value is absent, so the null case
                // works whether or not a value was set.
                if (lang == null)
                    key.DeleteValue("lang", false);
                else
                    key.SetValue("lang", lang);
            }

            Assert.Equal(culture, ReminderSystemLocalizedResources.GetLanguageFromInstall());
        }
    }
}
