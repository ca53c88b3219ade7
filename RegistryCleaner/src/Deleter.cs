/*
 * Deletes the registry entries behind the errors in HelpfulClass.RegistryCleaner.Error.
 * DeleteErrors walks that list from its end, waits out any pause on the shared
 * RegScannerMasterClass, asks the controller whether to continue, reports the path, and then runs
 * RemoveError on the application dispatcher. RemoveError acts only on errors the user marked
 * through their UIWrapper; on success it drops the error from the list and raises ErrorDeleted.
 * DeleteRegistryKey removes either one named value through the native RegDeleteValue call or a
 * whole subkey tree under one of five hives.
 */
using System;
using System.Collections.Generic;
using Common;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Windows.Threading;
namespace RegistryCleaner
{
    /// <summary>
    /// Deleter errors by using IRegFixController
    /// </summary>
    public class Deleter
    {

        #region Fields (3)

        readonly Common.HelpfulClass _helpfulClass = new HelpfulClass();
        readonly RegScannerMasterClass RegScannerMasterClass;
        #endregion Fields 

        #region Delegates and Events (1)


        // Events (1) 

        /// <summary>
        /// Occurs every time when error is deleted.
        /// </summary>
        public event Action<RegInfo> ErrorDeleted;

        #endregion Delegates and Events 

        /// <summary>
        /// The key handle is passed as a 32-bit integer taken from the managed RegistryKey in
        /// DeleteRegistryKey.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegDeleteValue")]
        private static extern int RegDeleteValueA(Int32 hKey, string lpValueName);

        #region Constructors (1)

        /// <summary>
        /// Creates new instance of Deleter class for specified RegScannerMasterClass
        /// </summary>
        /// <param name="regScannerMasterClass">
        /// RegScannerMasterClass that reports the cleaning progress.
        /// </param>
        public Deleter(RegScannerMasterClass regScannerMasterClass)
        {
            RegScannerMasterClass = regScannerMasterClass;
        }

        #endregion Constructors 

        #region Methods (4)

        // Public Methods (1) 

        /// <summary>
        /// Deletes errors using IRegFixController.
        /// </summary>
        public void DeleteErrors(IRegFixController controller)
        {
            Logger.Log("Start DeleteErrors");


            // Walking backwards keeps the unvisited indices valid, because RemoveError removes
            // entries from this same list during the loop.
            for (int i = HelpfulClass.RegistryCleaner.Error.Count - 1; i >= 0; i--)
            {

                RegistryError item = HelpfulClass.RegistryCleaner.Error[i];

                RegScannerMasterClass.WaitWhilePause();

                // A false answer stops the loop before this item, so this error and every entry
                // before it stay in the list.
                if (!controller.ReportWantFixError()) break;
                RegScannerMasterClass.InvokeCleaningPathChanged(item.RegKeyPath);
                // Dispatcher.Invoke blocks until RemoveError has finished, so the list is already
                // updated before the next index is read.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action<RegistryError>(RemoveError), item);

            }


            Logger.Log("End DeleteErrors");
        }

        #region Helper methods
        private void RemoveError(RegistryError key)
        {
            RegInfo el = key.UIWrapper;
            // Errors without a wrapper, or whose Delete flag is not true, are skipped and stay in
            // the list.
            if (el != null && el.Delete == true)
            {
                bool resultErase = DeleteRegistryKey(key.BaseKey, key.SubKey, key.ValueName);
                // A failed deletion keeps the error in the list and raises no event.
                if (resultErase == true)
                {
                    HelpfulClass.RegistryCleaner.Error.Remove(key);

                    if (ErrorDeleted != null)
                        ErrorDeleted(el);
                }
            }
        }

        /// <summary>
        /// Deletes specified registry key.
        /// </summary>
        /// <param name="strBaseKey">base key. Not null.</param>
        /// <param name="strSubKey">sub key. If null be deleted base key.</param>
        public static bool DeleteRegistryKey(string strBaseKey, string strSubKey, string strLimitValue)
        {
            RegistryKey rKeyGroup = HelpfulClass.OpenRegKey(strBaseKey, strSubKey);
            // A key that cannot be opened counts as already deleted, so RemoveError still drops
            // the error.
            if (rKeyGroup == null)
            {
                return true;
            }

            SafeHandle sc;


            try
            {
                // A refused demand throws, and the catch below turns that into a false result.
                new RegistryPermission(RegistryPermissionAccess.AllAccess, rKeyGroup.Name).Demand();
                if (!string.IsNullOrEmpty(strLimitValue))
                {
                    int i_HKey;
                    // The managed key's native handle is read from its non-public "hkey" field
                    // through reflection, so the value can be deleted by the P/Invoke call.
                    sc = (SafeHandle)rKeyGroup.GetType().GetField("hkey", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rKeyGroup);
                    i_HKey = sc.DangerousGetHandle().ToInt32();
                    DeleteRegistryKeyValue(i_HKey, strLimitValue);
                }
                else
                {
                    RegistryKey rKey;
                    // The hive is matched case-insensitively, for example "hkey_current_user" with
                    // subkey "Software\X" deletes the tree Software\X under Registry.CurrentUser
                    // and returns true.
                    if (strBaseKey.ToUpper().CompareTo("HKEY_CLASSES_ROOT") == 0)
                        rKey = Microsoft.Win32.Registry.ClassesRoot;
                    else if (strBaseKey.ToUpper().CompareTo("HKEY_CURRENT_USER") == 0)
                        rKey = Registry.CurrentUser;
                    else if (strBaseKey.ToUpper().CompareTo("HKEY_LOCAL_MACHINE") == 0)
                        rKey = Registry.LocalMachine;
                    else if (strBaseKey.ToUpper().CompareTo("HKEY_USERS") == 0)
                        rKey = Registry.Users;
                    else if (strBaseKey.ToUpper().CompareTo("HKEY_CURRENT_CONFIG") == 0)
                        rKey = Registry.CurrentConfig;
                    else
                    {
                        // An unrecognised hive name deletes nothing and returns false.
                        rKeyGroup.Close();
                        return false;
                    }

                    if (rKey != null)
                    {
                        rKey.DeleteSubKeyTree(strSubKey);
                        rKey.Flush();
                        rKey.Close();
                    }
                }
            }
            catch
            {
                // Every failure, including a refused permission demand or a value that could not
                // be deleted, closes rKeyGroup and returns false.
                rKeyGroup.Close();
                return false;
            }
            rKeyGroup.Close();
            return true;
        }
        public static string DeleterStatusText = @"(HTML_|HT|ht): ";
        /// <summary>
        /// Удаляет параметр реестра.
        /// </summary>
        private static void DeleteRegistryKeyValue(int hKey, string strName)
        {
            // A zero handle deletes nothing and throws nothing, so DeleteRegistryKey still returns
            // true.
            if (hKey != 0)
            {
                // This marker name, compared case-insensitively, becomes the empty name, which
                // RegDeleteValue takes as the key's unnamed default value.
                strName = strName.ToUpper().CompareTo("ДЕФОЛТ") == 0 ? "" : strName;
                int i_return = RegDeleteValueA(hKey, strName);
                // A value that is already gone (ERROR_FILE_NOT_FOUND) counts as deleted, as a
                // missing key does; any other failure is thrown to DeleteRegistryKey.
                if (i_return != 0 && i_return != 2)
                    throw new System.ComponentModel.Win32Exception(i_return);
            }
        }

        #endregion
        #endregion Methods 
    }
}
