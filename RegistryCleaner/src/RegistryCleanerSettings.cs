/*
 * Holds the settings and backup folder paths and two option flags. Default lazily builds one
 * shared instance, creating both folders on first access. The directory getters on other instances
 * fill an empty field from Default and keep it, and the directory setters create a missing folder
 * before storing the new path.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Common;

namespace RegistryCleaner
{
    /// <summary>
    /// Represents global settings
    /// </summary>
    public class RegistryCleanerSettings
    {
        #region Fields (1)

        static RegistryCleanerSettings _default;
        private string _registryCleanerSettingsDirectory;
        private string _backupDirectory;

        private string _backupFile;

        public static string SettingsLabel = "";
        #endregion Fields 

        #region Properties (6)

        public static RegistryCleanerSettings Default
        {
            get
            {
                // The shared instance is built once, on the first read of Default, and returned on
                // every later read.
                if (_default == null)
                {

                    // Settings live in a DraroRex folder under the common program files folder, and
                    // backups go in a Backup folder inside it.
                    string regCleanerSettingsDir = string.Format(@"{0}\WiseCleaner", Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles));
                    // The backup folder is nested inside the settings folder and ends with a
                    // trailing backslash, for example "<settings folder>\Backup\".
                    string backupDirectory = string.Format(@"{0}\Backup\", regCleanerSettingsDir);


                    // The settings folder is created before the backup folder inside it;
                    // Directory.CreateDirectory would also create missing parents.
                    if (!Directory.Exists(regCleanerSettingsDir))
                        Directory.CreateDirectory(regCleanerSettingsDir);
                    if (!Directory.Exists(backupDirectory))
                        Directory.CreateDirectory(backupDirectory);
                    _default = new RegistryCleanerSettings
                                   {
                                       _registryCleanerSettingsDirectory = regCleanerSettingsDir,
                                       _backupDirectory = backupDirectory,
                                       _backupFile = "",
                                       _needToDeleteBackupFile = true,
                                       _optionsRestore=true,
                                   };
                }
                return _default;
            }
        }

        public string RegistryCleanerSettingsDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(_registryCleanerSettingsDirectory))
                {
                    // A field left empty on a non-default instance is copied from Default once and
                    // cached, so later changes to Default do not reach it.
                    _registryCleanerSettingsDirectory = Default.RegistryCleanerSettingsDirectory;
                }
                return _registryCleanerSettingsDirectory;
            }
            set
            {
                // Setting the same path again skips the folder check entirely.
                if (value == _registryCleanerSettingsDirectory)
                    return;
                // The folder exists before the path is stored; a null or invalid path throws from
                // Directory.CreateDirectory and leaves the old value in place.
                if (!Directory.Exists(value))
                {
                    Directory.CreateDirectory(value);
                }
                _registryCleanerSettingsDirectory = value;
            }
        }

        public string BackupDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(_backupDirectory))
                {
                    _backupDirectory = Default.BackupDirectory;
                }
                return _backupDirectory;
            }
            set
            {
                if (_backupDirectory == value)
                    return;
                // As with the settings folder, a missing backup folder is created before the new
                // path is stored.
                if (!Directory.Exists(value))
                {
                    Directory.CreateDirectory(value);
                }
                _backupDirectory = value;
            }
        }
        public string BackupFile
        {
            get
            {
                if (string.IsNullOrEmpty(_backupFile))
                {
                    _backupFile = Default.BackupFile;
                }
                return _backupFile;
            }
            set
            {
                // Unlike the directory setters, this one touches no disk state and stores any
                // value, including null or empty.
                if (_backupFile == value)
                    return;
                _backupFile = value;
            }
        }


        /// <summary>
        /// Both flags start as true, matching the values the Default initializer sets explicitly.
        /// </summary>
        private bool _needToDeleteBackupFile = true;
        private bool _optionsRestore = true;
        /// <summary>
        /// Plain stored flags; this class only holds them and never acts on them.
        /// </summary>
        public bool NeedToDeleteBackupFile
        {
            get { return _needToDeleteBackupFile; }
            set { _needToDeleteBackupFile = value; }
        }

        public bool OptionsRestore
        {
            get
            {
                return _optionsRestore;
            }
            set
            {
                _optionsRestore = value;
            }
        }


        #endregion Properties 
    }
}
