/*
 * Runs the registry cleaner's scan, backup, delete and restore jobs against the real current-user
 * registry and a temporary folder, and checks what each job leaves behind. Each test instance gets
 * a GUID-named test key, a GUID prefix for the values it adds under the Run key, and a GUID-named
 * temp folder that the constructor makes the backup directory. Dispose removes all three, so one
 * test's leftovers never show up in another test's scan. The cleaner comes from a static property,
 * and its error list is cleared when each test starts and ends. Parallel runs are turned off for
 * the assembly because the tests share the Run key and the backup setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Common;
using Microsoft.Win32;
using RegistryCleaner;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The registry cleaner's jobs, run through HelpfulClass.RegistryCleaner as the program runs
    /// them, on test keys of their own and a backup folder of their own.
    /// </summary>
    public class RegistryCleanerTests : IDisposable
    {
        /// <summary>
        /// The per-user autostart key that the scan is expected to check. The tests add their own
        /// values here, and Dispose deletes only the values that carry _valuePrefix.
        /// </summary>
        const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Every test key sits under one parent key, so Dispose can drop the whole tree in one
        /// call.
        /// </summary>
        readonly string _testKey = @"Software\RegistryCleanerTests\" + Guid.NewGuid().ToString("N");
        readonly string _valuePrefix = "RegistryCleanerTest" + Guid.NewGuid().ToString("N");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "RegistryCleanerTests" + Guid.NewGuid().ToString("N"));
        readonly RegScannerMasterClass _master = HelpfulClass.RegistryCleaner;

        public RegistryCleanerTests()
        {
            // Pointing backups into this test's temp folder keeps them apart from other backups
            // and lets Dispose delete them. The settings test shows that assigning this property
            // creates the folder.
            RegistryCleanerSettings.Default.BackupDirectory = Path.Combine(_folder, "Backup");
            _master.Error.Clear();
        }

        public void Dispose()
        {
            _master.Error.Clear();
            // False means no exception is thrown when the parent key is already gone, as happens
            // when a test never made its key.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\RegistryCleanerTests", false);
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(RunKey, true))
            {
                if (run != null)
                    foreach (string name in run.GetValueNames().Where(n => n.StartsWith(_valuePrefix)))
                        run.DeleteValue(name);
            }
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Writes a string value under the Run key and returns its prefixed name, which is the form
        /// the scan reports as ValueName.
        /// </summary>
        string AddRunValue(string suffix, string command)
        {
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey(RunKey))
                run.SetValue(_valuePrefix + suffix, command);
            return _valuePrefix + suffix;
        }

        /// <summary>
        /// Stores one value under the test key, makes it the cleaner's only error and backs it up,
        /// so each backup holds exactly that value. The returned file name is what Restore takes.
        /// </summary>
        string BackupOf(string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_testKey))
                key.SetValue("Setting", value);
            _master.Error.Clear();
            _master.Error.Add(new RegistryError("HKEY_CURRENT_USER", _testKey, "Setting"));
            string name = _master.CreateBackup();
            // Spaces back-to-back backups apart in time, which the restore-order test needs so it
            // can tell older backups from newer ones.
            Thread.Sleep(2);
            return name;
        }

        /// <summary>
        /// Reads without expanding %...% names, so an ExpandString value comes back exactly as
        /// stored. Returns null when the key or the value is missing.
        /// </summary>
        object ReadTestValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_testKey))
                return key == null ? null : key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
        }

        /// <summary>
        /// Checks that both folders exist on Default, that assigning BackupDirectory creates the
        /// folder at once, and that a new settings instance reports the same folder.
        /// </summary>
        [Fact]
        public void SettingsCreateTheirFoldersAndNewInstancesFallBackToDefault()
        {
            RegistryCleanerSettings settings = RegistryCleanerSettings.Default;
            Assert.True(Directory.Exists(settings.RegistryCleanerSettingsDirectory));
            Assert.True(Directory.Exists(settings.BackupDirectory));

            string own = Path.Combine(_folder, "Other");
            settings.BackupDirectory = own;
            Assert.True(Directory.Exists(own));
            Assert.Equal(own, new RegistryCleanerSettings().BackupDirectory);
        }

        /// <summary>
        /// Adds one Run value naming a missing file and one naming this test assembly, then scans.
        /// Only the first is reported, with the hive split off into BaseKey, the full path in
        /// RegKeyPath and deletion preselected, and the path event saw it.
        /// </summary>
        [Fact]
        public void ScanFindsStartupValuesNamingMissingFiles()
        {
            // The quoted path followed by a switch checks that the scan takes the file out of a
            // quoted command line.
            string missing = AddRunValue("Missing", "\"/nonexistent/folder/app.exe\" /silent");
            string existing = AddRunValue("Existing", "\"" + typeof(RegistryCleanerTests).Assembly.Location + "\" /silent");
            var visited = new List<string>();
            Action<string> onPath = visited.Add;
            // The handler is removed in finally, so a failing scan leaves no handler attached to
            // the cleaner for later tests.
            _master.ScaningPathChanged += onPath;
            try
            {
                Assert.True(_master.StartScaning());
            }
            finally
            {
                _master.ScaningPathChanged -= onPath;
            }

            Assert.Contains(_master.Error, e => e.ValueName == missing && e.BaseKey == "HKEY_CURRENT_USER"
                && e.RegKeyPath == @"HKEY_CURRENT_USER\" + RunKey + @"\" + missing && e.UIWrapper.Delete == true);
            Assert.DoesNotContain(_master.Error, e => e.ValueName == existing);
            Assert.Contains(visited, p => p.EndsWith(@"\" + missing));
        }

        /// <summary>
        /// Both tool.exe and tool exist on disk. Arguments after an existing .exe do not make the
        /// value broken, and a %...% name in the path is resolved before the lookup. The
        /// extensionless tool followed by arguments counts as broken even though that file exists.
        /// </summary>
        [Theory]
        [InlineData("{0}/tool.exe --flag", false)]
        [InlineData("%REGISTRYCLEANERTESTDIR%/tool.exe", false)]
        [InlineData("{0}/tool --flag", true)]
        public void ScanTakesTheFileFromTheCommand(string commandFormat, bool broken)
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "tool.exe"), "");
            File.WriteAllText(Path.Combine(_folder, "tool"), "");
            // Set for this process only; the second case's %REGISTRYCLEANERTESTDIR% resolves to
            // the temp folder through it.
            Environment.SetEnvironmentVariable("REGISTRYCLEANERTESTDIR", _folder);
            string name = AddRunValue("Command", string.Format(commandFormat, _folder));

            _master.StartScaning();

            // Any() over the whole error list covers both outcomes: it is true only when the scan
            // reported this test's value.
            Assert.Equal(broken, _master.Error.Any(e => e.ValueName == name));
        }

        /// <summary>
        /// Pauses before the scan starts. The scan thread must still be running after 300 ms, then
        /// finish within 5 s of Resume.
        /// </summary>
        [Fact]
        public void ScanWaitsWhilePaused()
        {
            _master.Pause();
            var scan = new Thread(() => _master.StartScaning());
            try
            {
                AddRunValue("Paused", "/nonexistent/app.exe");
                scan.Start();
                // Join returning false means the thread has not ended yet, which is taken here as
                // the scan waiting on the pause.
                Assert.False(scan.Join(300));
            }
            finally
            {
                // Resume sits in finally, so a failed assertion does not leave the cleaner paused
                // for the other tests.
                _master.Resume();
            }
            Assert.True(scan.Join(5000));
        }

        /// <summary>
        /// Scans with one broken Run value, then backs up. The backup's name becomes the settings'
        /// BackupFile, and the file is an XML array of XmlRegistryError records whose Run-key
        /// record holds the value's data and its kind, String.
        /// </summary>
        [Fact]
        public void BackupHoldsTheErrorsValuesWithTheirKinds()
        {
            string missing = AddRunValue("Missing", "/nonexistent/app.exe");
            _master.StartScaning();

            string name = _master.CreateBackup();

            Assert.Equal(name, RegistryCleanerSettings.Default.BackupFile);
            XmlRegistryError[] records;
            using (var reader = new StreamReader(Path.Combine(RegistryCleanerSettings.Default.BackupDirectory, name)))
                records = (XmlRegistryError[])new XmlSerializer(typeof(XmlRegistryError[])).Deserialize(reader);
            // Single both finds the value and checks that it was written only once.
            XmlRegistryValue saved = records.Where(r => r.SubKey == RunKey).SelectMany(r => r.Values).Single(v => v.Name == missing);
            Assert.Equal("/nonexistent/app.exe", saved.Value);
            Assert.Equal(RegistryValueKind.String, saved.Type);
        }

        /// <summary>
        /// Checks that deleting with an empty value name removes the key with its subkey, that the
        /// hive name matches regardless of case, and that deleting an already gone key still
        /// returns true.
        /// </summary>
        [Fact]
        public void DeleteRegistryKeyRemovesTheKeyWithItsChildren()
        {
            Registry.CurrentUser.CreateSubKey(_testKey + @"\Child").SetValue("x", 1);

            Assert.True(Deleter.DeleteRegistryKey("hkey_current_user", _testKey, ""));

            Assert.Null(Registry.CurrentUser.OpenSubKey(_testKey));
            Assert.True(Deleter.DeleteRegistryKey("HKEY_CURRENT_USER", _testKey, ""));
        }

        /// <summary>
        /// Backs up a key holding one value of each of six kinds, deletes the key, and restores it.
        /// Restoring raises RestoringRegKeyChanged once with the full key path, every value returns
        /// with its data, and the backup file is deleted afterwards.
        /// </summary>
        [Fact]
        public void RestoreWritesBackEveryKindOfValueAndRemovesTheBackup()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_testKey))
            {
                key.SetValue("String", "text", RegistryValueKind.String);
                key.SetValue("Expand", "%PATH%;x", RegistryValueKind.ExpandString);
                key.SetValue("DWord", 42, RegistryValueKind.DWord);
                key.SetValue("QWord", 1L << 40, RegistryValueKind.QWord);
                key.SetValue("Binary", new byte[] { 1, 2, 3 }, RegistryValueKind.Binary);
                key.SetValue("Multi", new[] { "a", "b" }, RegistryValueKind.MultiString);
            }
            // An empty value name makes the error stand for the whole key, so the backup holds all
            // six values.
            _master.Error.Add(new RegistryError("HKEY_CURRENT_USER", _testKey, ""));
            string name = _master.CreateBackup();
            Assert.True(Deleter.DeleteRegistryKey("HKEY_CURRENT_USER", _testKey, ""));
            var restored = new List<string>();
            Action<string> onKey = restored.Add;
            _master.RestoringRegKeyChanged += onKey;
            try
            {
                new Restorer(_master).Restore(name);
            }
            finally
            {
                _master.RestoringRegKeyChanged -= onKey;
            }

            Assert.Equal(new[] { @"HKEY_CURRENT_USER\" + _testKey }, restored);
            Assert.Equal("text", ReadTestValue("String"));
            Assert.Equal("%PATH%;x", ReadTestValue("Expand"));
            Assert.Equal(42, ReadTestValue("DWord"));
            Assert.Equal(1L << 40, ReadTestValue("QWord"));
            Assert.Equal(new byte[] { 1, 2, 3 }, ReadTestValue("Binary"));
            Assert.Equal(new[] { "a", "b" }, ReadTestValue("Multi"));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_testKey))
            {
                // String and ExpandString both read back as strings, so the kind has to be checked
                // separately.
                Assert.Equal(RegistryValueKind.ExpandString, key.GetValueKind("Expand"));
                Assert.Equal(RegistryValueKind.QWord, key.GetValueKind("QWord"));
            }
            Assert.False(File.Exists(Path.Combine(RegistryCleanerSettings.Default.BackupDirectory, name)));
        }

        /// <summary>
        /// Three backups of one value are made oldest first. Restoring the middle one leaves
        /// "chosen", so the newer backup is applied first and the chosen one last. The chosen and
        /// newer files are deleted and the older file stays.
        /// </summary>
        [Fact]
        public void RestoreAppliesTheChosenBackupAndNewerOnesNewestFirstAndLeavesOlderOnes()
        {
            string older = BackupOf("older");
            string chosen = BackupOf("chosen");
            string newer = BackupOf("newer");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_testKey))
                key.SetValue("Setting", "current");

            new Restorer(_master).Restore(chosen);

            Assert.Equal("chosen", ReadTestValue("Setting"));
            string folder = RegistryCleanerSettings.Default.BackupDirectory;
            Assert.True(File.Exists(Path.Combine(folder, older)));
            Assert.False(File.Exists(Path.Combine(folder, chosen)));
            Assert.False(File.Exists(Path.Combine(folder, newer)));
        }

        [Fact]
        public void RestoreKeepsTheBackupWhenAKeyOfItCannotBeOpened()
        {
            string name = BackupOf("saved");
            string path = Path.Combine(RegistryCleanerSettings.Default.BackupDirectory, name);
            var serializer = new XmlSerializer(typeof(XmlRegistryError[]));
            XmlRegistryError[] records;
            using (var reader = new StreamReader(path))
                records = (XmlRegistryError[])serializer.Deserialize(reader);
            // A key name longer than the registry's 255 characters makes CreateSubKey throw, as a
            // machine-wide key does for a user without administrative rights.
            records = records.Concat(new[] { new XmlRegistryError { BaseKey = "HKEY_CURRENT_USER",
                SubKey = _testKey + @"\" + new string('k', 256), Values = records[0].Values } }).ToArray();
            // The extended array is written back in the same XML form the cleaner reads, so only
            // the bad key differs.
            using (var writer = new StreamWriter(path))
                serializer.Serialize(writer, records);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_testKey))
                key.SetValue("Setting", "current");

            new Restorer(_master).Restore(name);

            // The key that can be created is still restored, but the backup file stays because one
            // of its keys failed.
            Assert.Equal("saved", ReadTestValue("Setting"));
            Assert.True(File.Exists(path));
        }

        /// <summary>
        /// Prefixing "0" gives a name with no file in the backup folder. The restore then writes
        /// nothing and leaves the real backup in place.
        /// </summary>
        [Fact]
        public void RestoreOfANameNotInTheFolderChangesNothing()
        {
            string name = BackupOf("saved");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_testKey))
                key.SetValue("Setting", "current");

            new Restorer(_master).Restore("0" + name);

            Assert.Equal("current", ReadTestValue("Setting"));
            Assert.True(File.Exists(Path.Combine(RegistryCleanerSettings.Default.BackupDirectory, name)));
        }
    }
}
