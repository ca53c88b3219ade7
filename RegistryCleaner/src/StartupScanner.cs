using System;
using System.IO;
using Common;
using Microsoft.Win32;

namespace RegistryCleaner
{
    /// <summary>
    /// Finds startup entries whose command names a file that does not exist.
    /// </summary>
    internal class StartupScanner : BaseScanner
    {
        #region Fields (1)

        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        #endregion Fields

        #region Constructors (1)

        public StartupScanner(RegScannerMasterClass master)
            : base(master)
        {
        }

        #endregion Constructors

        #region Properties (1)

        public override string ScannerName
        {
            get { return "Startup"; }
        }

        #endregion Properties

        #region Methods (3)

        // Public Methods (1)

        /// <summary>
        /// Walks the Run values of the current user and of the machine.
        /// </summary>
        public override bool StartScaning()
        {
            Logger.Log("Start StartupScanner");
            ScanRoot(Registry.CurrentUser, "HKEY_CURRENT_USER");
            ScanRoot(Registry.LocalMachine, "HKEY_LOCAL_MACHINE");
            Logger.Log("End StartupScanner");
            return true;
        }

        // Private Methods (2)

        private void ScanRoot(RegistryKey root, string rootName)
        {
            RegistryKey startup = root.OpenSubKey(RunKey, false);
            if (startup == null) return;
            foreach (string name in startup.GetValueNames())
            {
                RegScannerMasterClass.WaitWhilePause();
                PathChanged(startup, name);
                object command = startup.GetValue(name);
                if (!File.Exists(GetFilePath(Convert.ToString(command))))
                    RegScannerMasterClass.Error.Add(new RegistryError(rootName, RunKey, name));
            }
            startup.Close();
        }

        /// <summary>
        /// Takes the file from a command: the text in quotes, else the text up to and including
        /// ".exe", else the whole command, with environment variables expanded.
        /// </summary>
        private static string GetFilePath(string command)
        {
            string path = Environment.ExpandEnvironmentVariables(command.Trim());
            if (path.StartsWith("\""))
            {
                int end = path.IndexOf('"', 1);
                return end < 0 ? path.Substring(1) : path.Substring(1, end - 1);
            }
            int exe = path.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            return exe < 0 ? path : path.Substring(0, exe + 4);
        }

        #endregion Methods
    }
}
