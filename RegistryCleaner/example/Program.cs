/*
 * Drives the registry cleaner from the command line, choosing one of three modes by its arguments
 * and returning 0 on success and 1 otherwise. Restore and delete print whether they took effect; a
 * scan prints each path, each error found and the new backup's name.
 */
using System;
using System.IO;
using Common;
using RegistryCleaner;

namespace RegistryCleanerExample
{
    /// <summary>
    /// Uses the registry cleaner as its caller does. With no arguments it scans and makes a backup;
    /// "restore NAME" restores a backup; "delete ROOT\SUBKEY" deletes a key.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            RegScannerMasterClass master = HelpfulClass.RegistryCleaner;
            if (args.Length == 2 && args[0] == "restore")
            {
                master.RestoringRegKeyChanged += path => Console.WriteLine("restoring: " + path);
                // Restore returns nothing, so success is judged from the file: it counts as
                // applied only when the backup existed before the call and is gone after it.
                string backup = Path.Combine(RegistryCleanerSettings.Default.BackupDirectory, args[1]);
                bool found = File.Exists(backup);
                new Restorer(master).Restore(args[1]);
                bool applied = found && !File.Exists(backup);
                Console.WriteLine("restored from " + args[1] + ": " + applied);
                return applied ? 0 : 1;
            }
            if (args.Length == 2 && args[0] == "delete")
            {
                // Splits at the first backslash, so HKEY_CURRENT_USER\Software\X gives root
                // HKEY_CURRENT_USER and subkey Software\X.
                int split = args[1].IndexOf('\\');
                if (split < 0)
                {
                    Console.WriteLine(@"usage: delete ROOT\SUBKEY");
                    return 1;
                }
                bool deleted = Deleter.DeleteRegistryKey(args[1].Substring(0, split), args[1].Substring(split + 1), "");
                Console.WriteLine("deleted " + args[1] + ": " + deleted);
                return deleted ? 0 : 1;
            }

            // Subscribing before StartScaning lets every visited path print; StartScaning clears
            // and refills master.Error, which is read next.
            master.ScaningPathChanged += path => Console.WriteLine("scanning: " + path);
            master.StartScaning();
            foreach (RegistryError error in master.Error)
                Console.WriteLine("error: " + error.RegKeyPath);
            // The backup holds the errors just found.
            Console.WriteLine("backup: " + master.CreateBackup());
            Console.WriteLine("backup folder: " + RegistryCleanerSettings.Default.BackupDirectory);
            return 0;
        }
    }
}
