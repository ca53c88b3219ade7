using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Common;
using System.Collections;
using Microsoft.Win32;
namespace RegistryCleaner
{
    /// <summary>
    /// Restore errors from backup file .
    /// </summary>
    public class Restorer
    {
        #region Nested Classes (1)

        /// <summary>
        /// Orders files by name, with null placed first; Restore relies on backup names sorting by
        /// the time they were made.
        /// </summary>
        class FileNameComparer : IComparer<FileInfo>
        {
            #region Methods (1)

            // Public Methods (1) 

            public int Compare(FileInfo x, FileInfo y)
            {
                if (x == null)
                {
                    if (y == null) return 0;
                    return -1;
                }
                if (y == null) return 1;
                return x.Name.CompareTo(y.Name);
            }

            #endregion Methods 
        }

        #endregion Nested Classes 

        #region Fields (1)

        readonly RegScannerMasterClass RegScannerMasterClass;

        #endregion Fields 

        #region Constructors (1)

        /// <summary>
        /// Creates new instance of Restorer class for specified RegScannerMasterClass.
        /// </summary>
        /// <param name="regScannerMasterClass">
        /// RegScannerMasterClass that reports the restoring progress. Not null.
        /// </param>
        public Restorer(RegScannerMasterClass regScannerMasterClass)
        {
            RegScannerMasterClass = regScannerMasterClass;
        }

        #endregion Constructors 

        #region Methods (3)

        // Public Methods (1) 

        public static string EmptyPlaceholder = "";
        /// <summary>
        /// Restore from backup file.
        /// </summary>
        /// <param name="backupFileName"></param>
        public void Restore(string backupFileName)
        {

            DirectoryInfo di = new DirectoryInfo(RegistryCleanerSettings.Default.BackupDirectory);
            List<FileInfo> backupFiles = new List<FileInfo>(di.GetFiles());



            // A name not found in the backup folder makes Restore do nothing.
            var existFile = backupFiles.Exists(x => x.Name == backupFileName);

            if (!existFile) return;

            FileInfo file = backupFiles.Find(x => x.Name == backupFileName);

            FileNameComparer comparer = new FileNameComparer();
           // Drops every file whose name sorts before the chosen one, leaving the chosen backup
           // and every newer one.
           backupFiles.RemoveAll(x=>comparer.Compare(x,file)==-1);
            
            // Files are sorted by name, then restored from the last one down, so newer backups are
            // undone first and the chosen one last, leaving its values as the final state.
            backupFiles.Sort(new FileNameComparer());
            while (backupFiles.Count > 0)
            {
                RestoreBackup(backupFiles[backupFiles.Count-1].FullName);
                backupFiles.RemoveAt(backupFiles.Count-1);
            }

        }

        // Private Methods (2) 

        /// <summary>
        /// Restore file from backup.
        /// </summary>
        /// <param name="backupFilePath"></param>
        private void RestoreBackup(string backupFilePath)
        {
            if (String.IsNullOrEmpty(backupFilePath))
                return;
            Logger.Log("Start RestoreBackup");


            XmlSerializer ser = new XmlSerializer(typeof(XmlRegistryError[]));
            StreamReader reader = new StreamReader(backupFilePath);


            // Processing of DTDs and external resolution are both turned off while the backup XML
            // is read.
            XmlRegistryError[] records = ser.Deserialize(XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as XmlRegistryError[];

            // An empty or unreadable backup returns early and keeps the file on disk.
            if (records == null || records.Length == 0)
            {
                reader.Close();
                return;
            }


            bool allRecordsRestored = true;

            for (int i = 0; i < records.Length; i++)
            {

                string strBaseKey = records[i].BaseKey;
                string sk = records[i].SubKey;

                RegistryKey rKey = null;

                RegScannerMasterClass.WaitWhilePause();


                RegScannerMasterClass.InvokeRestoringRegKeyChangedDelegate(strBaseKey + @"\" + sk);
                try
                {
                    // CreateSubKey opens the key or recreates it when it is missing; an exception
                    // skips the record's values and keeps the backup file for a later restore.
                    strBaseKey = strBaseKey.ToUpper();
                    if (strBaseKey.CompareTo("HKEY_CLASSES_ROOT") == 0)
                        rKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(sk, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (strBaseKey.CompareTo("HKEY_CURRENT_USER") == 0)
                        rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sk, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (strBaseKey.CompareTo("HKEY_LOCAL_MACHINE") == 0)
                        rKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(sk, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (strBaseKey.CompareTo("HKEY_USERS") == 0)
                        rKey = Microsoft.Win32.Registry.Users.CreateSubKey(sk, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (strBaseKey.CompareTo("HKEY_CURRENT_CONFIG") == 0)
                        rKey = Microsoft.Win32.Registry.CurrentConfig.CreateSubKey(sk, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);

                }
                catch (Exception)
                {
                    allRecordsRestored = false;
                }

                if (rKey != null)
                {
                    if (records[i].Values != null)
                        foreach (var v in records[i].Values)
                        {
                            // Each value is written back with its stored kind, so saved strings,
                            // numbers and binary data keep their registry type.
                            rKey.SetValue(v.Name, v.Value, v.Type);
                        }
                    rKey.Close();
                }
            }

            reader.Close();
            // The backup file is deleted once all of its records have been applied, so the same
            // backup is never restored twice.
            if (allRecordsRestored)
                DeleteBackupFile(backupFilePath);


            Logger.Log("End RestoreBackup");
        }

        /// <summary>
        /// Deletes specified file.
        /// </summary>
        /// <param name="backupFile"></param>
        private void DeleteBackupFile(string backupFile)
        {
            try
            {
                File.Delete(backupFile);
            }
            catch
            {

            }
        }

        #endregion Methods 
    }
}
