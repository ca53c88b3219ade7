using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Common;

namespace RegistryCleaner
{
    /// <summary>
    /// Runs the scanners, keeps the errors they find, makes backups and reports the progress of
    /// scanning, cleaning and restoring.
    /// </summary>
    public class RegScannerMasterClass
    {
        #region Fields (2)

        readonly List<BaseScanner> _scanners = new List<BaseScanner>();
        readonly ManualResetEvent _running = new ManualResetEvent(true);

        #endregion Fields

        #region Constructors (1)

        public RegScannerMasterClass()
        {
            _scanners.Add(new StartupScanner(this));
            Error = new ObservableList<RegistryError>();
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// The errors found by the last scan.
        /// </summary>
        public ObservableList<RegistryError> Error { get; private set; }

        #endregion Properties

        #region Delegates and Events (3)

        /// <summary>
        /// Occurs when a scanner reaches a new registry path.
        /// </summary>
        public event Action<string> ScaningPathChanged;

        /// <summary>
        /// Occurs when the deleter reaches a new error.
        /// </summary>
        public event Action<string> CleaningPathChanged;

        /// <summary>
        /// Occurs when the restorer reaches a new registry key.
        /// </summary>
        public event Action<string> RestoringRegKeyChanged;

        #endregion Delegates and Events

        #region Methods (8)

        // Public Methods (8)

        /// <summary>
        /// Clears the errors and runs every scanner.
        /// </summary>
        /// <returns>True when every scanner ran to its end.</returns>
        public bool StartScaning()
        {
            Logger.Log("Start StartScaning");
            Error.Clear();
            bool result = true;
            foreach (BaseScanner scanner in _scanners)
            {
                result &= scanner.StartScaning();
            }
            Logger.Log("End StartScaning");
            return result;
        }

        /// <summary>
        /// Writes the errors to a new file in the backup folder and remembers its name.
        /// </summary>
        /// <returns>The name of the backup file; names sort by the time the backups were made.</returns>
        public string CreateBackup()
        {
            string fileName = DateTime.Now.ToString("yyyyMMddHHmmssfffffff") + ".xml";
            Backuper.CreateBackup(Path.Combine(RegistryCleanerSettings.Default.BackupDirectory, fileName), this);
            RegistryCleanerSettings.Default.BackupFile = fileName;
            return fileName;
        }

        /// <summary>
        /// Makes WaitWhilePause block until Resume is called.
        /// </summary>
        public void Pause()
        {
            _running.Reset();
        }

        public void Resume()
        {
            _running.Set();
        }

        /// <summary>
        /// Blocks the calling thread while the work is paused.
        /// </summary>
        public void WaitWhilePause()
        {
            _running.WaitOne();
        }

        public void InvokeScaningPathChanged(string path)
        {
            Action<string> handler = ScaningPathChanged;
            if (handler != null)
                handler(path);
        }

        public void InvokeCleaningPathChanged(string path)
        {
            Action<string> handler = CleaningPathChanged;
            if (handler != null)
                handler(path);
        }

        public void InvokeRestoringRegKeyChangedDelegate(string path)
        {
            Action<string> handler = RestoringRegKeyChanged;
            if (handler != null)
                handler(path);
        }

        #endregion Methods
    }
}
